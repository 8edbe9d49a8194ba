/*
 * Test helpers stand in for the engine's start-up and for the game's version server. NewScene
 * clears every root object and resets the engine host, prefs and paths. PlayerData then points
 * DataPath at a throwaway copy of the shipped data, StartClient builds the start scene, and
 * RunUntilClient steps frames until a Client_Main component exists. TestServer answers HTTP on
 * loopback from a handler. The assembly attribute runs tests one at a time, because they share
 * this static engine state.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Plays the engine's part for the tests: a new scene and persistent folder, the start scene, frames.</summary>
static class Host
{
    public static void NewScene()
    {
        foreach (GameObject go in UnityEngine.Object.FindObjectsOfType(typeof(GameObject)))
            if (go && go.transform.parent == null) UnityEngine.Object.DestroyImmediate(go);
        EngineHost.NewScene();
        PlayerPrefs.DeleteAll();
        EngineHost.Platform = RuntimePlatform.Android;
        EngineHost.DataPath = AppContext.BaseDirectory.TrimEnd('/');
        // Each scene gets its own persistent folder under the temp path, so files written by one
        // test are not seen by the next.
        EngineHost.PersistentDataPath = Path.Combine(Path.GetTempPath(), "client-tests", Guid.NewGuid().ToString("N"));
        EngineHost.QuitRequested = false;
    }

    /// <summary>The start scene: `UI Root (2D)/Camera` and the Main object.</summary>
    public static Main StartClient()
    {
        GameObject uiRoot = new GameObject("UI Root (2D)");
        // The Camera is parented before Main is created, so it already sits under UI Root (2D)
        // when Main starts.
        new GameObject("Camera", typeof(Camera)).transform.parent = uiRoot.transform;
        return new GameObject("Main", typeof(Main)).GetComponent<Main>();
    }

    public static MonoBehaviour RunUntilClient(int limit = 300)
    {
        for (int i = 0; i < limit; i++)
        {
            EngineHost.RunFrame();
            GameObject obj = GameObject.Find("Client_Main");
            // Returns the first MonoBehaviour on Client_Main as soon as it has one, or null after
            // limit frames.
            if (obj != null && obj.GetComponents<MonoBehaviour>().Length > 0) return obj.GetComponents<MonoBehaviour>()[0];
        }
        return null;
    }

    /// <summary>A player data folder of the test's own: the shipped Resources, its own StreamingAssets and game_config.</summary>
    public static void PlayerData(string clientVersion, string gameConfig = null)
    {
        string shipped = AppContext.BaseDirectory, data = Path.Combine(Path.GetTempPath(), "client-tests", Guid.NewGuid().ToString("N"));
        foreach (string folder in new[] { "Resources", "ProjectSettings" })
            foreach (string file in Directory.GetFiles(Path.Combine(shipped, folder), "*", SearchOption.AllDirectories))
            {
                // Files keep their path relative to the shipped folder; for example,
                // Resources/Config/x.txt lands at data/Resources/Config/x.txt.
                string copy = Path.Combine(data, Path.GetRelativePath(shipped, file));
                Directory.CreateDirectory(Path.GetDirectoryName(copy));
                File.Copy(file, copy);
            }
        Directory.CreateDirectory(Path.Combine(data, "StreamingAssets"));
        File.WriteAllText(Path.Combine(data, "StreamingAssets", "client_version.ini"), clientVersion);
        // When given, game_config.txt overwrites the copied one in Resources/Config.
        if (gameConfig != null) File.WriteAllText(Path.Combine(data, "Resources", "Config", "game_config.txt"), gameConfig);
        EngineHost.DataPath = data;
    }

    public static Camera MainCamera()
    {
        var cam = new GameObject("Main Camera", typeof(Camera)) { tag = "MainCamera" };
        return cam.GetComponent<Camera>();
    }

    public static void Near(Vector3 expected, Vector3 actual, float tolerance = 0.01f)
    {
        Assert.True(Vector3.Distance(expected, actual) < tolerance, "expected " + expected + " but was " + actual);
    }

    public static int FreePort()
    {
        // Port 0 lets the OS choose a free port. The listener is stopped again so the caller can
        // bind that port.
        var l = new TcpListener(IPAddress.Loopback, 0);
        l.Start();
        int port = ((IPEndPoint)l.LocalEndpoint).Port;
        l.Stop();
        return port;
    }
}

/// <summary>A version server on 127.0.0.1: answers each request from the test's handler and keeps the paths asked for.</summary>
sealed class TestServer : IDisposable
{
    readonly HttpListener m_listener = new HttpListener();
    public readonly List<string> Requests = new List<string>();
    public readonly string Url;

    public TestServer(Func<string, byte[]> handler, int port = 0)
    {
        Url = "http://127.0.0.1:" + (port == 0 ? Host.FreePort() : port) + "/";
        m_listener.Prefixes.Add(Url);
        m_listener.Start();
        new System.Threading.Thread(() =>
        {
            while (m_listener.IsListening)
            {
                HttpListenerContext ctx;
                // GetContext throws once Dispose closes the listener, and the catch then ends the
                // thread.
                try { ctx = m_listener.GetContext(); } catch { return; }
                // Requests records the path with its query string, while the handler gets the path
                // alone.
                lock (Requests) Requests.Add(ctx.Request.Url.PathAndQuery);
                byte[] body = handler(ctx.Request.Url.AbsolutePath);
                // A null answer from the handler becomes a 404 with an empty body.
                if (body == null) ctx.Response.StatusCode = 404;
                else ctx.Response.OutputStream.Write(body, 0, body.Length);
                ctx.Response.Close();
            }
        }) { IsBackground = true }.Start();
    }

    public static byte[] Text(string text) { return Encoding.UTF8.GetBytes(text); }

    public void Dispose() { m_listener.Close(); }
}
