// Stand-in for Unity's WWW and WWWForm: a real HTTP POST of the form's fields, url-encoded, that
// completes in the background; the caller polls isDone as Unity scripts do.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> m_fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value) { m_fields.Add(new KeyValuePair<string, string>(fieldName, value ?? string.Empty)); }
        public void AddField(string fieldName, int value) { AddField(fieldName, value.ToString()); }
    }

    public class WWW
    {
        static readonly System.Net.Http.HttpClient s_client = new System.Net.Http.HttpClient();
        static readonly List<Task> s_inFlight = new List<Task>();
        readonly Task<string> m_task;

        public WWW(string url, WWWForm form)
        {
            m_task = Post(url, form ?? new WWWForm());
            lock (s_inFlight) s_inFlight.Add(m_task);
        }

        /// <summary>The network here is the loopback: a frame starts once the requests sent have their answers.</summary>
        internal static void WaitInFlight()
        {
            Task[] tasks;
            lock (s_inFlight) { tasks = s_inFlight.ToArray(); s_inFlight.Clear(); }
            try { Task.WaitAll(tasks, 10000); }
            catch (AggregateException) { }
        }

        async Task<string> Post(string url, WWWForm form)
        {
            using (HttpResponseMessage res = await s_client.PostAsync(url, new FormUrlEncodedContent(form.m_fields)))
            {
                res.EnsureSuccessStatusCode();
                return await res.Content.ReadAsStringAsync();
            }
        }

        public bool isDone { get { return m_task.IsCompleted; } }
        public string text { get { return m_task.IsCompletedSuccessfully ? m_task.Result : string.Empty; } }
        public string error
        {
            get { return !m_task.IsCompleted || m_task.IsCompletedSuccessfully ? null : m_task.Exception.InnerException.Message; }
        }
    }
}
