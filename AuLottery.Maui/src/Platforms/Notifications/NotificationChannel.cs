using Plugin.FirebasePushNotifications.Platforms.Channels;

namespace AuLottery.Maui.Platforms.Notifications
{
    /// <summary>
    /// The notification channels the app creates: one for results and one for general news.
    /// </summary>
    public static class NotificationChannel
    {
        public static IEnumerable<NotificationChannelRequest> GetAll()
        {
            yield return new NotificationChannelRequest { ChannelId = "results", ChannelName = "Lottery results", Description = "New draw results of the games you follow" };
            yield return new NotificationChannelRequest { ChannelId = "general", ChannelName = "General", Description = "News about the app" };
        }
    }
}
