/*
 * Boots the client: it reads the version config from the install package and the sandbox, fetches
 * the server copy, downloads a newer code bundle when one is needed, then attaches a Client_Main
 * component from either the downloaded assembly or the running one. The steps are coroutines
 * queued in m_tasks and run one after another by DoCallTaskFunction. State is shared through the
 * ClientVersionData singleton (Local, Streaming and Server data) and through the text fields and
 * static addresses set along the way. A network or load failure clears the queue and calls
 * DoError, which rebuilds the chain from step 1; Complete instead skips straight to the load step.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using System.Security.Cryptography;
using System.Text;
using LitJson;

/// <summary>
/// 负责处理对 Mono 程序集中 Main 类（类似客户端程序中的 Main 函数）的调用。
/// </summary>
public class Main : MonoBehaviour
{
    /// <summary>
    /// Name of the version config file, appended to the package URL, the sandbox work folder and
    /// the chosen server address.
    /// </summary>
    private const string RVL = "client_version.ini";
    /// <summary>
    /// Name of the asset bundle that holds the client code as a TextAsset named lj_client.
    /// </summary>
    private const string DLL = "lj_client.ab";

    /// <summary>
    /// Set by whichever load step runs: either the assembly loaded from the bundle bytes or the
    /// executing assembly.
    /// </summary>
    public static Assembly MainAssembly;

    //是否更新界面
    public static bool IsUpdateUI;
    //是否更新特效
    public static bool IsUpdateEffect;
    //是否更新控制器
    public static bool IsUpdateController;
    //是否更新代码
    public static bool IsUpdateCode;
    //是否更新音频
    public static bool IsUpdateAudio;
    //是否更新角色
    public static bool IsUpdateCharactor;
    /// <summary>
    /// Set with the other update flags in _LoadGameConfig, from the terrain key.
    /// </summary>
    public static bool IsUpdateTerrainData;

    /// <summary>
    /// Key-value pairs parsed from Resources Config/game_config; it stays null when that asset is
    /// missing or empty, and GetGameConfigBool then returns the defaults.
    /// </summary>
    public static Dictionary<string, string> GameConfig;

    public static ILogic Logic;

    /// <summary>
    /// 取得当前的 Android Activity 的 C# 代理，若不是 Android 环境则返回 null。
    /// </summary>
    private static AndroidJavaObject s_Activity = null;

    /// <summary>
    /// 返回当前的 Android Activity 的 C# 代理。
    /// </summary>
    public static AndroidJavaObject GetActivity()
    {
        if (Application.platform != RuntimePlatform.Android)
        {
            return null;
        }

        // The class handle is created on every call and disposed below; only the activity object
        // is cached in s_Activity, so currentActivity is read once per process.
        AndroidJavaClass jcUnityPlayer = new AndroidJavaClass(
            "com.unity3d.player.UnityPlayer");
        if (jcUnityPlayer == null)
        {
            return null;
        }

        if (s_Activity == null)
        {
            s_Activity = jcUnityPlayer.GetStatic<AndroidJavaObject>(
                "currentActivity");
        }
        jcUnityPlayer.Dispose();

        return s_Activity;
    }

    /// <summary>
    /// Each step of the startup chain is a coroutine that DoCallTaskFunction runs to completion
    /// before it dequeues the next one.
    /// </summary>
    public delegate IEnumerator TaskFunction();

    /// <summary>
    /// Pending steps in run order; clearing it drops the remaining steps, which is how errors and
    /// Complete end the chain.
    /// </summary>
    private Queue<TaskFunction> m_tasks = new Queue<TaskFunction>();
    void Awake()
    {
        // The config must be read first because it sets IsUpdateCode, which Start uses to choose
        // between the two task chains.
        _LoadGameConfig();
        Singleton<ClientVersionData>.Instance.Initialize();
        Application.backgroundLoadingPriority = ThreadPriority.Low;
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        if (m_useTargetFrameRate)
        {
            Application.targetFrameRate = m_targetFPS;
        }
        // The loading box text comes from this language table, so without it the app quits instead
        // of continuing.
        if (!Singleton<GameLanguage>.Instance.EnterGameLanguage())
        {
            Debug.LogError("Game Message Box Error or Game Language Error.");
            Application.Quit();
            return;
        }
        InitializeGameUI.ShowInitializeUI();
        // Both paths must be set before Start queues ReadLocalConfig_1, which reads them.
        local_stream_url = InitializeUtil.GetStreamingURLForWWW() + RVL;
        local_url = InitializeUtil.GetWorkPath()+RVL;
    }

    void Start()
    {
        // With code updates on, the chain downloads and loads the code bundle; otherwise it runs
        // Client_Main from the assembly already in the build.
        if (IsUpdateCode)
        {
            ClearTaskFunction();
            AddTaskFunction(ReadLocalConfig_1);
            AddTaskFunction(DownloadConfig_2);
            AddTaskFunction(DownloadDll_3);
            AddTaskFunction(LoadDllScript_4);
        }
        else
        {
            ClearTaskFunction();
            AddTaskFunction(ReadLocalConfig_1);
            AddTaskFunction(DownloadConfig_2);
            AddTaskFunction(LoadLocalScript_4);
        }
        StartTask();
    }

    /// <summary>
    /// 从程序安装包中加载C#脚本，不需要执行下载C#脚本文件。
    /// </summary>
    /// <returns></returns>
    IEnumerator LoadLocalScript_4()
    {
        try
        {
            // Nothing is downloaded here: Client_Main is looked up in the assembly that contains
            // this class.
            MainAssembly = Assembly.GetExecutingAssembly();

            Type clientMainType = MainAssembly.GetType("Client_Main");
            GameObject obj = GameObject.Find("Client_Main");
            // An existing Client_Main object is reused, so a repeated run adds one more component
            // to that same object.
            if (null == obj)
            {
                obj = new GameObject("Client_Main");               
            }
            obj.AddComponent(clientMainType);
            // Desktop editors and players skip handing over the addresses, so on those platforms
            // Client_Main gets none from this step.
            if (Application.platform != RuntimePlatform.OSXEditor 
                && Application.platform != RuntimePlatform.WindowsEditor
                && Application.platform != RuntimePlatform.WindowsPlayer
                && Application.platform != RuntimePlatform.OSXPlayer)
            {
                obj.SendMessage("SetSubResourceAdrees", SubAddrees);
                obj.SendMessage("SetServerAdrees", ServerAddrees);
            }
            InitializeGameUI.DestoryLoadingBoxUI();
        }
        catch (System.Exception ex)
        {
            Debug.LogException(ex);
        }
        yield break;
    }

    void OnDestroy()
    {
        Singleton<ClientVersionData>.Instance.UnInitialize();
    }

    void Update()
    {

    }

    //用于显示网络环境出问题提示。
    void DoError()
    {
        InitializeGameUI.ShowLoadingBoxUI();
        ReStartTask();
    }

    /// <summary>
    /// Fetches the server copy of the version config from a random host in the local config's
    /// comma-separated base list, then derives ServerAddrees and SubAddrees from the server's own
    /// base list.
    /// </summary>
    IEnumerator DownloadConfig_2()
    {
        // Without a local config there is nothing to pick a server from, so the sandbox file is
        // removed and Complete skips to the load step.
        if(string.IsNullOrEmpty(local_text))
        {
            DeleteAsset(local_url);
            Debug.LogError("client_version.ini is null.");
            Complete();
            yield break;
        }

        //使用本地配置文件的url
        string servers_url = Singleton<ClientVersionData>.Instance.GetString("base", VersionDataEnum.Local);
        // An empty base entry means no server: the local text is reused as the server data and the
        // chain goes on to the next step.
        if(string.IsNullOrEmpty(servers_url))
        {
            server_text = local_text;
            Singleton<ClientVersionData>.Instance.SetVersionData(VersionDataEnum.Server, server_text);
            yield break;
        }
        string[] servers = servers_url.Split(new char[] { ',' });
        // With two hosts in base, one is picked at random and the URL becomes that host plus
        // client_version.ini plus a ticks query, so no cached copy is returned.
        string url = InitializeUtil.GetServerAdressOfDateTime(InitializeUtil.GetServerAdress(servers) + RVL);
        WWW serverWWW = new WWW(url);
        yield return serverWWW;
        if (serverWWW.error != null)
        {
            Debug.Log(string.Format("download url:{0} err:{1}",url,serverWWW.error));
            // Deleting the sandbox config makes the next attempt rebuild it from the package copy.
            DeleteAsset(local_url);
            ClearTaskFunction();
            DoError();
            yield break;
        }
        server_text = serverWWW.text.Trim();
        Singleton<ClientVersionData>.Instance.SetVersionData(VersionDataEnum.Server, server_text);

        //验证数据，确保数据可以解析
        if (string.IsNullOrEmpty(Singleton<ClientVersionData>.Instance.GetString("type",VersionDataEnum.Server)))
        {
            Debug.Log(string.Format("download url is error:{0} err:{1}", url, server_text));
            DeleteAsset(local_url);
            ClearTaskFunction();
            DoError();
            yield break;
        }
        string s_servers_url = Singleton<ClientVersionData>.Instance.GetString("base", VersionDataEnum.Server);
        string[] s_servers = s_servers_url.Split(new char[] { ',' });
        // Each address draws its own random host, so ServerAddrees and SubAddrees may point at
        // different servers from the list.
        ServerAddrees = InitializeUtil.GetServerAdress(s_servers) + Singleton<ClientVersionData>.Instance.GetString("version_url", VersionDataEnum.Server);
        SubAddrees = InitializeUtil.GetServerAdress(s_servers) + Singleton<ClientVersionData>.Instance.GetString("sub_url", VersionDataEnum.Server);
    }

    //用于当资源更新下来时，保存最新的配置文件。
    public void SaveServerConfig()
    {
        // An empty server text is never written, and the sandbox file is rewritten only when the
        // server text differs from the local text.
        if(string.IsNullOrEmpty(server_text))
        {
            return;
        }

        if(!server_text.Equals(local_text))
        {
            WriteAssetOnLocal(local_url, server_text);
        }
    }

    /// <summary>
    /// Loads the package and sandbox copies of the version config into ClientVersionData; on a
    /// first run it seeds the sandbox from the package.
    /// </summary>
    IEnumerator ReadLocalConfig_1()
    {
        WWW www = null;
        // A sandbox copy exists from an earlier run, so both copies are read and then compared by
        // version.
        if (File.Exists(local_url))
        {

            //获取安装包里的version
            www = new WWW(local_stream_url);
            yield return www;
            if (www.error == null)
            {
                stream_text = www.text.Trim();
                Singleton<ClientVersionData>.Instance.SetVersionData(VersionDataEnum.Streaming, stream_text);
            }
            www.Dispose();
            //获取沙盒中的version
            www = new WWW("file:///" + local_url);
            yield return www;
            // Complete starts the load step at once and clears the queue, but this coroutine still
            // goes on to the version check below.
            if (www.error != null)
            {
                Debug.LogError("ReadLocalConfig_1:" + www.error);
                Complete();
            }
            else
            {
                local_text = www.text.Trim();
                Singleton<ClientVersionData>.Instance.SetVersionData(VersionDataEnum.Local, local_text);
            }
            www.Dispose();

            // When the sandbox version is lower than the package version, or their part counts
            // differ, the work folder is wiped and the package config becomes the local one, e.g.
            // sandbox 1.0.2 against package 1.1.0.
            if (CheckAssetVersion())
            {
                local_text = stream_text;
                Singleton<ClientVersionData>.Instance.SetVersionData(VersionDataEnum.Local, stream_text);
            }

        }else
        {
            // First run: the package config is read only if Streaming data is not loaded yet, then
            // it is used as both Local and Streaming and copied to the sandbox.
            Dictionary<string, string> tmp_dic = Singleton<ClientVersionData>.Instance.GetData(VersionDataEnum.Streaming);
            if(tmp_dic == null || tmp_dic.Count <= 0)
            {
                www = new WWW(local_stream_url);
                yield return www;
                if (www.error == null)
                {
                    stream_text = local_text = www.text.Trim();
                    Singleton<ClientVersionData>.Instance.SetVersionData(VersionDataEnum.Local, local_text);
                    Singleton<ClientVersionData>.Instance.SetVersionData(VersionDataEnum.Streaming, local_text);
                    // The untrimmed text is written to disk, while the trimmed text is what is
                    // kept in memory.
                    WriteAssetOnLocal(local_url, www.text);
                }
                www.Dispose();
            }
        }

    }

    /// <summary>
    /// Read from ClientVersionData in DownloadDll_3.
    /// </summary>
    public static string DllVersion = string.Empty;
    /// <summary>
    /// Filled in DownloadConfig_2 and passed to Client_Main by SendMessage; DownloadDll_3 also
    /// fetches the code bundle from ServerAddrees.
    /// </summary>
    public static string ServerAddrees = string.Empty;
    public static string SubAddrees = string.Empty;
    IEnumerator DownloadDll_3()
    {
        string local_code_version  = Singleton<ClientVersionData>.Instance.GetString("code",VersionDataEnum.Local);
        string server_code_version = Singleton<ClientVersionData>.Instance.GetString("code", VersionDataEnum.Server);
        DllVersion = Singleton<ClientVersionData>.Instance.GetString("version");
        // The bundle is fetched only when the code values of the local and server configs differ,
        // in either direction; equal values go straight to loading.
        if (!local_code_version.Equals(server_code_version))
        {
            WWW ServerDll = new WWW(InitializeUtil.GetServerAdressOfDateTime(ServerAddrees+DLL));
            yield return ServerDll;

            // A download whose bytes do not open as an asset bundle is handled like a network
            // error.
            if (ServerDll.error != null || ServerDll.assetBundle == null)
            {
                Debug.LogError("Errro: Server is not find "+ServerDll.url);
                //网络出问题，或下载的代码包已损坏
                ClearTaskFunction();
                DoError();
                yield break;
            }
            // Saved into the work folder, where LoadDllScript_4 looks first; the bundle in memory
            // is then unloaded so it can be opened again from disk.
            WriteAssetOnLocal(InitializeUtil.GetWorkPath() + DLL, ServerDll.bytes);
            ServerDll.assetBundle.Unload(true);
        }
    }

    /// <summary>
    /// Drops the remaining queued steps and starts the load step directly, skipping any download.
    /// </summary>
    void Complete()
    {
        ClearTaskFunction();
        if (IsUpdateCode)
        {
            StartCoroutine(LoadDllScript_4());
        }
        else
        {
            StartCoroutine(LoadLocalScript_4());
        }
    }


    //更新主程序文件后，重新加载主程序文件
    IEnumerator LoadDllScript_4()
    {
        string url = InitializeUtil.GetWorkPath() + DLL;
        // Source order: the downloaded copy in the work folder, else the copy shipped in
        // StreamingAssets on desktop, else the copy inside the APK through a jar URL.
        if (File.Exists(url))
        {
            url = "File://" + url;
        }else {
            if (Application.platform == RuntimePlatform.WindowsEditor
                || Application.platform == RuntimePlatform.WindowsPlayer
                || Application.platform == RuntimePlatform.OSXEditor
                || Application.platform == RuntimePlatform.OSXPlayer)
            {
                url = "File://" + Application.dataPath + "/StreamingAssets/" + DLL;
            }
            else
            {
                 url = "jar:File://" + Application.dataPath + "!/assets/" + DLL;
            }
        }

        WWW www = new WWW(url);
        yield return www;

        try
        {
            AssetBundle bundle = www.assetBundle;
            // The bundle stores the compiled client as TextAsset bytes, which Assembly.Load turns
            // into a usable assembly.
            TextAsset asset = bundle.Load("lj_client", typeof(TextAsset)) as TextAsset;

            MainAssembly = Assembly.Load(asset.bytes);

            Type clientMainType = MainAssembly.GetType("Client_Main");
            GameObject obj = GameObject.Find("Client_Main");
            if (null == obj)
            {
                obj = new GameObject("Client_Main");
            }
            obj.AddComponent(clientMainType);
            // Unlike LoadLocalScript_4, the addresses are sent on every platform here.
            obj.SendMessage("SetSubResourceAdrees", SubAddrees);
            obj.SendMessage("SetServerAdrees", ServerAddrees);
            // Unload(false) frees the bundle but keeps the loaded asset, whose bytes have already
            // been used.
            www.assetBundle.Unload(false);
            InitializeGameUI.DestoryLoadingBoxUI();
        }
        catch (System.Exception ex)
        {
            // A failure anywhere above, such as a missing bundle, asset or type, restarts the
            // whole chain through DoError.
            Debug.LogException(ex);
            DoError();
        }
        www.Dispose();
    }

    void DeleteAsset(string path)
    {
        try
        {
            if (File.Exists(path))
            {
                File.Delete(path);
            }
        }
        catch (System.Exception ex)
        {
            Debug.LogError(ex.ToString());
        }
    }

    /// <summary>
    /// Replaces the file at url with content encoded in the platform default encoding.
    /// </summary>
    void WriteAssetOnLocal(string url,string content)
    {
        FileInfo info = new FileInfo(url);
        if(info.Exists)
        {
            DeleteAsset(url);
        }
        try
        {
            // FileInfo caches Exists from its first read, so after the delete above it still reads
            // true and directory creation is skipped; in that case the folder already exists.
            if (!info.Exists)
            {
                Directory.CreateDirectory(info.DirectoryName);
            }
            File.WriteAllBytes(url, System.Text.Encoding.Default.GetBytes(content));
        }
        catch (System.Exception ex)
        {
            Debug.LogError(ex.ToString());
        }
    }

    void WriteAssetOnLocal(string url, byte[] bytes)
    {
        FileInfo info = new FileInfo(url);
        if (info.Exists)
        {
            DeleteAsset(url);
        }
        try
        {
            if (!info.Exists)
            {
                Directory.CreateDirectory(info.DirectoryName);
            }
            File.WriteAllBytes(url, bytes);
        }
        catch (System.Exception ex)
        {
            Debug.LogError(ex.ToString());
        }
    }

    #region
    /// <summary>
    /// Empties strPath: each subfolder is deleted recursively and each file removed, but strPath
    /// itself stays.
    /// </summary>
    void deleteTmpFiles(string strPath)
    {
        if (Directory.GetDirectories(strPath).Length > 0)
        {
            foreach (string d in Directory.GetDirectories(strPath))
            {
                Directory.Delete(d, true);
            }
        }
        if (Directory.GetFiles(strPath).Length > 0)
        {
            foreach (string f in Directory.GetFiles(strPath))
            {
                File.Delete(f);
            }
        }
    }
    /// <summary>
    /// Returns true after the sandbox config has been replaced by the package copy, which happens
    /// when CompartVersion finds the local version older, e.g. local 1.2 against streaming 1.3
    /// gives 2 &lt; 3 at the second part.
    /// </summary>
    bool CheckAssetVersion()
    {
        string local_version = Singleton<ClientVersionData>.Instance.GetString("version",VersionDataEnum.Local);
        string streaming_version = Singleton<ClientVersionData>.Instance.GetString("version", VersionDataEnum.Streaming);
        if (false == InitializeUtil.CompartVersion(local_version, streaming_version))
        {
            // Clearing the whole work folder also removes any downloaded code bundle before the
            // package config is written back.
            deleteTmpFiles(InitializeUtil.GetWorkPath());
            WriteAssetOnLocal(local_url, stream_text);
            return true;
        }
        return false;
    }
    #endregion

    #region
    /// <summary>
    /// Inspector settings applied in Awake.
    /// </summary>
    public bool m_useTargetFrameRate = true;
    public int m_targetFPS = 60;

    /// <summary>
    /// Sandbox config path, package config URL, and the trimmed texts of the local, package and
    /// server configs.
    /// </summary>
    string local_url = string.Empty;
    string local_stream_url = string.Empty;
    string local_text = string.Empty;
    string stream_text = string.Empty;
    string server_text = string.Empty;
    #endregion
    #region config_operator
    void _LoadGameConfig()
    {
        UnityEngine.Object objConfig = Resources.Load("Config/game_config", typeof(TextAsset));
        if(null != objConfig)
        {
            TextAsset config = objConfig as TextAsset;
            if (!string.IsNullOrEmpty(config.text))
            {
                GameConfig = ClientVersionData.ParseIniData(config.text);
            }
        }

        // Defaults when a key is absent: code, ui, effect, controller and terrain update only on
        // Android; audio and charactor update on every platform except iPhone.
        IsUpdateCode = GetGameConfigBool("code", Application.platform == RuntimePlatform.Android);
        IsUpdateUI = GetGameConfigBool("ui", Application.platform == RuntimePlatform.Android);
        IsUpdateEffect = GetGameConfigBool("effect", Application.platform == RuntimePlatform.Android);
        IsUpdateController = GetGameConfigBool("controller", Application.platform == RuntimePlatform.Android);
        IsUpdateAudio = GetGameConfigBool("audio", Application.platform != RuntimePlatform.IPhonePlayer);
        IsUpdateCharactor = GetGameConfigBool("charactor", Application.platform != RuntimePlatform.IPhonePlayer);
        IsUpdateTerrainData = GetGameConfigBool("terrain", Application.platform == RuntimePlatform.Android);
    }

    public static bool GetGameConfigBool(string key, bool def = false)
    {
        if (null == GameConfig)
        {
            return def;
        }
        string value;
        if (!GameConfig.TryGetValue(key, out value))
        {
            return def;
        }
        return BoolParse(value);
    }

    /// <summary>
    /// Only null or empty, "0" and any casing of "false" give false; anything else, such as "no",
    /// gives true.
    /// </summary>
    public static bool BoolParse(string value)
    {
        if (string.IsNullOrEmpty(value))
        {
            return false;
        }
        if (value.Equals("0"))
        {
            return false;
        }
        string lower = value.ToLower();
        if ("false" == lower)
        {
            return false;
        }
        return true;

    }
    #endregion

    #region message
    void ShowMessageBox(string msgcode,string title, string message, string ok, string cancel = "")
    {
        // Off Android GetActivity returns null, so no box is shown.
        AndroidJavaObject activity = GetActivity();
        if (activity != null)
        {
            activity.Call("doMessageBox", msgcode, title, message, ok, cancel);
        }
    }

    /// <summary>
    /// Callback with a JSON object holding key and result; for key 1001, result 0 quits and 1
    /// restarts the chain, and other values do nothing.
    /// </summary>
    public void OnFlatform_MessageBox(string arg)
    {
        Dictionary<string, string> flatform = JsonMapper.ToObject<Dictionary<string, string>>(arg);
        string msgcode = flatform["key"];
        string result = flatform["result"];
        if (msgcode.Equals("1001"))
        {
            switch (result)
            {
                case "0":
                    Application.Quit();
                    break;

                case "1":
                    ReStartTask();
                    break;
            }
        }
    }
    #endregion

    #region reStart
    void ReStartTask()
    {
        // Stopping all coroutines ends the running chain and any download still in progress before
        // the queue is rebuilt as in Start.
        StopAllCoroutines();
        ClearTaskFunction();
        if (IsUpdateCode)
        {
            ClearTaskFunction();
            AddTaskFunction(ReadLocalConfig_1);
            AddTaskFunction(DownloadConfig_2);
            AddTaskFunction(DownloadDll_3);
            AddTaskFunction(LoadDllScript_4);
        }
        else
        {
            ClearTaskFunction();
            AddTaskFunction(ReadLocalConfig_1);
            AddTaskFunction(DownloadConfig_2);
            AddTaskFunction(LoadLocalScript_4);
        }
        StartTask();
    }
    #endregion

    #region UpdateTaskManager
    /// <summary>
    /// 执行任务链中的方法。
    /// </summary>
    public void StartTask()
    {
        try
        {
            StartCoroutine(DoCallTaskFunction());
        }
        catch (System.Exception e)
        {
            Debug.LogException(e);
        }
    }

    /// <summary>
    /// Runs one queued step: after a 0.5 s pause it waits for that step's coroutine to finish, then
    /// starts itself again if steps remain. A step that clears the queue therefore ends the chain.
    /// </summary>
    private IEnumerator DoCallTaskFunction()
    {
        if(m_tasks.Count <= 0)
        {
            yield break;
        }
        TaskFunction func = m_tasks.Dequeue();
        yield return new WaitForSeconds(0.5f);
        yield return StartCoroutine(func());
        if (m_tasks.Count <= 0)
        {
            yield break;
        }
        StartCoroutine(DoCallTaskFunction());
    }

    public void AddTaskFunction(TaskFunction func)
    {
        m_tasks.Enqueue(func);
    }

    public void ClearTaskFunction()
    {
        m_tasks.Clear();
    }
    #endregion
}
