// The host's part: builds the start scene, runs frames until the game's Client_Main runs, and prints what it got.
// Usage: dotnet run --project example [persistent folder]
using System;
using System.IO;
using UnityEngine;

static class Program
{
    static int Main(string[] args)
    {
        // With no argument, a new folder named by a fresh GUID under the temp path is used, so
        // each run starts empty.
        EngineHost.PersistentDataPath = args.Length > 0 ? args[0] : Path.Combine(Path.GetTempPath(), "client-" + Guid.NewGuid().ToString("N"));
        Console.WriteLine("persistent folder: " + EngineHost.PersistentDataPath);

        // The Camera sits under UI Root (2D) because the panel paths checked at the end are looked
        // up below UI Root (2D)/Camera.
        GameObject uiRoot = new GameObject("UI Root (2D)");
        GameObject uiCamera = new GameObject("Camera", typeof(Camera));
        uiCamera.transform.parent = uiRoot.transform;
        new GameObject("Main", typeof(global::Main));

        Client_Main client = null;
        // Runs at most 600 frames and stops after the first frame that leaves a Client_Main object
        // with that component.
        for (int frame = 0; frame < 600 && client == null; frame++)
        {
            EngineHost.RunFrame();
            GameObject obj = GameObject.Find("Client_Main");
            if (obj != null) client = obj.GetComponent<Client_Main>();
        }
        if (client == null)
        {
            Console.WriteLine("Client_Main did not start.");
            // Exit code 1 means Client_Main never appeared, and 0 below means it did.
            return 1;
        }
        Console.WriteLine("Client_Main server address: " + client.m_serverAdrees);
        Console.WriteLine("Client_Main sub resource address: " + client.m_subResourceAdrees);
        Console.WriteLine("InitGameUIPanel shown: " + (GameObject.Find("UI Root (2D)/Camera/InitGameUIPanel") != null));
        Console.WriteLine("loading box shown: " + (GameObject.Find("UI Root (2D)/Camera/LoadingBoxUIPanel") != null));
        return 0;
    }
}
