// Stand-in for the Plugin.StoreReview package: not the real library.
// No store here: the call returns as if the user closed the review dialog, and nothing is reviewed.
namespace Plugin.StoreReview;

public interface IStoreReview
{
    Task RequestReview(bool testMode);
}

public static class CrossStoreReview
{
    public static IStoreReview Current { get; } = new StoreReviewImplementation();
}

public class StoreReviewImplementation : IStoreReview
{
    public Task RequestReview(bool testMode)
    {
        Console.WriteLine("[StoreReview] review requested");
        return Task.CompletedTask;
    }
}
