/*
 * Drives a simulated phone through app start-up against the server fixture's store and checks
 * where each path lands. The paths covered are the first-launch region and notification setup, an
 * already completed setup, active maintenance and a failed start. Each test starts the phone
 * through the inherited StartAsync, optionally with SetupCompleted() and an online flag. It then
 * acts through taps or InvokeAsync and polls with Until before asserting on the window's page,
 * stored preferences, push subscriptions, console output and store records.
 */
using Xunit;
using AuLottery.Maui;
using AuLottery.Maui.Services;
using AuLottery.Maui.Views;
using AuLottery.Maui.Views.FirstLaunch;

namespace AuLottery.Tests;

/// <summary>
/// Start-up routing, the first-launch setup and the maintenance page.
/// </summary>
public class StartupTests : AppTest
{
    /// <summary>
    /// The fixture goes to the base class, which supplies Store, StartAsync, SetupCompleted and
    /// Until to every test here.
    /// </summary>
    public StartupTests(ServerFixture server) : base(server)
    {
    }

    /// <summary>
    /// Picks the region on the first-launch page and goes on to the notifications page.
    /// </summary>
    private async Task ChooseRegionAsync(PhoneHost.Phone phone, string region)
    {
        // The picker's selection is changed inside InvokeAsync rather than set directly from the
        // test thread.
        await phone.InvokeAsync(() => phone.Find<Picker>().SelectedItem = region);
        await phone.TapAsync("Next");
        // The helper asserts the arrival, so callers continue from the notifications page.
        Assert.True(await Until(() => phone.CurrentPage is FirstLaunchEnableNotificationPage));
    }

    [Fact]
    public async Task FirstLaunchShowsTheRegionPage()
    {
        var phone = await StartAsync();

        // Without SetupCompleted() the app starts in first-launch mode, which wraps the region
        // page in a NavigationPage instead of the shell.
        Assert.IsType<NavigationPage>(phone.Window.Page);
        Assert.IsType<FirstLaunchMainPage>(phone.CurrentPage);
    }

    [Fact]
    public async Task CompletedSetupShowsTheMainPageAndLogsOpenAndSleep()
    {
        var phone = await StartAsync(SetupCompleted());

        Assert.IsType<AppShell>(phone.Window.Page);
        Assert.True(await Until(() => phone.CurrentPage is MainPage));
        // Stopping the phone comes before reading the store, since APP_SLEEP is only expected once
        // the app has gone to sleep.
        await phone.StopAsync();

        var activities = Store.UserActivities.Select(a => a.ActivityType).ToList();
        Assert.Contains("APP_OPEN", activities);
        Assert.Contains("APP_SLEEP", activities);
        // One start yields exactly one access record, alongside the open and sleep activities.
        Assert.Single(Store.AccessInfos);
    }

    [Fact]
    public async Task ActiveMaintenanceShowsItsMessageAndStoresItsWindow()
    {
        // The maintenance data is loaded before start-up so the very first check already sees it.
        Store.Load("maintenance.json");

        var phone = await StartAsync(SetupCompleted());

        Assert.IsType<NotificationPage>(phone.Window.Page);
        Assert.NotNull(phone.Find<Label>(Store.Maintenance.First(m => m.AppName == "aulottery").Message));
        // A missing preference falls back to DateTime.MinValue, which would fail the comparison,
        // so the window's end must have been stored and lie in the future.
        Assert.True(phone.Preferences.Get(PreferencesConstants.MaintenanceEnd.ToString(), DateTime.MinValue) > DateTime.Now);
    }

    [Fact]
    public async Task AnErrorOnTheWayShowsTryLater()
    {
        // Starting offline makes start-up fail; the app shows the localized try-later text rather
        // than the shell.
        var phone = await StartAsync(SetupCompleted(), online: false);

        Assert.IsType<NotificationPage>(phone.Window.Page);
        Assert.NotNull(phone.Find<Label>(LocalizationResourceManager.Instance["AppErrorTryLater"]));
    }

    [Fact]
    public async Task ChoosingARegionStoresItAndGoesOnToNotifications()
    {
        var phone = await StartAsync();

        await phone.InvokeAsync(() => phone.Find<Picker>().SelectedItem = "Queensland");
        await phone.TapAsync("Next");

        Assert.True(await Until(() => phone.CurrentPage is FirstLaunchEnableNotificationPage));
        Assert.Equal("Queensland", phone.Preferences.Get<string>(PreferencesConstants.SelectedRegion.ToString(), null));
    }

    [Fact]
    public async Task NextWithoutARegionStoresNothingAndStays()
    {
        var phone = await StartAsync();

        await phone.TapAsync("Next");

        // The vibration line is the sign that the tap was handled and rejected; only after it are
        // the page and preference checks meaningful.
        Assert.True(await Until(() => phone.Output.Any(line => line.StartsWith("[Vibration]"))));
        Assert.IsType<FirstLaunchMainPage>(phone.CurrentPage);
        Assert.False(phone.Preferences.ContainsKey(PreferencesConstants.SelectedRegion.ToString()));
    }

    [Fact]
    public async Task EnablingNotificationsSubscribesTheRegionsGamesAndCompletesSetup()
    {
        var phone = await StartAsync();
        await ChooseRegionAsync(phone, "South Australia");

        await phone.TapAsync("Enable");

        Assert.True(await Until(() => phone.Window.Page is AppShell));
        // For South Australia the subscriptions are the general topic plus that region's games,
        // compared in this exact order.
        Assert.Equal(new[] { "general", "ozlotto", "powerball", "saturdayxlotto", "setforlife", "super66", "weekdaywindfall" }, phone.Push.SubscribedTopics);
        Assert.Equal(phone.Push.Token, phone.Preferences.Get<string>(PreferencesConstants.DeviceToken.ToString(), null));
        Assert.True(phone.Preferences.Get(PreferencesConstants.SATURDAYXLOTTO.ToString(), false));
        // The default of true here means the assertion fails unless TATTSLOTTO was explicitly
        // stored as off.
        Assert.False(phone.Preferences.Get(PreferencesConstants.TATTSLOTTO.ToString(), true));
        Assert.True(phone.Preferences.Get(PreferencesConstants.PushNotification.ToString(), false));
        Assert.True(phone.Preferences.Get(PreferencesConstants.FirstLaunchSetupCompleted.ToString(), false));

        // The setup's own notification handler reports data that is not text instead of crashing.
        await phone.DeliverNotificationAsync(new Dictionary<string, object> { ["title"] = "Results", ["body"] = "Out", ["aps"] = new[] { 1 } });
        // The wait gives the handler time to run before the crash list is checked.
        await phone.SettleAsync(TimeSpan.FromSeconds(2));
        Assert.Empty(phone.Crashes);
    }

    [Fact]
    public async Task DeniedPermissionSaysSoAndLeavesSetupIncomplete()
    {
        var phone = await StartAsync();
        // Permission is refused before Enable is tapped, so the request made during Enable is
        // denied.
        phone.Push.PermissionGranted = false;
        await ChooseRegionAsync(phone, "Victoria");

        await phone.TapAsync("Enable");

        Assert.True(await Until(() => phone.Output.Contains("[Snackbar] We will not be able to send any notification to you")));
        Assert.IsType<FirstLaunchEnableNotificationPage>(phone.CurrentPage);
        Assert.False(phone.Preferences.Get(PreferencesConstants.FirstLaunchSetupCompleted.ToString(), false));

        // Enable switched every game off before asking; skipping now still shows the games of every region.
        await phone.TapAsync("Skip");
        Assert.True(await Until(() => phone.FindAll<ImageButton>().Any(b => b.Source.ToString() == "File: setforlifebutton")));
        // The menu grid holds three children once the game buttons are in place.
        Assert.Equal(3, phone.Find<Grid>("gridMenuIcon").Children.Count);
    }

    [Fact]
    public async Task SkipCompletesSetupWithoutNotificationsAndBackReturns()
    {
        var phone = await StartAsync();
        await ChooseRegionAsync(phone, "Victoria");

        await phone.TapAsync("back");
        Assert.True(await Until(() => phone.CurrentPage is FirstLaunchMainPage));
        // Next is tapped without picking again, so the earlier choice of Victoria is still in
        // effect after going back.
        await phone.TapAsync("Next");
        Assert.True(await Until(() => phone.CurrentPage is FirstLaunchEnableNotificationPage));
        await phone.TapAsync("Skip");

        Assert.True(await Until(() => phone.Window.Page is AppShell));
        // A default of true makes this fail unless Skip actually stored the push setting as off.
        Assert.False(phone.Preferences.Get(PreferencesConstants.PushNotification.ToString(), true));
        Assert.True(phone.Preferences.Get(PreferencesConstants.FirstLaunchSetupCompleted.ToString(), false));
    }

    [Fact]
    public async Task MaintenancePageRetriesAndExits()
    {
        Store.Load("maintenance.json");
        var phone = await StartAsync(SetupCompleted());
        var aulottery = Store.Maintenance.First(m => m.AppName == "aulottery");

        await phone.TapAsync("Retry");
        // Retry while maintenance is still active leaves the maintenance page and its message in
        // place.
        await phone.SettleAsync(TimeSpan.FromSeconds(5));
        Assert.IsType<NotificationPage>(phone.Window.Page);
        Assert.NotNull(phone.Find<Label>(aulottery.Message));

        phone.Online = false;
        await phone.TapAsync("Retry");
        // An offline retry replaces the message with the localized no-network text.
        Assert.True(await Until(() => phone.Find<Label>(LocalizationResourceManager.Instance["NoNetwork"]) != null));

        phone.Online = true;
        // The store entry is changed in place, so the next retry sees maintenance ended and opens
        // the shell.
        aulottery.Maintenance = false;
        await phone.TapAsync("Retry");
        Assert.True(await Until(() => phone.Window.Page is AppShell));
    }

    [Fact]
    public async Task ExitQuitsTheApp()
    {
        Store.Load("maintenance.json");
        var phone = await StartAsync(SetupCompleted());

        await phone.TapAsync("Exit");

        // Exit is checked through the phone's Quit flag.
        Assert.True(await Until(() => phone.Quit));
    }
}
