// Stand-in for UnityEngine.WWW, WWWForm and AssetBundle (engine not present): file:// URLs are read from disk (a folder is an asset bundle of its files); anything else fails with no network unless the stand-in-only WWW.Handler answers it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>A download, done when it is made (file:// or the stand-in handler) or failed with no network; yield it to wait.</summary>
    public class WWW : CustomYieldInstruction
    {
        private readonly string m_url;
        private byte[] m_bytes;
        private string m_error;
        private bool m_isDone;
        private AssetBundle m_assetBundle;

        /// <summary>Stand-in only: answers non-file URLs. It returns true when it takes the request and then calls Respond (at once or later); false leaves the request failed with no network.</summary>
        public static Func<WWW, bool> Handler;

        /// <summary>Starts a GET of the URL.</summary>
        public WWW(string url)
        {
            m_url = url;
            if (url != null && url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
            {
                string path = new Uri(url).LocalPath;
                if (Directory.Exists(path))
                {
                    m_assetBundle = new AssetBundle(path);
                    Respond(new byte[0], null);
                }
                else if (File.Exists(path))
                {
                    Respond(File.ReadAllBytes(path), null);
                }
                else
                {
                    Respond(null, "Couldn't open file " + path);
                }
            }
            else if (Handler == null || !Handler(this))
            {
                Respond(null, "Cannot connect to destination host (no network)");
            }
        }

        /// <summary>The URL asked for.</summary>
        public string url
        {
            get { return m_url; }
        }

        /// <summary>True once the download finished, with or without an error.</summary>
        public bool isDone
        {
            get { return m_isDone; }
        }

        /// <summary>The error text, or null when the download succeeded.</summary>
        public string error
        {
            get { return m_error; }
        }

        /// <summary>The downloaded bytes (empty when none).</summary>
        public byte[] bytes
        {
            get { return m_bytes ?? new byte[0]; }
        }

        /// <summary>The downloaded bytes as UTF-8 text (empty when none).</summary>
        public string text
        {
            get { return Encoding.UTF8.GetString(bytes); }
        }

        /// <summary>A new texture from the downloaded image (sized from a PNG header; 8x8 when the bytes are no image).</summary>
        public Texture2D texture
        {
            get { return Texture2D.FromImageBytes(m_bytes); }
        }

        /// <summary>The asset bundle downloaded (a file:// folder), or null.</summary>
        public AssetBundle assetBundle
        {
            get { return m_assetBundle; }
        }

        /// <summary>True while the download runs.</summary>
        public override bool keepWaiting
        {
            get { return !m_isDone; }
        }

        /// <summary>Starts a download through the cache (no cache here: a plain download).</summary>
        public static WWW LoadFromCacheOrDownload(string url, int version)
        {
            return new WWW(url);
        }

        /// <summary>Stand-in only: finishes the download with these bytes, or with an error when error is not null.</summary>
        public void Respond(byte[] bytes, string error)
        {
            m_bytes = bytes;
            m_error = error;
            m_isDone = true;
        }
    }

    /// <summary>Form fields for a POST: text fields and files.</summary>
    public class WWWForm
    {
        private const string Boundary = "----WWWFormBoundary7d4a6d158c9";

        private readonly List<KeyValuePair<string, string>> m_fields = new List<KeyValuePair<string, string>>();
        private readonly List<string[]> m_fileInfo = new List<string[]>();
        private readonly List<byte[]> m_fileData = new List<byte[]>();

        /// <summary>Adds a text field.</summary>
        public void AddField(string fieldName, string value)
        {
            m_fields.Add(new KeyValuePair<string, string>(fieldName, value));
        }

        /// <summary>Adds a file field.</summary>
        public void AddBinaryData(string fieldName, byte[] contents, string fileName = null, string mimeType = null)
        {
            m_fileInfo.Add(new[] { fieldName, fileName ?? fieldName + ".dat", mimeType ?? "application/octet-stream" });
            m_fileData.Add(contents);
        }

        /// <summary>The Content-Type header: multipart when a file was added, URL-encoded otherwise.</summary>
        public Dictionary<string, string> headers
        {
            get
            {
                string type = m_fileData.Count > 0 ? "multipart/form-data; boundary=\"" + Boundary + "\"" : "application/x-www-form-urlencoded";
                return new Dictionary<string, string> { { "Content-Type", type } };
            }
        }

        /// <summary>The encoded body.</summary>
        public byte[] data
        {
            get
            {
                if (m_fileData.Count == 0)
                {
                    List<string> pairs = new List<string>();
                    foreach (KeyValuePair<string, string> f in m_fields)
                    {
                        pairs.Add(Uri.EscapeDataString(f.Key) + "=" + Uri.EscapeDataString(f.Value ?? string.Empty));
                    }
                    return Encoding.UTF8.GetBytes(string.Join("&", pairs));
                }
                MemoryStream body = new MemoryStream();
                foreach (KeyValuePair<string, string> f in m_fields)
                {
                    Write(body, "--" + Boundary + "\r\nContent-Disposition: form-data; name=\"" + f.Key + "\"\r\n\r\n" + f.Value + "\r\n");
                }
                for (int i = 0; i < m_fileData.Count; i++)
                {
                    string[] info = m_fileInfo[i];
                    Write(body, "--" + Boundary + "\r\nContent-Disposition: form-data; name=\"" + info[0] + "\"; filename=\"" + info[1] + "\"\r\nContent-Type: " + info[2] + "\r\n\r\n");
                    body.Write(m_fileData[i], 0, m_fileData[i].Length);
                    Write(body, "\r\n");
                }
                Write(body, "--" + Boundary + "--\r\n");
                return body.ToArray();
            }
        }

        private static void Write(Stream s, string text)
        {
            byte[] b = Encoding.UTF8.GetBytes(text);
            s.Write(b, 0, b.Length);
        }
    }

    /// <summary>A downloaded bundle of assets: here a folder, each file an asset named after it (.json a ScriptableObject, any other file a TextAsset).</summary>
    public sealed class AssetBundle : Object
    {
        private readonly string m_folder;
        private readonly Dictionary<string, Object> m_loaded = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);

        internal AssetBundle(string folder)
        {
            m_folder = folder;
            name = Path.GetFileName(folder);
        }

        /// <summary>The named asset as T, or null.</summary>
        public T LoadAsset<T>(string name) where T : Object
        {
            return LoadAsset(name, typeof(T)) as T;
        }

        /// <summary>The named asset if it is of the type, or null. A .json file is the ScriptableObject named by its "$type" or the type asked.</summary>
        public Object LoadAsset(string name, Type type)
        {
            foreach (string file in Directory.GetFiles(m_folder))
            {
                if (!string.Equals(Path.GetFileNameWithoutExtension(file), name, StringComparison.OrdinalIgnoreCase))
                {
                    continue;
                }
                bool json = string.Equals(Path.GetExtension(file), ".json", StringComparison.OrdinalIgnoreCase) && type != typeof(TextAsset);
                string key = file + (json ? "|asset" : "|text");
                Object asset;
                if (!m_loaded.TryGetValue(key, out asset))
                {
                    asset = json ? ReadJsonAsset(file, type) : new TextAsset(File.ReadAllBytes(file));
                    if (asset != null)
                    {
                        asset.name = name;
                    }
                    m_loaded[key] = asset;
                }
                if (asset != null && type.IsInstanceOfType(asset))
                {
                    return asset;
                }
            }
            return null;
        }

        private static Object ReadJsonAsset(string file, Type type)
        {
            using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file), new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true }))
            {
                return Cloner.ReadScriptableObject(doc.RootElement, type, Path.GetFileNameWithoutExtension(file));
            }
        }
    }
}
