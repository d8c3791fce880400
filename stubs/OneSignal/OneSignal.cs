// Stand-in for the OneSignal push SDK: no push service; a test or the start raises a "notification opened" through OpenNotification, which calls the registered handler.
using System.Collections.Generic;

public class OneSignal
{
    public delegate void NotificationOpened(OSNotificationOpenedResult result);

    public enum OSInFocusDisplayOption
    {
        None
    }

    static NotificationOpened notificationOpenedHandler;

    NotificationOpened openedHandler;

    public static OneSignal StartInit(string appId)
    {
        return new OneSignal();
    }

    public OneSignal InFocusDisplaying(OSInFocusDisplayOption display)
    {
        return this;
    }

    public OneSignal HandleNotificationOpened(NotificationOpened handler)
    {
        openedHandler = handler;
        return this;
    }

    public void EndInit()
    {
        notificationOpenedHandler = openedHandler;
    }

    /// <summary>
    /// Start hook: the player opened a notification carrying this data.
    /// </summary>
    public static void OpenNotification(Dictionary<string, object> additionalData)
    {
        var result = new OSNotificationOpenedResult
        {
            notification = new OSNotification { payload = new OSNotificationPayload { additionalData = additionalData } }
        };
        notificationOpenedHandler(result);
    }
}
