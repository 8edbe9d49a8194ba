using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Plays the engine's part for the tests: a new scene and persistent folder, the start scene, frames.</summary>
static class Host
{
    public static void NewScene()
    {
        EngineHost.NewScene();
        PlayerPrefs.DeleteAll();
        EngineHost.Platform = RuntimePlatform.Android;
        EngineHost.DataPath = AppContext.BaseDirectory.TrimEnd('/');
        EngineHost.PersistentDataPath = Path.Combine(Path.GetTempPath(), "client-tests", Guid.NewGuid().ToString("N"));
        EngineHost.QuitRequested = false;
    }

    /// <summary>The start scene: `UI Root (2D)/Camera` and the Main object.</summary>
    public static Main StartClient()
    {
        GameObject uiRoot = new GameObject("UI Root (2D)");
        new GameObject("Camera", typeof(Camera)).transform.parent = uiRoot.transform;
        return new GameObject("Main", typeof(Main)).GetComponent<Main>();
    }

    public static MonoBehaviour RunUntilClient(int limit = 300)
    {
        for (int i = 0; i < limit; i++)
        {
            EngineHost.RunFrame();
            GameObject obj = GameObject.Find("Client_Main");
            if (obj != null && obj.GetComponents<MonoBehaviour>().Length > 0) return obj.GetComponents<MonoBehaviour>()[0];
        }
        return null;
    }
}
