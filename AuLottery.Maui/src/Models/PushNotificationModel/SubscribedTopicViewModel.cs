namespace AuLottery.Maui.Models.PushNotificationModel
{
    /// <summary>
    /// A push topic the device is subscribed to, with the command that drops it.
    /// </summary>
    public class SubscribedTopicViewModel
    {
        public SubscribedTopicViewModel(string topic, Func<string, Task> unsubscribe)
        {
            Topic = topic;
            UnsubscribeCommand = new AsyncRelayCommand(() => unsubscribe(topic));
        }

        public string Topic { get; }

        public IAsyncRelayCommand UnsubscribeCommand { get; }
    }
}
