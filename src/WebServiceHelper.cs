using System;
using ddNet.BaseLogic.ddNetMessaging.Rest;
using ddNet.BaseLogic.Net;
using Assets._DDNetLibs.Net.SignalRHubs;
using Promises;

/// <summary>
/// REST api commands of the web service (server hub "api", one method per command type) and the
/// address downloadable content is served from. The answer takes away the block that its caller
/// showed while it waited; a caller that has more to say shows its own.
/// </summary>
public class WebServiceHelper : zfMonoBehaviourSingleton<WebServiceHelper>
{
    public string BaseUrlContent
    {
        get { return ServerConnection.Url + "content/"; }
    }

    public Promise<ApiCallResult<TReply>> ApiCall<TReply, TCommand>(TCommand command)
    {
        var def = new Deferred<ApiCallResult<TReply>>();
        ddNetSignalRHubRunner.Execute<TReply, TCommand>("api", typeof(TCommand).Name, command, Guid.NewGuid())
            .Always(() => zfMonoBehaviourSingleton<LoadingBlockerManager>.Instance.HideBlock())
            .Done((TReply reply) => def.Resolve(new ApiCallResult<TReply> { Reply = reply }))
            .Fail(() => def.Reject(new ApiCallResult<TReply> { ClientError = "The request could not be completed." }));
        return def.Promise();
    }
}
