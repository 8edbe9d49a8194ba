/*
 * ScriptableObject asset storing a text file's name and content as strings.
 */
using UnityEngine;

public class TextFileHolder : ScriptableObject
{
	public string file_name;
	public string file_content;

	public TextFileHolder()
	{
	}
}
