using System;
using ddNet.BaseLogic.ddNetMessaging.Signals;
using ddNet.BaseLogic.Net;
using ddNet.BaseLogic.Signals;
using Promises;

namespace Assets._DDNetLibs.Net.SignalRHubs
{
    /// <summary>
    /// Runs one hub method on the server. The promise resolves with the reply; when the call fails it
    /// is rejected with a reply that carries the error (or the default when the reply type has none).
    /// </summary>
    public static class ddNetSignalRHubRunner
    {
        /// <summary>
        /// A game hub call opens the device's connection first when it is not open (a start from a
        /// tapped notification calls the hub before any screen signed in): the device's account signs
        /// in and the message feed starts.
        /// </summary>
        public static Promise<TReply> Execute<TReply, TSignal>(IGameHubBase hub, string method, TSignal signal, Guid requestId)
        {
            var feed = zfMonoBehaviourSingleton<LPManager>.Instance;
            if (ServerConnection.Token != null || feed == null)
                return Execute<TReply, TSignal>(hub.HubName, method, signal, requestId);
            var def = new Deferred<TReply>();
            feed.Login()
                .Done((string session) => Execute<TReply, TSignal>(hub.HubName, method, signal, requestId).Done(def.Resolve).Fail(def.Reject))
                .Fail((string error) => def.Reject(Failed<TReply>(error)));
            return def.Promise();
        }

        public static Promise<TReply> Execute<TReply, TSignal>(string hubName, string method, TSignal signal, Guid requestId)
        {
            var def = new Deferred<TReply>();
            var call = new HubCall
            {
                Hub = hubName,
                Method = method,
                RequestId = requestId,
                GamePrefix = SRManager.GamePrefix,
                Signal = signal
            };
            ServerConnection.Call(call, reply =>
            {
                SRManager.Online = true;
                if (reply.Success && (reply.Reply == null || reply.Reply is TReply))
                    def.Resolve((TReply)reply.Reply);
                else
                    def.Reject(Failed<TReply>(reply.Error ?? "Unexpected answer to " + method));
            }, error =>
            {
                SRManager.Online = false;
                global::_DDNetLibs.Db.LogWarning(hubName + "." + method + ": " + error);
                def.Reject(Failed<TReply>(error));
            });
            return def.Promise();
        }

        /// <summary>A reply that only tells the error, for promises of reply signals.</summary>
        private static T Failed<T>(string error)
        {
            if (!typeof(ReplySignal).IsAssignableFrom(typeof(T)))
                return default(T);
            var reply = (T)Activator.CreateInstance(typeof(T));
            ((ReplySignal)(object)reply).Error = error;
            return reply;
        }
    }
}
