namespace AuLottery.Maui.Models.PushNotificationModel
{
    /// <summary>
    /// A notification category offered to the user.
    /// </summary>
    public class NotificationCategoryViewModel
    {
    }
}
