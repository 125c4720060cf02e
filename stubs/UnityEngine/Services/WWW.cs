// Stand-in for Unity's WWW (engine not available on .NET): a real HTTP GET on a background task; a coroutine that
// yields it waits until it is done.
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction
    {
        /// <summary>
        /// A request gives up after 30 seconds, and the failure shows up in error; Unity's WWW sets
        /// no such limit.
        /// </summary>
        static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

        volatile bool done;
        byte[] data = new byte[0];
        string errorText;
        Texture2D tex;

        public WWW(string url)
        {
            Task.Run(() => Get(url));
        }

        public bool isDone
        {
            get { return done; }
        }

        public override bool keepWaiting
        {
            get { return !done; }
        }

        public string error
        {
            get { return done ? errorText : null; }
        }

        public byte[] bytes
        {
            get { return done ? data : new byte[0]; }
        }

        public string text
        {
            get { return done ? Encoding.UTF8.GetString(data) : ""; }
        }

        // Nothing is decoded or drawn: a blank texture sized from a PNG header, else 8x8.
        public Texture2D texture
        {
            get
            {
                if (tex == null)
                {
                    byte[] b = bytes;
                    bool png = b.Length >= 24 && b[0] == 0x89 && b[1] == 'P' && b[2] == 'N' && b[3] == 'G';
                    tex = png ? new Texture2D(BigEndian(b, 16), BigEndian(b, 20)) : new Texture2D(8, 8);
                }
                return tex;
            }
        }

        static int BigEndian(byte[] b, int i)
        {
            return (b[i] << 24) | (b[i + 1] << 16) | (b[i + 2] << 8) | b[i + 3];
        }

        async Task Get(string url)
        {
            try
            {
                using (HttpResponseMessage response = await http.GetAsync(url))
                {
                    data = await response.Content.ReadAsByteArrayAsync();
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
}
