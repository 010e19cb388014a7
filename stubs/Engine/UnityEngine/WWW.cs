// Stand-in for the engine: an HTTP request made with HttpClient. new WWW(url) sends a GET, new WWW(url,
// form) a form POST; the request runs in the background and isDone turns true when it has finished
// (a coroutine yielding the WWW waits for that). error is null on success, the status or failure
// message otherwise. No image is decoded: texture has the size a PNG's header gives (8x8 otherwise).
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : IDisposable
    {
        private static readonly HttpClient Client = new HttpClient();

        private readonly string _url;
        private volatile bool _isDone;
        private byte[] _bytes = new byte[0];
        private string _error;

        public WWW(string url)
        {
            _url = url;
            Start(new HttpRequestMessage(HttpMethod.Get, url));
        }

        public WWW(string url, WWWForm form)
        {
            _url = url;
            HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Post, url);
            ByteArrayContent content = new ByteArrayContent(form.data);
            content.Headers.TryAddWithoutValidation("Content-Type", form.headers["Content-Type"]);
            request.Content = content;
            Start(request);
        }

        private void Start(HttpRequestMessage request)
        {
            Task.Run(async () =>
            {
                try
                {
                    using (HttpResponseMessage response = await Client.SendAsync(request))
                    {
                        _bytes = await response.Content.ReadAsByteArrayAsync();
                        if (!response.IsSuccessStatusCode)
                        {
                            _error = (int)response.StatusCode + " " + response.ReasonPhrase;
                        }
                    }
                }
                catch (Exception e)
                {
                    _error = e.Message;
                }
                finally
                {
                    request.Dispose();
                    _isDone = true;
                }
            });
        }

        public string url
        {
            get { return _url; }
        }

        public bool isDone
        {
            get { return _isDone; }
        }

        public string error
        {
            get { return _isDone ? _error : null; }
        }

        public string text
        {
            get { return _isDone ? new UTF8Encoding(false).GetString(_bytes) : ""; }
        }

        public Texture2D texture
        {
            get
            {
                byte[] b = _isDone ? _bytes : new byte[0];
                // PNG: 8-byte signature, then the IHDR chunk with width and height (big-endian).
                if (b.Length >= 24 && b[0] == 0x89 && b[1] == (byte)'P' && b[2] == (byte)'N' && b[3] == (byte)'G')
                {
                    int width = (b[16] << 24) | (b[17] << 16) | (b[18] << 8) | b[19];
                    int height = (b[20] << 24) | (b[21] << 16) | (b[22] << 8) | b[23];
                    return new Texture2D(width, height);
                }
                return new Texture2D(8, 8);
            }
        }

        public void Dispose()
        {
        }
    }
}
