using System;

/// <summary>
/// A message pushed by the server, handed to the listeners of its type. Priority messages join the
/// display queue instead of waiting for the current interaction.
/// </summary>
public class LPMessageEventArgs : EventArgs
{
    public object Message { get; private set; }
    public bool Priority { get; private set; }

    public LPMessageEventArgs(object message, bool priority)
    {
        Message = message;
        Priority = priority;
    }
}
