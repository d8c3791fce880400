// Stand-in for the OneSignal push SDK: no push service; a test or the start raises a "notification opened" through OpenNotification, which calls the registered handler.
using System.Collections.Generic;

public class OneSignal
{
    public delegate void NotificationOpened(OSNotificationOpenedResult result);

    public enum OSInFocusDisplayOption
    {
        None,
        InAppAlert,
        Notification
    }

    static NotificationOpened notificationOpenedHandler;
    static readonly List<OSNotificationOpenedResult> pending = new List<OSNotificationOpenedResult>();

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
        if (notificationOpenedHandler == null) return;
        var opened = pending.ToArray();
        pending.Clear();
        foreach (var result in opened) notificationOpenedHandler(result);
    }

    /// <summary>
    /// Test and start hook: the player opened a notification carrying this data. Before EndInit it
    /// is kept and handed to the handler when the app registers one, as when the app is launched
    /// from a notification.
    /// </summary>
    public static void OpenNotification(Dictionary<string, object> additionalData)
    {
        var result = new OSNotificationOpenedResult
        {
            notification = new OSNotification { payload = new OSNotificationPayload { additionalData = additionalData } }
        };
        if (notificationOpenedHandler != null) notificationOpenedHandler(result);
        else pending.Add(result);
    }
}
