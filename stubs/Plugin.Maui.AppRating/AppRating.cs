// Stand-in for the Plugin.Maui.AppRating package: not the real library.
// No store here: the call returns as if the user closed the store dialog, and nothing is rated.
namespace Plugin.Maui.AppRating;

public interface IAppRating
{
    Task PerformRatingOnStoreAsync(string packageName = "", string applicationId = "", string productId = "");
}

public class AppRating : IAppRating
{
    public Task PerformRatingOnStoreAsync(string packageName = "", string applicationId = "", string productId = "")
    {
        Console.WriteLine($"[AppRating] store rating for {packageName}");
        return Task.CompletedTask;
    }
}
