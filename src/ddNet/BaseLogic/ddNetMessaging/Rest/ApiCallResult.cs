namespace ddNet.BaseLogic.ddNetMessaging.Rest
{
    /// <summary>
    /// Outcome of a REST api command: the reply, or the error to show.
    /// </summary>
    public class ApiCallResult<T>
    {
        public T Reply { get; set; }
        public string ClientError { get; set; }
    }
}
