// Stand-in for Unity's WWW and WWWForm: real HTTP GET/POST (HttpClient on a background task) and
// file:// reads, plus the asset-bundle file cache of LoadFromCacheOrDownload (Caching is in AssetBundle.cs).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IEnumerator, IDisposable
    {
        static readonly HttpClient client = new HttpClient();

        readonly CancellationTokenSource cancel = new CancellationTokenSource();
        readonly Task task;
        byte[] data = new byte[0];
        string failure;
        long received, total;
        bool aborted;
        AudioClip clip;
        AssetBundle bundle;

        public string url { get; private set; }

        public WWW(string url) : this(url, null, null) { }

        public WWW(string url, WWWForm form) : this(url, form.data, null) { }

        WWW(string url, byte[] postData, string cacheFile)
        {
            this.url = url;
            task = Task.Run(() => Fetch(postData, cacheFile));
        }

        public static WWW LoadFromCacheOrDownload(string url, int version)
        {
            return new WWW(url, null, Caching.FileFor(url, version));
        }

        async Task Fetch(byte[] postData, string cacheFile)
        {
            try
            {
                if (cacheFile != null && File.Exists(cacheFile))
                    data = File.ReadAllBytes(cacheFile);
                else if (url.StartsWith("file://"))
                {
                    string path = url.Substring("file://".Length);
                    if (File.Exists(path)) data = File.ReadAllBytes(path);
                    else failure = "Couldn't open file " + path;
                }
                else
                {
                    await Download(postData);
                    if (failure == null && cacheFile != null)
                    {
                        Directory.CreateDirectory(Path.GetDirectoryName(cacheFile));
                        File.WriteAllBytes(cacheFile, data);
                    }
                }
            }
            catch (Exception e)
            {
                failure = e.Message;
            }
        }

        async Task Download(byte[] postData)
        {
            var request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
            if (postData != null)
            {
                request.Content = new ByteArrayContent(postData);
                request.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
            }
            using var response = await client.SendAsync(request, HttpCompletionOption.ResponseHeadersRead, cancel.Token);
            total = response.Content.Headers.ContentLength ?? 0;
            using var stream = await response.Content.ReadAsStreamAsync(cancel.Token);
            var body = new MemoryStream();
            var buffer = new byte[16384];
            int n;
            while ((n = await stream.ReadAsync(buffer, cancel.Token)) > 0)
            {
                body.Write(buffer, 0, n);
                Interlocked.Add(ref received, n);
            }
            data = body.ToArray();
            if (!response.IsSuccessStatusCode)
                failure = (int)response.StatusCode + " " + response.ReasonPhrase;
        }

        public bool isDone => !aborted && task.IsCompleted;

        public override bool keepWaiting => !isDone && !aborted;

        // A WWW disposed while downloading never finishes: a coroutine waiting on it stays waiting,
        // though it no longer counts as pending I/O (keepWaiting).
        bool IEnumerator.MoveNext() => aborted || keepWaiting;

        public float progress
        {
            get
            {
                if (isDone) return 1f;
                long t = Interlocked.Read(ref total);
                return t > 0 ? Math.Min(0.99f, Interlocked.Read(ref received) / (float)t) : 0f;
            }
        }

        public string error => isDone ? failure : null;

        public byte[] bytes => isDone ? data : new byte[0];

        public string text => Encoding.UTF8.GetString(bytes).TrimStart('\uFEFF');

        // A new texture on every read, as Unity does.
        public Texture2D texture
        {
            get
            {
                // Bytes that are not PNG or JPEG give a transparent 8x8 texture here, whereas
                // Unity gives a small question-mark image.
                Texture2D t = Texture2D.Decode(bytes) ?? new Texture2D(8, 8);
                t.name = url;
                return t;
            }
        }

        public AudioClip audioClip => GetAudioClip(true, false);

        // The clip is handed out at once and becomes ready to play when the download has finished.
        public AudioClip GetAudioClip(bool threeD, bool stream)
        {
            // threeD and stream are ignored, whereas Unity uses them for 3D sound and streaming
            // playback.
            return clip ??= new AudioClip(url, () => error == null && isDone ? bytes : null);
        }

        public AssetBundle assetBundle
        {
            get
            {
                if (bundle == null && isDone && failure == null)
                    bundle = AssetBundle.Parse(data, url);
                return bundle;
            }
        }

        public void Dispose()
        {
            if (!task.IsCompleted) aborted = true;
            cancel.Cancel();
        }
    }

    public class WWWForm
    {
        readonly List<string> fields = new List<string>();

        public void AddField(string fieldName, string value)
        {
            fields.Add(Uri.EscapeDataString(fieldName) + "=" + Uri.EscapeDataString(value ?? ""));
        }

        public byte[] data => Encoding.UTF8.GetBytes(string.Join("&", fields));
    }
}
