// Stand-in for the game's server: an HttpListener on 127.0.0.1 answering the client's hub calls from in-memory state.
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using ddNet.BaseLogic.Messaging;
using ddNet.BaseLogic.Messaging.ddNetMessaging;
using ddNet.BaseLogic.Signals;

namespace GameServer
{
    /// <summary>
    /// Each POST /hub/{hub}/{method} carries a HubCall and is answered with a HubReply. Calls are
    /// handled one at a time, so the state needs no further locking.
    /// </summary>
    public static class Server
    {
        public static ServerState State { get; private set; }

        public static void Start(int port)
        {
            State = new ServerState();
            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            new Thread(() => Serve(listener)) { IsBackground = true, Name = "GameServer" }.Start();
            Log("listening on http://127.0.0.1:" + port + "/");
        }

        internal static void Log(string text)
        {
            Console.WriteLine("[Server] " + text);
        }

        private static void Serve(HttpListener listener)
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try { context = listener.GetContext(); }
                catch (Exception) { return; }
                try { Answer(context); }
                catch (Exception e) { Log("request failed: " + e.Message); }
            }
        }

        private static void Answer(HttpListenerContext context)
        {
            var path = context.Request.Url.AbsolutePath.Trim('/').Split('/');
            if (context.Request.HttpMethod == "GET" && path[0] == "content")
            {
                ServerContent.Answer(context, path);
                return;
            }
            if (context.Request.HttpMethod != "POST" || path.Length != 3 || path[0] != "hub")
            {
                context.Response.StatusCode = 404;
                context.Response.Close();
                return;
            }
            string body;
            using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8)) body = reader.ReadToEnd();
            var reply = new HubReply();
            try
            {
                var call = MessageJson.Deserialize<HubCall>(body);
                lock (State)
                {
                    reply.Reply = State.Handle(path[1], path[2], call, context.Request.Headers["X-Session"]);
                }
                reply.Success = true;
            }
            catch (ServerException e)
            {
                reply.Error = e.Message;
            }
            catch (Exception e)
            {
                Log(path[1] + "." + path[2] + " failed: " + e);
                reply.Error = "Server error: " + e.Message;
            }
            var bytes = Encoding.UTF8.GetBytes(MessageJson.Serialize(reply));
            context.Response.ContentType = "application/json";
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }
    }
}
