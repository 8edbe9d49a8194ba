/*
 * Tests run the start-up chain from Main to Client_Main against a local version server and check
 * what it fetches, writes and shows. Ini writes a client_version.ini with a version, a code, a
 * type and a base address; the version_url and sub_url paths are appended to that base. PlayerData
 * ships the file in StreamingAssets, and LocalCopy is where the chain keeps its copy in the
 * persistent folder. Server handlers vary what each request gets, to cover the version check,
 * retries after failures, downloading new code, replacing an older local copy and the message box
 * answers.
 */
using System;
using System.IO;
using System.IO.Compression;
using UnityEngine;
using Xunit;

public class MainTests
{
    static string Ini(string baseUrl, string version = "1.0.0", string code = "1", string type = "release")
    {
        return "version=" + version + "\ncode=" + code + "\ntype=" + type + "\nbase=" + baseUrl + "\nversion_url=v/\nsub_url=s/\n";
    }

    static string LocalCopy { get { return Path.Combine(Application.persistentDataPath, "client_version.ini"); } }

    [Fact]
    public void ServerVersionFileGivesClientMainItsAddresses()
    {
        Host.NewScene();
        string url = null;
        using var server = new TestServer(p => p == "/client_version.ini" ? TestServer.Text(Ini(url, type: "server")) : null);
        url = server.Url;
        Host.PlayerData(Ini(url));
        Host.StartClient();
        var client = (Client_Main)Host.RunUntilClient();

        // The version file is requested with a numeric query after the path.
        Assert.Matches(@"^/client_version\.ini\?\d+$", server.Requests[0]);
        Assert.Equal("server", ClientVersionData.Instance.GetString("type", VersionDataEnum.Server));
        Assert.Equal(url + "v/", client.m_serverAdrees);
        // Client_Main's addresses are the base plus v/ and s/, taken from the server's file.
        Assert.Equal(url + "s/", client.m_subResourceAdrees);
    }

    [Fact]
    public void NetworkErrorAndBadDataShowTheLoadingBoxAndRetry()
    {
        Host.NewScene();
        // Nothing listens on this port yet, so the first fetches fail.
        int port = Host.FreePort();
        string url = "http://127.0.0.1:" + port + "/";
        Host.PlayerData(Ini(url));
        Host.StartClient();
        GameObject box = null;
        for (int i = 0; i < 200 && box == null; i++)
        {
            EngineHost.RunFrame();
            box = GameObject.Find("UI Root (2D)/Camera/LoadingBoxUIPanel");
        }
        Assert.Equal("Network connection failed, retrying...", box.transform.FindChild("Label").GetComponent<UILabel>().text);
        // A failed fetch leaves no local copy behind.
        Assert.False(File.Exists(LocalCopy));

        int answers = 0;
        // The same port now answers, first with text that is not a version file and then with a
        // proper one. Two requests reach it before the client starts, and by then the loading box
        // is gone.
        using var server = new TestServer(p => TestServer.Text(answers++ == 0 ? "no version here" : Ini(url)), port);
        Assert.NotNull(Host.RunUntilClient());
        Assert.Equal(2, server.Requests.Count);
        Assert.Null(GameObject.Find("UI Root (2D)/Camera/LoadingBoxUIPanel"));
    }

    [Fact]
    public void NewServerCodeIsDownloadedAndItsClientMainStarted()
    {
        Host.NewScene();
        // The zip holds the code as an entry named lj_client. The stream is left open so its bytes
        // can be read after the archive is written.
        static byte[] Bundle(byte[] code)
        {
            var zip = new MemoryStream();
            using (var archive = new ZipArchive(zip, ZipArchiveMode.Create, true))
            using (Stream entry = archive.CreateEntry("lj_client").Open())
                entry.Write(code);
            return zip.ToArray();
        }
        byte[] good = Bundle(File.ReadAllBytes(typeof(Main).Assembly.Location)), broken = Bundle(TestServer.Text("no code"));
        string url = null;
        int bundles = 0;
        // Server code 2 is newer than code 1 in game_config. The bundle downloads come in order:
        // the first 30 bytes of a bundle, then a whole bundle with no valid code, then the test
        // assembly itself. The chain therefore has to get through two failures.
        using var server = new TestServer(p => p == "/client_version.ini" ? TestServer.Text(Ini(url, code: "2")) : p == "/v/lj_client.ab" ? (bundles++ == 0 ? broken[..30] : bundles == 2 ? broken : good) : null);
        url = server.Url;
        Host.PlayerData(Ini(url), "code=1\n");
        Host.StartClient();
        var logged = new System.Collections.Generic.List<string>();
        Application.LogCallback log = (c, s, t) => logged.Add(c);
        Application.logMessageReceived += log;
        MonoBehaviour client;
        try { client = Host.RunUntilClient(600); }
        finally { Application.logMessageReceived -= log; }

        Assert.Equal("Client_Main", client.GetType().FullName);
        // The client type must come from the downloaded assembly, not from the one already loaded.
        Assert.NotSame(typeof(Main).Assembly, client.GetType().Assembly);
        Assert.Equal(3, bundles);
        Assert.DoesNotContain(logged, l => l.StartsWith("NullReferenceException"));
        Assert.Equal(good, File.ReadAllBytes(Path.Combine(Application.persistentDataPath, "lj_client.ab")));
        Assert.Equal(url + "v/", client.GetType().GetField("m_serverAdrees").GetValue(client));
    }

    [Theory]
    [InlineData("0.9.0", true)]
    [InlineData("1.1.0", false)]
    public void OlderLocalCopyIsReplacedFromThePackage(string localVersion, bool replaced)
    {
        Host.NewScene();
        // Neither file names a server, and the local copy differs from the package only in version
        // and type.
        string package = Ini(""), local = Ini("", version: localVersion, type: "local");
        Host.PlayerData(package);
        File.WriteAllText(LocalCopy, local);
        File.WriteAllText(Path.Combine(Application.persistentDataPath, "res.dat"), "old");
        Host.StartClient();
        Assert.NotNull(Host.RunUntilClient());

        Assert.Equal((replaced ? package : local).Trim(), File.ReadAllText(LocalCopy).Trim());
        // Replacing the older copy also removes res.dat from the persistent folder, while a newer
        // local copy keeps it.
        Assert.Equal(!replaced, File.Exists(Path.Combine(Application.persistentDataPath, "res.dat")));
        Assert.Equal(replaced ? "1.0.0" : localVersion, ClientVersionData.Instance.GetString("version"));
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void SaveServerConfigWritesOnlyWhenTheServerTextDiffers(bool differ)
    {
        Host.NewScene();
        string url = null;
        using var server = new TestServer(p => TestServer.Text(Ini(url, type: differ ? "server" : "release")));
        url = server.Url;
        Host.PlayerData(Ini(url));
        Main main = Host.StartClient();
        Host.RunUntilClient();
        var old = new DateTime(2000, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        // The write time is moved back so that any rewrite shows as a changed time.
        File.SetLastWriteTimeUtc(LocalCopy, old);
        main.SaveServerConfig();

        Assert.Equal(differ, File.GetLastWriteTimeUtc(LocalCopy) != old);
        Assert.Equal(Ini(url, type: differ ? "server" : "release").Trim(), File.ReadAllText(LocalCopy).Trim());
    }

    [Fact]
    public void MessageBoxAnswerQuitsOrRestartsTheChain()
    {
        Host.NewScene();
        string url = null;
        using var server = new TestServer(p => TestServer.Text(Ini(url)));
        url = server.Url;
        Host.PlayerData(Ini(url));
        Main main = Host.StartClient();
        Host.RunUntilClient();
        int asked = server.Requests.Count;

        // Key 1001 with result 0 asks the engine to quit. Result 1 restarts the chain, which
        // fetches the version file once more within 120 frames.
        main.OnFlatform_MessageBox("{\"key\":\"1001\",\"result\":\"0\"}");
        Assert.True(EngineHost.QuitRequested);
        main.OnFlatform_MessageBox("{\"key\":\"1001\",\"result\":\"1\"}");
        EngineHost.RunFrames(120);
        Assert.Equal(asked + 1, server.Requests.Count);
    }
}
