// Stand-in for the Unity engine's downloads (UnityEngine.WWW, AssetBundle, AssetBundleRequest, Caching):
// a WWW really fetches its URL: file:// URLs (and plain file paths) are read from disk at once, http://
// and https:// ones through HttpClient on a background task. A coroutine that yields a WWW waits until
// it is done. An AssetBundle made from downloaded bytes contains no assets.
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public sealed class WWW : YieldInstruction, IDisposable
    {
        static readonly HttpClient client = new HttpClient();

        readonly CancellationTokenSource cancel = new CancellationTokenSource();
        volatile bool done;
        byte[] data;
        string errorText;
        AssetBundle bundle;

        public WWW(string url)
        {
            this.url = url;
            if (url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
                Task.Run(() => Download(url));
            else
                ReadFile(url);
        }

        // Fetches the URL; there is no cache here, so version and crc are not checked.
        public static WWW LoadFromCacheOrDownload(string url, int version, uint crc)
        {
            return new WWW(url);
        }

        public string url { get; }

        // Null when the download succeeded.
        public string error
        {
            get { return done ? errorText : null; }
        }

        public byte[] bytes
        {
            get { return done && data != null ? data : new byte[0]; }
        }

        // The body as UTF-8, without a byte order mark.
        public string text
        {
            get
            {
                byte[] b = bytes;
                int start = b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(b, start, b.Length - start);
            }
        }

        public AssetBundle assetBundle
        {
            get
            {
                if (bundle == null && done && errorText == null && data != null)
                    bundle = new AssetBundle { name = url };
                return bundle;
            }
        }

        internal override bool Ready()
        {
            return done;
        }

        public void Dispose()
        {
            cancel.Cancel();
        }

        void ReadFile(string url)
        {
            string path = url;
            if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
                path = Uri.UnescapeDataString(new Uri(url).LocalPath);
            try
            {
                data = File.ReadAllBytes(path);
            }
            catch (Exception e)
            {
                errorText = "Couldn't open file " + path + ": " + e.Message;
            }
            done = true;
        }

        async Task Download(string url)
        {
            try
            {
                using (HttpResponseMessage response = await client.GetAsync(url, cancel.Token))
                {
                    data = await response.Content.ReadAsByteArrayAsync(cancel.Token);
                    if (!response.IsSuccessStatusCode)
                        errorText = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                errorText = e.Message;
            }
            done = true;
        }
    }

    public static class Caching
    {
        public static bool ready
        {
            get { return true; }
        }
    }

    public sealed class AssetBundle : Object
    {
        // The bundle holds no assets: the request is done with a null asset.
        public AssetBundleRequest LoadAsync(string name, Type type)
        {
            return new AssetBundleRequest();
        }

        public void Unload(bool unloadAllLoadedObjects)
        {
        }
    }

    public class AssetBundleRequest : AsyncOperation
    {
        public Object asset
        {
            get { return null; }
        }
    }
}
