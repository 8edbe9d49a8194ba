/*
 * Init stores the target, adds a UILostHpFormTarget to it, caches its UILabel and activates it.
 */
using UnityEngine;
public class PlayerLostHP
{
	public GameObject Target{get;set;}
	public UILostHpFormTarget LostHP{get;set;}
	public UILabel Label{get;set;}
	public void Init(GameObject target)
	{
		Target = target;
		LostHP = target.AddComponent<UILostHpFormTarget>();
		Label = target.GetComponent<UILabel>();
		Target.SetActive(true);
	}
}
