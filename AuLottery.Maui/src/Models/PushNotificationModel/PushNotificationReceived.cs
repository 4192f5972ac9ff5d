using CommunityToolkit.Mvvm.Messaging.Messages;

namespace AuLottery.Maui.Models.PushNotificationModel
{
    /// <summary>
    /// Sent when a notification asks to show a game; Value is the game name, e.g. "ozlotto".
    /// </summary>
    public class PushNotificationReceived : ValueChangedMessage<string>
    {
        public PushNotificationReceived(string lottery) : base(lottery)
        {
        }
    }
}
