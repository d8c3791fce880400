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
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(60) };

        static int pending;

        readonly Uri uri;
        readonly OnRequestFinishedDelegate callback;

        public HTTPRequest(Uri uri, OnRequestFinishedDelegate callback)
        {
            this.uri = uri;
            this.callback = callback;
        }

        public HTTPRequestStates State { get; private set; }

        /// <summary>Not BestHTTP's: lets the start's loop-time waits block until every answer is posted to the loop or the time is up.</summary>
        public static bool WaitForPending(int milliseconds)
        {
            var end = DateTime.UtcNow.AddMilliseconds(milliseconds);
            while (Volatile.Read(ref pending) > 0 && DateTime.UtcNow < end) Thread.Sleep(1);
            return Volatile.Read(ref pending) == 0;
        }

        /// <summary>
        /// This stub always sends a GET of the constructor's uri with no headers or body, while
        /// BestHTTP's request also allows other methods and form data.
        /// </summary>
        public HTTPRequest Send()
        {
            Interlocked.Increment(ref pending);
            Task.Run(() => Run());
            return this;
        }

        async Task Run()
        {
            HTTPResponse response = null;
            HTTPRequestStates state;
            string error = null;
            try
            {
                using (var message = await client.GetAsync(uri))
                {
                    response = new HTTPResponse((int)message.StatusCode, await message.Content.ReadAsByteArrayAsync());
                    state = HTTPRequestStates.Finished;
                }
            }
            catch (TaskCanceledException)
            {
                state = HTTPRequestStates.TimedOut;
            }
            catch (Exception e)
            {
                error = e.Message;
                state = HTTPRequestStates.Error;
            }
            EngineLoop.Post(() =>
            {
                State = state;
                if (error != null) Debug.Log("HTTPRequest " + uri + " failed: " + error);
                if (callback != null) callback(this, response);
            });
            Interlocked.Decrement(ref pending);
        }
    }
}
