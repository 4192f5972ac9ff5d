// Stand-in for the Plugin.FirebasePushNotifications package (event arguments): not the real library.
namespace Plugin.FirebasePushNotifications;

public class FirebasePushNotificationTokenEventArgs : EventArgs
{
    public FirebasePushNotificationTokenEventArgs(string token) => Token = token;

    public string Token { get; }
}

public class FirebasePushNotificationDataEventArgs : EventArgs
{
    public FirebasePushNotificationDataEventArgs(IDictionary<string, object> data) => Data = data;

    public IDictionary<string, object> Data { get; }
}

public class FirebasePushNotificationResponseEventArgs : FirebasePushNotificationDataEventArgs
{
    public FirebasePushNotificationResponseEventArgs(IDictionary<string, object> data) : base(data)
    {
    }
}

public class FirebasePushNotificationActionEventArgs : EventArgs
{
}
