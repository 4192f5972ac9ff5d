// Stand-in for the Plugin.FirebasePushNotifications package (service interfaces): not the real library.
using Plugin.FirebasePushNotifications.Platforms.Channels;

namespace Plugin.FirebasePushNotifications;

public interface IFirebasePushNotification
{
    /// <summary>The device token; null until RegisterForPushNotificationsAsync has run.</summary>
    string? Token { get; }

    string[] SubscribedTopics { get; }

    void SubscribeTopic(string topic);
    void UnsubscribeTopic(string topic);
    void UnsubscribeAllTopics();

    Task RegisterForPushNotificationsAsync();
    Task UnregisterForPushNotificationsAsync();

    event EventHandler<FirebasePushNotificationTokenEventArgs> TokenRefreshed;
    event EventHandler<FirebasePushNotificationDataEventArgs> NotificationReceived;
    event EventHandler<FirebasePushNotificationResponseEventArgs> NotificationOpened;
    event EventHandler<FirebasePushNotificationActionEventArgs> NotificationAction;
    event EventHandler<FirebasePushNotificationDataEventArgs> NotificationDeleted;
}

public interface INotificationChannels
{
    IEnumerable<NotificationChannelRequest> Channels { get; }
    void CreateChannels(NotificationChannelRequest[] notificationChannelRequests);
}

public interface INotificationPermissions
{
    Task<bool> RequestPermissionAsync();
}
