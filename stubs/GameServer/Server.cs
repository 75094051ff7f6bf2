// Stand-in for the game's servers (game server, master account service and arcade server), which
// cannot be had: one HttpListener on a loopback address, in-memory state, answers in the envelope
// {"status": 1, "data": {...}}; any other status is a refusal.
using System;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Web;
using LitJson;

namespace GameServer
{
    public class Server : IDisposable
    {
        readonly HttpListener m_listener = new HttpListener();

        public string Prefix { get; private set; }
        public State State { get; private set; } = new State();

        public Server(string prefix)
        {
            Prefix = prefix;
            m_listener.Prefixes.Add(prefix);
            State.Servers.Add(new Uri(prefix).Authority);
        }

        public void Start()
        {
            m_listener.Start();
            new Thread(Listen) { IsBackground = true }.Start();
        }

        /// <summary>Empties the state: no users, accounts or rounds, the rules' defaults.</summary>
        public void Reset()
        {
            lock (this) State = new State { Now = State.Now, Servers = { new Uri(Prefix).Authority } };
        }

        void Listen()
        {
            while (m_listener.IsListening)
            {
                HttpListenerContext context;
                try { context = m_listener.GetContext(); }
                catch (HttpListenerException) { return; }
                catch (ObjectDisposedException) { return; }
                ThreadPool.QueueUserWorkItem(_ => Serve(context));
            }
        }

        void Serve(HttpListenerContext context)
        {
            string body;
            using (StreamReader reader = new StreamReader(context.Request.InputStream, Encoding.UTF8)) body = reader.ReadToEnd();
            NameValueCollection form = HttpUtility.ParseQueryString(body);
            string file = Path.GetFileName(context.Request.Url.AbsolutePath);
            string action = context.Request.QueryString["do"] ?? string.Empty;
            string answer;
            lock (this)
            {
                try { answer = State.Handle(file, action, form); }
                catch (Exception e) { answer = State.Refuse(e.Message); }
            }
            byte[] bytes = Encoding.UTF8.GetBytes(answer);
            context.Response.ContentType = "application/json";
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        public void Dispose()
        {
            m_listener.Close();
        }
    }
}
