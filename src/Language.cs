/*
 * Loads the startup language table from the XML text asset Config/game_language into a dictionary
 * keyed by system language name, and serves entries by that name. EnterGameLanguage must run
 * before GetLanguage can return anything; Main calls it in Awake and quits if it fails. Each entry
 * is a gamelanguage holding one language's texts.
 */
using UnityEngine;
using System;
using System.Xml;
using System.Collections.Generic;


public class GameLanguage : Singleton<GameLanguage>
{
    private Dictionary<string, gamelanguage> languageDic = new Dictionary<string, gamelanguage>();

    public gamelanguage GetLanguage(string systemlanguage)
    {
        if (languageDic == null)
        {
            return null;
        }
        // Returns null for an unknown language, which ShowLoadingBoxUI handles by falling back to
        // English.
        return languageDic.ContainsKey(systemlanguage) ? languageDic[systemlanguage] : null;
    }
    
    public override void Initialize()
    {
        base.Initialize();
    }

    public override void UnInitialize()
    {
        base.UnInitialize();
    }

    public bool EnterGameLanguage()
    {
        UnityEngine.Object obj = Resources.Load("Config/game_language");
        if (obj == null)
        {
            return false;
        }
        TextAsset textasset = obj as TextAsset;
        XmlDocument doc = new XmlDocument();
        // With no resolver, external entities and DTDs referenced by the XML are not fetched.
        doc.XmlResolver = null;
        try
        {
            doc.LoadXml(textasset.text);
            if (doc != null)
            {
                // Expects a root element named Object whose children each carry the texts as
                // attributes; an attribute that is absent yields an empty string.
                XmlNode objectNode = doc.SelectSingleNode("Object");
                XmlNodeList nodelist = objectNode.ChildNodes;
                if (nodelist != null && nodelist.Count > 0)
                {
                    for (int n = 0; n < nodelist.Count; n++)
                    {
                        XmlNode child = nodelist[n];
                        XmlElement value = (XmlElement)child;

                        gamelanguage game_global = new gamelanguage();
                        game_global.systemLanguage = value.GetAttribute("systemLanguage");
                        game_global.title = value.GetAttribute("title");
                        game_global.message = value.GetAttribute("message");
                        game_global.ok = value.GetAttribute("ok");
                        game_global.cancel = value.GetAttribute("cancel");
                        game_global.update = value.GetAttribute("update");
                        game_global.download = value.GetAttribute("download");
                        game_global.unpack = value.GetAttribute("unpack");
                        game_global.validate = value.GetAttribute("validate");

                        // On a duplicate systemLanguage the first entry is kept and the later one
                        // is only logged.
                        if (!languageDic.ContainsKey(game_global.systemLanguage))
                        {
                            languageDic.Add(game_global.systemLanguage, game_global);
                        }
                        else
                        {
                            Debug.LogError("game_language is repetition:" + game_global.systemLanguage);
                        }
                    }
                }
            }
        }
        catch (System.Exception ex)
        {
            // Any parse error returns false, but entries added before the error stay in the
            // dictionary.
            Debug.LogException(ex);
            return false;
        }
        return true;
    }
}


/// <summary>
/// One language's startup texts, filled from the XML attributes of the same names.
/// </summary>
public class gamelanguage
{
    public string systemLanguage;
    public string message;
    public string title;
    public string ok;
    public string cancel;
    public string update;
    public string download;
    public string unpack;
    public string validate;
}
