// Stand-in for OneSignal's OSNotificationOpenedResult: the notification the player opened.
public class OSNotificationOpenedResult
{
    public OSNotification notification;
}
