// Stand-in for the Plugin.FirebasePushNotifications package (Android channel request): not the real library.
namespace Plugin.FirebasePushNotifications.Platforms.Channels;

public class NotificationChannelRequest
{
    public string ChannelId { get; init; } = "";
    public string ChannelName { get; init; } = "";
    public string? Description { get; init; }
    public string? Group { get; init; }
}
