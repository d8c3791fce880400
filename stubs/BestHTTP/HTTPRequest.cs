// Stand-in for BestHTTP's HTTPRequest: a GET handed on to System.Net.Http; the callback comes back on the engine loop through EngineLoop.Post.
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

namespace BestHTTP
{
    public class HTTPRequest
    {
        static readonly HttpClient client = new HttpClient { Timeout = Timeout.InfiniteTimeSpan };

        static readonly TimeSpan ConnectTimeout = TimeSpan.FromSeconds(20);
        static readonly TimeSpan RequestTimeout = TimeSpan.FromSeconds(60);

        static int pending;

        readonly Uri uri;
        readonly OnRequestFinishedDelegate callback;

        public HTTPRequest(Uri uri, OnRequestFinishedDelegate callback)
        {
            this.uri = uri;
            this.callback = callback;
            State = HTTPRequestStates.Initial;
        }

        public HTTPRequestStates State { get; private set; }

        /// <summary>Not BestHTTP's: lets the start's loop-time waits block until every answer is posted to the loop or the time is up.</summary>
        public static bool WaitForPending(int milliseconds)
        {
            var end = DateTime.UtcNow.AddMilliseconds(milliseconds);
            while (Volatile.Read(ref pending) > 0 && DateTime.UtcNow < end) Thread.Sleep(1);
            return Volatile.Read(ref pending) == 0;
        }

        public HTTPRequest Send()
        {
            State = HTTPRequestStates.Processing;
            Interlocked.Increment(ref pending);
            Task.Run(() => Run());
            return this;
        }

        async Task Run()
        {
            HTTPResponse response = null;
            HTTPRequestStates state;
            bool connected = false;
            string error = null;
            using (var cancel = new CancellationTokenSource(RequestTimeout))
            {
                try
                {
                    var send = client.GetAsync(uri, HttpCompletionOption.ResponseHeadersRead, cancel.Token);
                    if (await Task.WhenAny(send, Task.Delay(ConnectTimeout)) != send) cancel.Cancel();
                    using (var message = await send)
                    {
                        connected = true;
                        var data = await message.Content.ReadAsByteArrayAsync(cancel.Token);
                        response = new HTTPResponse((int)message.StatusCode, data);
                        state = HTTPRequestStates.Finished;
                    }
                }
                catch (OperationCanceledException)
                {
                    state = connected ? HTTPRequestStates.TimedOut : HTTPRequestStates.ConnectionTimedOut;
                }
                catch (Exception e)
                {
                    error = e.Message;
                    state = HTTPRequestStates.Error;
                }
            }
            EngineLoop.Post(() =>
            {
                Interlocked.Decrement(ref pending);
                State = state;
                if (error != null) Debug.Log("HTTPRequest " + uri + " failed: " + error);
                if (callback != null) callback(this, response);
            });
        }
    }
}
