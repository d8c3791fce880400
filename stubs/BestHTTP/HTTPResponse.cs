// Stand-in for BestHTTP's HTTPResponse: the status and body of a finished request.
namespace BestHTTP
{
    public class HTTPResponse
    {
        public HTTPResponse(int statusCode, byte[] data)
        {
            StatusCode = statusCode;
            Data = data;
        }

        public int StatusCode { get; private set; }

        public bool IsSuccess { get { return StatusCode >= 200 && StatusCode < 300; } }

        public byte[] Data { get; private set; }
    }
}
