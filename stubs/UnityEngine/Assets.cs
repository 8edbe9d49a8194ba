// Stand-in for Unity's asset loading: Resources (text, blank textures, plain prefab files), TextAsset,
// AssetBundle (a zip archive) and WWW (files, jar: paths inside the player, http(s) sent for real).
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net.Http;
using System.Text;

namespace UnityEngine
{
    /// <summary>
    /// Resources.Load takes the first file, in name order, whose extension maps to a type the
    /// caller accepts, and caches it per path until that object is destroyed. WWW fetches
    /// synchronously, with EngineHost.WebHandlers answering matching URLs in process, and its bytes
    /// open as an AssetBundle only when they form a zip.
    /// </summary>
    public class TextAsset : Object
    {
        readonly byte[] m_bytes;
        internal TextAsset(string name, byte[] bytes) { this.name = name; m_bytes = bytes; }
        public byte[] bytes { get { return m_bytes; } }
        public string text { get { return WWW.Decode(m_bytes); } }
        public override string ToString() { return text; }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> s_cache = new Dictionary<string, Object>();

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

        /// <summary>Reads `dataPath/Resources/path.ext`: .prefab as a prefab asset, .png as a blank Texture2D, others as text.</summary>
        public static Object Load(string path, Type systemTypeInstance)
        {
            string file = Path.Combine(Application.dataPath, "Resources", path);
            string dir = Path.GetDirectoryName(file);
            if (!Directory.Exists(dir)) return null;
            foreach (string candidate in Directory.GetFiles(dir, Path.GetFileName(file) + ".*").OrderBy(f => f))
            {
                string ext = Path.GetExtension(candidate).ToLowerInvariant();
                Type kind = ext == ".prefab" ? typeof(GameObject) : ext == ".png" ? typeof(Texture2D) : typeof(TextAsset);
                if (!systemTypeInstance.IsAssignableFrom(kind)) continue;
                if (!s_cache.TryGetValue(candidate, out Object asset) || !asset)
                {
                    string name = Path.GetFileNameWithoutExtension(candidate);
                    // A .png gives a fresh 4×4 Texture2D named after the file and the image is
                    // never read, whereas Unity returns the imported texture with its pixels.
                    asset = kind == typeof(GameObject) ? LoadPrefab(candidate)
                        : kind == typeof(Texture2D) ? new Texture2D(4, 4) { name = name }
                        : (Object)new TextAsset(name, File.ReadAllBytes(candidate));
                    s_cache[candidate] = asset;
                }
                return asset;
            }
            return null;
        }

        /// <summary>One line an object, `Path/Of/Object: Type Type`, the root first.</summary>
        static GameObject LoadPrefab(string file)
        {
            // Unity restores a prefab with its saved field values; here each line only creates an
            // object under an earlier line's path and adds components with default fields.
            GameObject root = null;
            var byPath = new Dictionary<string, GameObject>();
            foreach (string raw in File.ReadAllLines(file))
            {
                string line = raw.Trim();
                if (line.Length == 0) continue;
                int colon = line.IndexOf(':');
                string path = (colon < 0 ? line : line.Substring(0, colon)).Trim();
                int slash = path.LastIndexOf('/');
                var go = new GameObject(path.Substring(slash + 1), true);
                if (root == null) root = go;
                else
                {
                    GameObject parent = byPath[path.Substring(0, slash)];
                    go.transform.m_parent = parent.transform;
                    parent.transform.m_children.Add(go.transform);
                }
                byPath[path] = go;
                if (colon >= 0)
                    foreach (string typeName in line.Substring(colon + 1).Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
                        go.AddComponent(FindType(typeName));
            }
            return root;
        }

        static Type FindType(string name)
        {
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try { types = assembly.GetTypes(); }
                catch (System.Reflection.ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
                foreach (Type t in types)
                    if ((t.Name == name || t.FullName == name) && typeof(Component).IsAssignableFrom(t)) return t;
            }
            throw new TypeLoadException("No component type " + name);
        }
    }

    public sealed class AssetBundle : Object
    {
        readonly Dictionary<string, byte[]> m_entries = new Dictionary<string, byte[]>();

        internal static AssetBundle FromBytes(byte[] bytes)
        {
            try
            {
                var bundle = new AssetBundle();
                using (var zip = new ZipArchive(new MemoryStream(bytes), ZipArchiveMode.Read))
                    foreach (ZipArchiveEntry entry in zip.Entries)
                    {
                        var ms = new MemoryStream();
                        using (Stream s = entry.Open()) s.CopyTo(ms);
                        bundle.m_entries[Path.GetFileNameWithoutExtension(entry.Name)] = ms.ToArray();
                    }
                return bundle;
            }
            catch (InvalidDataException)
            {
                return null;
            }
        }

        /// <summary>The entry of that name, extension ignored, as a TextAsset.</summary>
        public Object Load(string name, Type type)
        {
            return m_entries.TryGetValue(name, out byte[] b) && type.IsAssignableFrom(typeof(TextAsset)) ? new TextAsset(name, b) : null;
        }

        /// <summary>
        /// The flag is ignored: entries are dropped, but TextAssets already returned stay usable,
        /// while Unity's Unload(true) also destroys them.
        /// </summary>
        public void Unload(bool unloadAllLoadedObjects) { m_entries.Clear(); }
    }

    public sealed class WWWForm
    {
        internal readonly Dictionary<string, string> m_fields = new Dictionary<string, string>();
        public void AddField(string fieldName, string value) { m_fields[fieldName] = value; }
        public void AddField(string fieldName, int i) { m_fields[fieldName] = i.ToString(); }
    }

    /// <summary>Done when constructed: the request is made synchronously.</summary>
    public sealed class WWW : IDisposable
    {
        static readonly HttpClient s_http = new HttpClient { Timeout = TimeSpan.FromSeconds(5) };
        byte[] m_bytes;
        AssetBundle m_bundle;

        public WWW(string url) : this(url, null) { }
        public WWW(string url, WWWForm form)
        {
            this.url = url;
            try { Fetch(form); }
            catch (Exception e) { error = e.Message; }
        }

        public string url { get; private set; }
        public string error { get; private set; }
        public bool isDone { get { return true; } }
        public byte[] bytes { get { return m_bytes ?? new byte[0]; } }
        public string text { get { return Decode(bytes); } }
        public AssetBundle assetBundle { get { return m_bundle ?? (m_bundle = error == null ? AssetBundle.FromBytes(bytes) : null); } }
        public void Dispose() { }

        internal static string Decode(byte[] b)
        {
            string s = Encoding.UTF8.GetString(b);
            return s.Length > 0 && s[0] == '\uFEFF' ? s.Substring(1) : s;
        }

        void Fetch(WWWForm form)
        {
            string lower = url.ToLowerInvariant();
            if (lower.StartsWith("jar:file:"))
            {
                int bang = url.IndexOf("!/assets/", StringComparison.Ordinal);
                // Unity reads inside the APK; here the part before !/assets/ is taken as a folder
                // holding StreamingAssets.
                ReadFile(LocalPath(url.Substring(9, bang - 9)) + "/StreamingAssets/" + url.Substring(bang + 9));
            }
            else if (lower.StartsWith("file:"))
                ReadFile(LocalPath(url.Substring(5)));
            else if (lower.StartsWith("http://") || lower.StartsWith("https://"))
                Request(form);
            else
                error = "unsupported URL";
        }

        static string LocalPath(string path) { return "/" + path.TrimStart('/'); }

        void ReadFile(string path)
        {
            if (File.Exists(path)) m_bytes = File.ReadAllBytes(path);
            else error = "Couldn't open file " + path;
        }

        void Request(WWWForm form)
        {
            var fields = form != null ? form.m_fields : new Dictionary<string, string>();
            foreach (var handler in EngineHost.WebHandlers)
                if (url.StartsWith(handler.Key, StringComparison.OrdinalIgnoreCase))
                {
                    string answer = handler.Value(url, fields);
                    if (answer == null) error = "404 Not Found";
                    else m_bytes = Encoding.UTF8.GetBytes(answer);
                    return;
                }
            HttpResponseMessage response = form == null
                ? s_http.GetAsync(url).GetAwaiter().GetResult()
                : s_http.PostAsync(url, new FormUrlEncodedContent(fields)).GetAwaiter().GetResult();
            m_bytes = response.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
            if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
        }
    }
}
