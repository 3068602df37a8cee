// Stand-in for the Unity engine: WWW and WWWForm. A real HTTP GET, or a form POST, runs in the
// background from construction. UNITY_HOSTS (name=host:port[,...]) sends a named host's requests
// to http://host:port with the same path and query.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value)
        {
            fields.Add(new KeyValuePair<string, string>(fieldName, value));
        }
    }

    public class WWW : CustomYieldInstruction
    {
        private static readonly HttpClient s_Client = new HttpClient();
        private volatile bool m_IsDone;
        private byte[] m_Bytes = new byte[0];
        private Texture2D m_Texture;
        private readonly Task m_Send;
        private readonly int m_Frame = Time.frameCount;

        public WWW(string url) : this(url, null)
        {
        }

        public WWW(string url, WWWForm form)
        {
            m_Send = Task.Run(() => Send(url, form));
        }

        // Never done in the frame it started, as in Unity; after that, since frames run faster
        // than real time, a poll waits for the local request (up to 10 s) rather than let the
        // caller's frame-time timeout run out first.
        public bool isDone
        {
            get { return Time.frameCount > m_Frame && m_Send.Wait(10000) && m_IsDone; }
        }

        public string error { get; private set; }

        public string text
        {
            get { return System.Text.Encoding.UTF8.GetString(m_Bytes); }
        }

        // Width and height come from the PNG header (IHDR); anything else gives Unity's 8x8.
        public Texture2D texture
        {
            get
            {
                if (m_Texture == null)
                    m_Texture = m_Bytes.Length < 24 ? new Texture2D(8, 8) : new Texture2D(ReadInt(16), ReadInt(20));
                return m_Texture;
            }
        }

        public override bool keepWaiting
        {
            get { return !isDone; }
        }

        private int ReadInt(int offset)
        {
            return m_Bytes[offset] << 24 | m_Bytes[offset + 1] << 16 | m_Bytes[offset + 2] << 8 | m_Bytes[offset + 3];
        }

        private async Task Send(string url, WWWForm form)
        {
            try
            {
                HttpResponseMessage response = form == null
                    ? await s_Client.GetAsync(MapHost(url))
                    : await s_Client.PostAsync(MapHost(url), new FormUrlEncodedContent(form.fields));
                m_Bytes = await response.Content.ReadAsByteArrayAsync();
                if (!response.IsSuccessStatusCode)
                    error = (int)response.StatusCode + " " + response.ReasonPhrase;
            }
            catch (Exception e)
            {
                error = e.Message;
            }
            m_IsDone = true;
        }

        private static string MapHost(string url)
        {
            var uri = new Uri(url);
            string hosts = Environment.GetEnvironmentVariable("UNITY_HOSTS") ?? "";
            foreach (string entry in hosts.Split(',', StringSplitOptions.RemoveEmptyEntries))
            {
                string[] pair = entry.Split('=', 2);
                if (pair[0].Trim() == uri.Host)
                    return "http://" + pair[1].Trim() + uri.PathAndQuery;
            }
            return url;
        }
    }
}
