using System;
using System.Net.Http;
using System.Text;
using System.Threading;
using ddNet.BaseLogic.Messaging;
using ddNet.BaseLogic.Messaging.ddNetMessaging;
using ddNet.BaseLogic.Signals;

namespace ddNet.BaseLogic.Net
{
    /// <summary>
    /// JSON over HTTP to the game server named by the setting GAME_SERVER_URL. Answers are handed to
    /// the SynchronizationContext of the main thread that made the call, so callbacks run there like
    /// everything else.
    /// </summary>
    public static class ServerConnection
    {
        public const string DefaultUrl = "http://127.0.0.1:5057/";

        private static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        private static int pending;

        /// <summary>The session of the signed-in account, sent with every call.</summary>
        public static string Token { get; set; }

        /// <summary>Calls sent whose answer has not reached the engine loop yet.</summary>
        public static int PendingRequests
        {
            get { return Volatile.Read(ref pending); }
        }

        public static string Url
        {
            get
            {
                var url = Environment.GetEnvironmentVariable("GAME_SERVER_URL");
                if (string.IsNullOrEmpty(url)) url = DefaultUrl;
                return url.EndsWith("/") ? url : url + "/";
            }
        }

        /// <summary>Blocks until every answer is posted to the main thread or the time is up; true when none is left.</summary>
        public static bool WaitForPending(int milliseconds)
        {
            var end = DateTime.UtcNow.AddMilliseconds(milliseconds);
            while (PendingRequests > 0 && DateTime.UtcNow < end) Thread.Sleep(1);
            return PendingRequests == 0;
        }

        public static void Call(HubCall call, Action<HubReply> done, Action<string> fail)
        {
            var mainThread = SynchronizationContext.Current;
            Interlocked.Increment(ref pending);
            var request = new HttpRequestMessage(HttpMethod.Post, Url + "hub/" + call.Hub + "/" + call.Method)
            {
                Content = new StringContent(MessageJson.Serialize(call), Encoding.UTF8, "application/json")
            };
            if (Token != null) request.Headers.Add("X-Session", Token);
            client.SendAsync(request).ContinueWith(task =>
            {
                HubReply reply = null;
                string error = null;
                try
                {
                    var response = task.Result;
                    reply = MessageJson.Deserialize<HubReply>(response.Content.ReadAsStringAsync().Result);
                    if (reply == null) error = "Empty answer from server (" + (int)response.StatusCode + ")";
                }
                catch (Exception e)
                {
                    error = "Server not reachable: " + (e.InnerException ?? e).Message;
                }
                mainThread.Post(_ =>
                {
                    if (reply != null) done(reply);
                    else fail(error);
                }, null);
                Interlocked.Decrement(ref pending);
            });
        }
    }
}
