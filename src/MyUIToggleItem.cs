/*
 * Pairs a GameObject with the MyUIToggle that the group loop updates.
 */
using UnityEngine;

public class MyUIToggleItem
{
	public GameObject Item
	{
		get;
		set;
	}
	public MyUIToggle Toggle
	{
		get;
		set;
	}
}
