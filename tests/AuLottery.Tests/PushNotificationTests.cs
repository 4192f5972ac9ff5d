/*
 * Tests of the app's push handling, each starting a phone with the PushNotification preference on
 * and waiting until cvLotteryPage has items. Notifications are fed in through the phone host as
 * delivered, opened or deleted, or as token refreshes. The tests check the popups, alerts and
 * audio output, and which carousel page is shown, through ShownGame. They also check the user
 * activities the server store records, and those are read only after StopAsync.
 */
using System.Globalization;
using System.Text.Json;
using Xunit;
using AULottery.NET8.Common.Models;
using AuLottery.Maui;
using AuLottery.Maui.Services;
using AuLottery.Maui.Views;
using AuLottery.Maui.Views.CommonControl;
using AuLottery.Maui.Views.MainResult;
using CarouselView = PanCardView.CarouselView;

namespace AuLottery.Tests;

/// <summary>
/// Push notifications while the app runs: received, opened, token refreshed and deleted.
/// </summary>
public class PushNotificationTests : AppTest
{
    public PushNotificationTests(ServerFixture server) : base(server)
    {
    }

    /// <summary>
    /// A started app with push enabled, its main page's games loaded.
    /// </summary>
    private async Task<PhoneHost.Phone> StartWithPushAsync()
    {
        var preferences = SetupCompleted();
        preferences[PreferencesConstants.PushNotification.ToString()] = true;
        var phone = await StartAsync(preferences);
        // Waiting for carousel items means the games are loaded, so ShownGame can index the
        // carousel safely.
        Assert.True(await Until(() => phone.Find<CarouselView>("cvLotteryPage")?.ItemsSource?.Cast<object>().Any() == true));
        return phone;
    }

    /// <summary>
    /// The view of the main page's game tab shown (on the main thread).
    /// </summary>
    private Type ShownGame()
    {
        var carousel = Phone.Find<CarouselView>("cvLotteryPage");
        // Each carousel item is a CustomLazyView wrapping one game's content view, so its closed
        // generic type tells which game is shown.
        return carousel.ItemsSource.Cast<object>().ElementAt(carousel.SelectedIndex).GetType();
    }

    private List<string> Activities(string type) => Store.UserActivities.Where(a => a.ActivityType == type).Select(a => a.ActivityDetail).ToList();

    [Fact]
    public async Task AReceivedNotificationShowsItsResultPopupInTheCultureAndCheckNowGoesToTheGame()
    {
        var phone = await StartWithPushAsync();
        var culture = LocalizationResourceManager.Instance.CurrentCulture;
        // The culture is switched only while the notification is delivered and the popup appears.
        // It is put back in finally so a failed wait cannot leave zh-CN for later tests.
        LocalizationResourceManager.Instance.CurrentCulture = new CultureInfo("zh-CN");
        try
        {
            await phone.DeliverNotificationAsync(new Dictionary<string, object>
            {
                ["title"] = "Powerball results", ["body"] = "Draw 1597 is out",
                ["title_zh_cn"] = "强力球结果", ["body_zh_cn"] = "第1597期已开奖", ["lottery"] = "powerball",
            });
            Assert.True(await Until(() => phone.Find<popResultNotificationPage>() != null));
        }
        finally
        {
            LocalizationResourceManager.Instance.CurrentCulture = culture;
        }
        Assert.Equal("强力球结果", phone.Find<Label>("lblTitle").Text);
        Assert.Equal("第1597期已开奖", phone.Find<Label>("lblMessage").Text);
        // The host echoes an "[Audio] play" line when the alert sound is played.
        Assert.True(await Until(() => phone.Output.Any(line => line.StartsWith("[Audio] play"))));

        // Close only closes.
        await phone.TapAsync("Close");
        Assert.True(await Until(() => phone.Find<popResultNotificationPage>() == null));
        // This waits the full two seconds and expects the shown game to stay Oz Lotto the whole
        // time.
        Assert.False(await Until(() => ShownGame() != typeof(CustomLazyView<OzLottoContentView>), 2));

        // This payload has no Chinese keys. The culture is back to its earlier value, so the plain
        // title is shown.
        await phone.DeliverNotificationAsync(new Dictionary<string, object> { ["title"] = "Powerball results", ["body"] = "Draw 1597 is out", ["lottery"] = "powerball" });
        Assert.True(await Until(() => phone.Find<Label>("Powerball results") != null));
        await phone.TapAsync("Check Now");

        Assert.True(await Until(() => ShownGame() == typeof(CustomLazyView<PowerballContentView>)));
        Assert.Null(phone.Find<popResultNotificationPage>());
        await phone.StopAsync();
        Assert.Equal(new[] { "powerball" }, Activities("APP_NOTIFICATION_TAPPED"));
    }

    [Fact]
    public async Task ANotificationWithoutTitleOrBodyShowsTheReceivedDialog()
    {
        var phone = await StartWithPushAsync();

        await phone.DeliverNotificationAsync(new Dictionary<string, object> { ["title"] = "Powerball results", ["lottery"] = "powerball" });

        Assert.True(await Until(() => phone.Alerts.Any(a => a.Title == "Notification Received")));
        Assert.Null(phone.Find<popResultNotificationPage>());
        Assert.DoesNotContain(phone.Output, line => line.StartsWith("[Audio] play"));
    }

    [Fact]
    public async Task ANotificationWithDataThatIsNotTextIsReportedAndTheAppGoesOn()
    {
        var phone = await StartWithPushAsync();

        await phone.DeliverNotificationAsync(new Dictionary<string, object>
        {
            ["title"] = "Powerball results", ["body"] = "Draw 1597 is out", ["aps"] = new Dictionary<string, object> { ["badge"] = 1 },
        });
        await phone.SettleAsync(TimeSpan.FromSeconds(2));

        Assert.Empty(phone.Crashes);
        await phone.StopAsync();
        // The failure is logged as an APP_ERROR whose detail starts with the handler name.
        Assert.Contains(Activities("APP_ERROR"), detail => detail.StartsWith("OnNotificationReceived: "));
    }

    [Fact]
    public async Task AnOpenedNotificationLogsItsGameAndShowsItRefreshed()
    {
        var phone = await StartWithPushAsync();
        // A newer draw than the page shows, only on the server.
        var draw = JsonSerializer.Deserialize<SetForLife>(JsonSerializer.Serialize(Store.Draws.SETFORLIFE.MaxBy(d => d.DrawNumber)));
        draw.DrawNumber += 50;
        // The SyncRoot lock is taken because the server reads this same list while serving
        // requests.
        lock (Store.SyncRoot)
            Store.Draws.SETFORLIFE.Add(draw);

        await phone.OpenNotificationAsync(new Dictionary<string, object> { ["lottery"] = "setforlife" });

        Assert.True(await Until(() => ShownGame() == typeof(CustomLazyView<SetForLifeContentView>)));
        // A draw that exists only on the server shows up, which proves that opening the
        // notification reloaded the game.
        Assert.True(await Until(() => phone.Find<Label>($"Draw {draw.DrawNumber}") != null));
        await phone.StopAsync();
        Assert.Equal(new[] { "setforlife" }, Activities("APP_NOTIFICATION_TAPPED"));
    }

    [Fact]
    public async Task ARefreshedTokenIsStoredAndLoggedAndADeletedNotificationIsLogged()
    {
        var phone = await StartWithPushAsync();

        // The token is refreshed on the main thread, and the returned value is then expected in
        // both the preferences and the logged activity.
        var token = await OnMain(() => phone.Push.RefreshToken());
        await phone.InvokeAsync(() => phone.Push.DeleteNotification(new Dictionary<string, object> { ["lottery"] = "ozlotto" }));

        Assert.Equal(token, phone.Preferences.Get<string>(PreferencesConstants.DeviceToken.ToString(), null));
        await phone.StopAsync();
        Assert.Contains(token, Activities("APP_TOKEN_UPDATE"));
        Assert.Single(Activities("APP_NOTIFICATION_DELETED"));
    }
}
