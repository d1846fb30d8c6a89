// Stand-in for the Unity engine: UnityWebRequest and WWW, reading https://host/path from the folder <STANDIN_NET>/host/path, never the network.
using System;
using System.IO;
using System.Text;
using UnityEngine.Networking;

namespace UnityEngine
{
    /// <summary>Completes on a later frame.</summary>
    public class WWW : IDisposable
    {
        public WWW(string url)
        {
            UnityWebRequest.Fetch(url, (data, error) =>
            {
                bytes = data;
                this.error = error;
                isDone = true;
            });
        }

        public bool isDone { get; private set; }
        /// <summary>
        /// In this stub, progress jumps straight from 0 to 1, whereas Unity's rises through the
        /// download.
        /// </summary>
        public float progress => isDone ? 1 : 0;
        public byte[] bytes { get; private set; } = new byte[0];
        public string text => Encoding.UTF8.GetString(bytes);
        public string error { get; private set; }

        /// <summary>
        /// Does nothing in this stub, unlike Unity, which aborts the request and frees it.
        /// </summary>
        public void Dispose() { }
    }
}

namespace UnityEngine.Networking
{
    public class UnityWebRequest
    {
        string url;
        AsyncOperation operation;

        public static UnityWebRequest Get(string uri) => new UnityWebRequest { url = uri };

        public DownloadHandler downloadHandler { get; } = new DownloadHandler();
        public string error { get; private set; }
        public bool isError => error != null;
        public bool isDone => operation != null && operation.isDone;

        public AsyncOperation Send() => SendWebRequest();

        /// <summary>Completes on a later frame.</summary>
        public AsyncOperation SendWebRequest()
        {
            operation = new AsyncOperation();
            Fetch(url, (data, error) =>
            {
                downloadHandler.data = data;
                this.error = error;
                operation.isDone = true;
            });
            return operation;
        }

        /// <summary>At the start of the next frame: the file's bytes, or an error when offline or missing.</summary>
        internal static void Fetch(string url, Action<byte[], string> done)
        {
            StandIn.Later(() =>
            {
                string net = StandIn.Net;
                var uri = new Uri(url);
                string file = net == null ? null : Path.Combine(net, uri.Host, Uri.UnescapeDataString(uri.AbsolutePath).TrimStart('/'));
                if (file == null)
                {
                    done(new byte[0], "Cannot resolve destination host");
                }
                else if (!File.Exists(file))
                {
                    done(new byte[0], "HTTP/1.1 404 Not Found");
                }
                else
                {
                    done(File.ReadAllBytes(file), null);
                }
            });
        }
    }

    public class DownloadHandler
    {
        public byte[] data { get; internal set; } = new byte[0];
        public string text => Encoding.UTF8.GetString(data);
    }
}
