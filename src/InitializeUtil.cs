/*
 * Path, URL and version helpers used during startup: the work folder and package URLs, a random
 * pick from a server list, unique request URLs, and numeric handling of dotted version strings.
 */
using UnityEngine;
using System.IO;
public class InitializeUtil
{
    public static string GetWorkPath()
    {
        // On the listed platforms the path gets a trailing slash so file names can be appended
        // directly; on any other platform it is returned without one.
        string dest = Application.persistentDataPath;
        if (Application.platform == RuntimePlatform.WindowsEditor
        || Application.platform == RuntimePlatform.WindowsPlayer
        || Application.platform == RuntimePlatform.OSXEditor
        || Application.platform == RuntimePlatform.OSXPlayer)
        {
            dest = Application.persistentDataPath+"/";
        }
        else if (Application.platform == RuntimePlatform.Android)
        {
            dest = Application.persistentDataPath+"/";
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            dest = Application.persistentDataPath+"/";
        }

        return dest;
    }

    public static string GetStreamingURLForWWW()
    {
        // Points inside the installed package's assets folder, the Android layout that WWW reads
        // through a jar URL.
        return "jar:File://"+Application.dataPath+"!/assets/";
    }
    
    public static string GetServerAdress(string[] servers)
    {
        try
        {
            if(	servers == null )
                return string.Empty;
        
            if(servers.Length <= 0)
                return string.Empty;

            // The int overload of Random.Range excludes the upper bound, so n is a valid index
            // from 0 to Length - 1.
            int n = UnityEngine.Random.Range(0,servers.Length);
            if(servers.Length > n)
                return servers[n].Trim();
        }
        catch(System.Exception ex)
        {
            Debug.LogException(ex);
        }
        return string.Empty;
    }

    public static int GetServerVersion(string str)
    {
        // Packs each dotted part into two decimal digits counted from the right, e.g. 1.2.3 gives
        // 1*10000 + 2*100 + 3 = 10203; parts that do not parse add nothing, and empty input gives
        // 0.
        if (string.IsNullOrEmpty(str))
        {
            return 0;
        }
        int value = 0;
        string[] strs = str.Split(new char[] { '.' });
        for (int i = 0; i < strs.Length; i++)
        {
            int val = 0;
            if (int.TryParse(strs[i], out val))
            {
                value += (int)(val * Mathf.Pow(100.0f, strs.Length - 1 - i));
            }
        }
        return value;
    }

    public static bool CompartVersion(string localVersion, string streamingVersion)
    {
        // Returns true when the local version is equal or newer, compared part by part as
        // integers; e.g. 1.10 against 1.9 is true since 10 > 9. Empty input gives true, different
        // part counts give false, and empty parts are skipped.
        if (string.IsNullOrEmpty(localVersion) || string.IsNullOrEmpty(streamingVersion))
        {
            return true;
        }
        string[] lstrs = localVersion.Split(new char[] { '.' });
        string[] sstrs = streamingVersion.Split(new char[] { '.' });
        if (lstrs.Length != sstrs.Length)
        {
            return false;
        }
        for (int i = 0; i < lstrs.Length; i++)
        {
            if (string.IsNullOrEmpty(lstrs[i]) || string.IsNullOrEmpty(sstrs[i]))
            {
                continue;
            }
            int lval = 0;
            int.TryParse(lstrs[i], out lval);
            int sval = 0;
            int.TryParse(sstrs[i], out sval);

            if (lval > sval)
            {
                return true;
            }
            else if (lval < sval)
            {
                return false;
            }
        }
        return true;
    }


    public static string GetServerAdressOfDateTime(string url)
    {
        // Appends the current tick count as a query string so each request URL differs from the
        // last.
        return string.Format("{0}?{1}", url, System.DateTime.Now.Ticks.ToString());
    }
}
