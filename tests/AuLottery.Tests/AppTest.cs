using LotteryApi;
using PhoneHost;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace AuLottery.Tests;

/// <summary>
/// The server stand-in on the app's default address (http://127.0.0.1, port 80), shared by
/// every test; each test starts from its data file.
/// </summary>
public sealed class ServerFixture : IAsyncLifetime
{
    public LotteryApiHost Host { get; private set; }

    public LotteryStore Store => Host.Store;

    public async Task InitializeAsync() => Host = await LotteryApiServer.StartAsync("http://127.0.0.1:80", requestLog: TextWriter.Null);

    public async Task DisposeAsync() => await Host.DisposeAsync();
}

[CollectionDefinition("app")]
public class AppCollection : ICollectionFixture<ServerFixture>
{
}

/// <summary>
/// A test that starts the app on the phone stand-in, as the README's start does.
/// </summary>
[Collection("app")]
public abstract class AppTest : IAsyncLifetime
{
    private readonly string folder = Directory.CreateTempSubdirectory("aulottery-test").FullName;

    protected AppTest(ServerFixture server)
    {
        Server = server;
    }

    protected ServerFixture Server { get; }

    protected LotteryStore Store => Server.Store;

    protected Phone Phone { get; private set; }

    protected string PrefsFile => Path.Combine(folder, "preferences.json");

    /// <summary>
    /// The stored preferences of a phone whose first-launch setup is done.
    /// </summary>
    protected static Dictionary<string, object> SetupCompleted(string region = "New South Wales & ACT") => new()
    {
        ["FirstLaunchSetupCompleted"] = true,
        ["SelectedRegion"] = region,
    };

    /// <summary>
    /// Starts the app; with preferences, as a later launch that finds them stored.
    /// </summary>
    protected async Task<Phone> StartAsync(Dictionary<string, object> preferences = null, bool online = true, params string[] answers)
    {
        if (preferences != null)
            PreferencesStore.WriteFile(PrefsFile, preferences.ToDictionary(p => p.Key, p => (object)p.Value));
        Phone = await Phone.StartAsync(new PhoneOptions { PreferencesFile = PrefsFile, DataDirectory = folder, Online = online, Answers = answers, Echo = false });
        return Phone;
    }

    protected Task<bool> Until(Func<bool> condition, int seconds = 20) => Phone.WaitUntilAsync(condition, TimeSpan.FromSeconds(seconds));

    protected Task<T> OnMain<T>(Func<T> function) => Phone.InvokeAsync(function);

    public Task InitializeAsync()
    {
        Store.Load(null);
        Store.UserActivities.Clear();
        Store.AccessInfos.Clear();
        return Task.CompletedTask;
    }

    public async Task DisposeAsync()
    {
        if (Phone != null)
            await Phone.DisposeAsync();
        Directory.Delete(folder, true);
    }
}
