// Stand-in for the Plugin.FirebasePushNotifications package (the push manager): not the real library.
// Everything is kept in memory with no network, but the token, which stays on the device (the
// phone's preferences) as a registration does, so a later start of the app still has it. One
// instance serves all three interfaces.
// Deliver*/RefreshToken are the host's and tests' way to play the push service.
using System.Security.Cryptography;
using Microsoft.Maui.Storage;
using Plugin.FirebasePushNotifications.Platforms.Channels;

namespace Plugin.FirebasePushNotifications;

public class FirebasePushNotificationManager : IFirebasePushNotification, INotificationChannels, INotificationPermissions
{
    private readonly object gate = new();
    private readonly HashSet<string> topics = new(StringComparer.Ordinal);
    private readonly List<NotificationChannelRequest> channels = new();
    private const string TokenKey = "Plugin.FirebasePushNotifications.Token";

    public event EventHandler<FirebasePushNotificationTokenEventArgs>? TokenRefreshed;
    public event EventHandler<FirebasePushNotificationDataEventArgs>? NotificationReceived;
    public event EventHandler<FirebasePushNotificationResponseEventArgs>? NotificationOpened;
#pragma warning disable CS0067 // notification action buttons do not exist here: never raised
    public event EventHandler<FirebasePushNotificationActionEventArgs>? NotificationAction;
#pragma warning restore CS0067
    public event EventHandler<FirebasePushNotificationDataEventArgs>? NotificationDeleted;

    /// <summary>What RequestPermissionAsync answers (the user's choice in the permission dialog).</summary>
    public bool PermissionGranted { get; set; } = true;

    public string? Token => Preferences.Default.Get<string?>(TokenKey, null);

    public string[] SubscribedTopics
    {
        get { lock (gate) return topics.OrderBy(t => t, StringComparer.Ordinal).ToArray(); }
    }

    public IEnumerable<NotificationChannelRequest> Channels
    {
        get { lock (gate) return channels.ToArray(); }
    }

    public void SubscribeTopic(string topic)
    {
        ArgumentException.ThrowIfNullOrEmpty(topic);
        lock (gate) topics.Add(topic);
    }

    public void UnsubscribeTopic(string topic)
    {
        ArgumentException.ThrowIfNullOrEmpty(topic);
        lock (gate) topics.Remove(topic);
    }

    public void UnsubscribeAllTopics()
    {
        lock (gate) topics.Clear();
    }

    /// <summary>Gives a new random token and raises TokenRefreshed.</summary>
    public Task RegisterForPushNotificationsAsync()
    {
        RefreshToken();
        return Task.CompletedTask;
    }

    /// <summary>Clears the token (no event).</summary>
    public Task UnregisterForPushNotificationsAsync()
    {
        Preferences.Default.Remove(TokenKey);
        return Task.CompletedTask;
    }

    /// <summary>Adds the channels; a channel with an id already present replaces the old one.</summary>
    public void CreateChannels(NotificationChannelRequest[] notificationChannelRequests)
    {
        ArgumentNullException.ThrowIfNull(notificationChannelRequests);
        lock (gate)
        {
            foreach (var request in notificationChannelRequests)
            {
                channels.RemoveAll(c => c.ChannelId == request.ChannelId);
                channels.Add(request);
            }
        }
    }

    public Task<bool> RequestPermissionAsync() => Task.FromResult(PermissionGranted);

    // ---- host/test entry points: play the push service ----

    /// <summary>Host/test: a notification arrives; raises NotificationReceived with the data.</summary>
    public void DeliverNotification(IDictionary<string, object> data)
    {
        ArgumentNullException.ThrowIfNull(data);
        NotificationReceived?.Invoke(this, new FirebasePushNotificationDataEventArgs(data));
    }

    /// <summary>Host/test: the user taps a notification; raises NotificationOpened with the data.</summary>
    public void OpenNotification(IDictionary<string, object> data)
    {
        ArgumentNullException.ThrowIfNull(data);
        NotificationOpened?.Invoke(this, new FirebasePushNotificationResponseEventArgs(data));
    }

    /// <summary>Host/test: the user dismisses a notification; raises NotificationDeleted with the data.</summary>
    public void DeleteNotification(IDictionary<string, object> data)
    {
        ArgumentNullException.ThrowIfNull(data);
        NotificationDeleted?.Invoke(this, new FirebasePushNotificationDataEventArgs(data));
    }

    /// <summary>Host/test: the service issues a new random token; raises TokenRefreshed and returns the token.</summary>
    public string RefreshToken()
    {
        var newToken = Convert.ToHexString(RandomNumberGenerator.GetBytes(32)).ToLowerInvariant();
        Preferences.Default.Set(TokenKey, newToken);
        TokenRefreshed?.Invoke(this, new FirebasePushNotificationTokenEventArgs(newToken));
        return newToken;
    }
}
