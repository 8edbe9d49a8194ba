/*
 * Asset type storing a serializable list of key and value string pairs.
 */
using UnityEngine;
using System.Collections.Generic;

[System.SerializableAttribute]
public class game_language
{
    public string key;
    public string value;
}

[SerializeField]
public class LanguageScriptableObject:ScriptableObject
{
    public List<game_language> LanguageScriptDic;
}
