// Stand-in for Unity's WWW and WWWForm: real HTTP through HttpClient (engine not available here).
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    /// <summary>
    /// Starts the request at once on a background task with one shared HttpClient; error holds the
    /// exception message or the status code with its reason, and bytes keeps the body even on a
    /// failed status.
    /// </summary>
    public sealed class WWW
    {
        static readonly HttpClient s_client = new HttpClient();
        readonly Task m_request;

        public WWW(string url) : this(url, null) { }

        public WWW(string url, WWWForm form)
        {
            m_request = Task.Run(async () =>
            {
                try
                {
                    var response = form == null ? await s_client.GetAsync(url) : await s_client.PostAsync(url, form.Content());
                    bytes = await response.Content.ReadAsByteArrayAsync();
                    if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
                catch (Exception e) { error = e.Message; }
            });
        }

        public bool isDone => m_request.IsCompleted;
        public byte[] bytes { get; private set; } = new byte[0];
        public string text => Encoding.UTF8.GetString(bytes);
        public string error { get; private set; }
    }

    public sealed class WWWForm
    {
        readonly List<KeyValuePair<string, string>> m_fields = new List<KeyValuePair<string, string>>();
        readonly List<(string field, byte[] data, string file)> m_files = new List<(string, byte[], string)>();

        public void AddField(string fieldName, string value) => m_fields.Add(new KeyValuePair<string, string>(fieldName, value));
        public void AddBinaryData(string fieldName, byte[] contents, string fileName) => m_files.Add((fieldName, contents, fileName));

        internal HttpContent Content()
        {
            if (m_files.Count == 0) return new FormUrlEncodedContent(m_fields);
            var multipart = new MultipartFormDataContent();
            foreach (var f in m_fields) multipart.Add(new StringContent(f.Value), f.Key);
            foreach (var f in m_files) multipart.Add(new ByteArrayContent(f.data), f.field, f.file);
            return multipart;
        }
    }
}
