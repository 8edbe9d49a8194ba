/*
 * Creates and removes the startup UI panels from prefabs in Resources, attaching them under the UI
 * Root (2D)/Camera object. The loading box is found again by its fixed object name, which both its
 * creation guard and DestoryLoadingBoxUI rely on. Its label text comes from the GameLanguage
 * table, so that table must be loaded first.
 */
using UnityEngine;
using System;

public class InitializeGameUI
{
    public static void ShowInitializeUI()
    {
        GameObject ui = null;
        UnityEngine.Object obj = Resources.Load("LocalUI/Panel/InitGameUIPanel") as GameObject;
        GameObject root = GameObject.Find("UI Root (2D)/Camera");
        // Both the prefab and the camera parent must exist; otherwise an error is logged and
        // nothing is created.
        if (obj == null || root == null)
        {
            Debug.LogError("显示初始化界面报错，资源不存在.");
            return;
        }
        ui = UnityEngine.Object.Instantiate(obj) as GameObject;
        ui.transform.parent = root.transform;
        ui.transform.localPosition = Vector3.zero;
        ui.transform.localScale = Vector3.one;
        ui.name = "InitGameUIPanel";
        UIPanel panel = ui.GetComponent<UIPanel>();
        panel.depth = 0;
    }

    public static void DestoryLoadingBoxUI()
    {
        // Does nothing when the box is absent, so it can be called after every load whether or not
        // a box was shown.
        GameObject gobj = GameObject.Find("UI Root (2D)/Camera/LoadingBoxUIPanel");
        if (gobj == null)
        {
            return;
        }
        UnityEngine.Object.DestroyImmediate(gobj);
    }

    public static void ShowLoadingBoxUI() 
    {
        GameObject ui = null;
        UnityEngine.Object obj = Resources.Load("LocalUI/Panel/LoadingBoxUIPanel") as GameObject;
        GameObject root = GameObject.Find("UI Root (2D)/Camera");
        if (obj == null || root == null)
        {
            Debug.LogError("显示加载资源界面错误，资源不存在.");
            return;
        }
        GameObject loading_obj = GameObject.Find("UI Root (2D)/Camera/LoadingBoxUIPanel");
        // Only one loading box exists at a time; a second call while it is shown changes nothing.
        if (loading_obj != null)
        {
            return;
        }

        // Looks up the system language name, e.g. Chinese, and falls back to the English entry
        // when the table has none.
        gamelanguage language = GameLanguage.Instance.GetLanguage(Application.systemLanguage.ToString());
        if (language == null)
            language = GameLanguage.Instance.GetLanguage("English");
        ui = UnityEngine.Object.Instantiate(obj) as GameObject;
        ui.transform.parent = root.transform;
        ui.transform.localPosition = new Vector3(0, -210, 0);
        ui.transform.localScale = Vector3.one;
        ui.name = "LoadingBoxUIPanel";

        Transform label = ui.transform.FindChild("Label");
        label.GetComponent<UILabel>().text = language.message;
        UIPanel panel = ui.GetComponent<UIPanel>();
        panel.depth = 2;
        // GetComponentsInChildren also returns the panel on ui itself, so every panel here, the
        // root included, ends at depth 3.
        UIPanel[] ps = ui.GetComponentsInChildren<UIPanel>();
        for (int i = 0; i < ps.Length; i++)
        {
            ps[i].depth = 3;
        }
    }
}
