/*
 * Starts the client in a fresh scene and runs until a Client_Main exists, then checks its assembly
 * and addresses and what startup left on screen.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void StartLoadsClientMainFromTheBuiltScripts()
    {
        Host.NewScene();
        Host.StartClient();
        var client = Host.RunUntilClient() as Client_Main;

        Assert.NotNull(client);
        Assert.Equal(typeof(Main).Assembly, client.GetType().Assembly);
        Assert.Equal(Main.ServerAddrees, client.m_serverAdrees);
        Assert.Equal(Main.SubAddrees, client.m_subResourceAdrees);
        Assert.Equal(0, GameObject.Find("UI Root (2D)/Camera/InitGameUIPanel").GetComponent<UIPanel>().depth);
        string local = Path.Combine(Application.persistentDataPath, "client_version.ini");
        // Startup must copy client_version.ini unchanged from StreamingAssets to the persistent
        // data path.
        Assert.Equal(File.ReadAllText(Path.Combine(Application.dataPath, "StreamingAssets", "client_version.ini")), File.ReadAllText(local));
        Assert.Null(GameObject.Find("UI Root (2D)/Camera/LoadingBoxUIPanel"));
    }
}
