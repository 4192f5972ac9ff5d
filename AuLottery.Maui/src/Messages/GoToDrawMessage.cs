using CommunityToolkit.Mvvm.Messaging.Messages;

namespace AuLottery.Maui.Messages
{
    /// <summary>
    /// Sent when the user picks a draw date in the draw-date selection popup.
    /// </summary>
    public class GoToDrawMessage : ValueChangedMessage<DateOnly>
    {
        public GoToDrawMessage(DateOnly drawDate) : base(drawDate)
        {
        }
    }
}
