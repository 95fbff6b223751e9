// Stand-in for the Unity engine's WWW and WWWForm: a real HTTP POST of the form's fields with .NET's
// HttpClient, sent through the proxy that the http_proxy setting names (the level server stand-in).
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }
        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
    }

    public class WWW
    {
        readonly Task task;
        string m_Text = "", m_Error;

        public WWW(string url, WWWForm form)
        {
            task = Send(url, form);
        }

        async Task Send(string url, WWWForm form)
        {
            string proxy = Environment.GetEnvironmentVariable("http_proxy");
            var handler = new HttpClientHandler { UseProxy = !string.IsNullOrEmpty(proxy) };
            if (handler.UseProxy) handler.Proxy = new WebProxy(proxy);
            try
            {
                using (var client = new HttpClient(handler) { Timeout = TimeSpan.FromSeconds(10) })
                using (HttpResponseMessage response = await client.PostAsync(url, new FormUrlEncodedContent(form.fields)))
                {
                    m_Text = await response.Content.ReadAsStringAsync();
                    if (!response.IsSuccessStatusCode) m_Error = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e) { m_Error = e.InnerException != null ? e.InnerException.Message : e.Message; }
        }

        /// <summary>Blocks until the answer is in, so that it arrives within one frame.</summary>
        internal void Wait()
        {
            if (!task.Wait(TimeSpan.FromSeconds(15)) && m_Error == null) m_Error = "Request timed out";
        }

        public bool isDone { get { return task.IsCompleted; } }
        public string text { get { return m_Text; } }
        /// <summary>Null on success.</summary>
        public string error { get { return m_Error; } }
    }
}
