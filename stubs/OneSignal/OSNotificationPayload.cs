// Stand-in for OneSignal's OSNotificationPayload: the data sent with the notification.
using System.Collections.Generic;

public class OSNotificationPayload
{
    public Dictionary<string, object> additionalData;
}
