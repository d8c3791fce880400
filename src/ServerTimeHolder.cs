using System;

/// <summary>
/// The server's clock (UTC): set from the server's answers, it runs on with the local clock.
/// </summary>
public class ServerTimeHolder : zfMonoBehaviourSingleton<ServerTimeHolder>
{
    private TimeSpan offset;

    public DateTime Time
    {
        get { return DateTime.UtcNow + offset; }
        set { offset = value.ToUniversalTime() - DateTime.UtcNow; }
    }
}
