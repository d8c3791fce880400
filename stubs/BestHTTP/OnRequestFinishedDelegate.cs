// Stand-in for BestHTTP's request callback; the response is null unless the request reached the server.
namespace BestHTTP
{
    public delegate void OnRequestFinishedDelegate(HTTPRequest originalRequest, HTTPResponse response);
}
