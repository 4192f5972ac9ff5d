/*
 * Tests of the settings page, each starting a phone set to Victoria with an exact set of games and
 * the push flag stored. The test waits for the main page and then opens settings through its
 * button. Switches are found by their visible labels, and a null from Toggled means the page has
 * no switch for that game. Results are read back from the phone's preferences, its push service's
 * topics and token, and the rebuilt main page after Back.
 */
using Xunit;
using PhoneHost;
using AuLottery.Maui;
using AuLottery.Maui.Services;
using AuLottery.Maui.Views;
using AuLottery.Maui.Views.Settings;

namespace AuLottery.Tests;

/// <summary>
/// The settings page, opened from the main page's settings button.
/// </summary>
public class SettingsTests : AppTest
{
    /// <summary>
    /// The fourteen game keys are all written on every start, so a game not passed in is stored as
    /// false rather than left unset.
    /// </summary>
    private static readonly PreferencesConstants[] Games =
    {
        PreferencesConstants.OZLOTTO, PreferencesConstants.POWERBALL, PreferencesConstants.MONDAYLOTTO, PreferencesConstants.WEDNESDAYLOTTO,
        PreferencesConstants.SATURDAYLOTTO, PreferencesConstants.SATURDAYXLOTTO, PreferencesConstants.SATURDAYGOLDLOTTO, PreferencesConstants.TATTSLOTTO,
        PreferencesConstants.MILLIONAIREMEDLEY, PreferencesConstants.WEEKDAYWINDFALL, PreferencesConstants.SETFORLIFE, PreferencesConstants.SUPER66,
        PreferencesConstants.CASH3, PreferencesConstants.LOTTOSTRIKE,
    };

    public SettingsTests(ServerFixture server) : base(server)
    {
    }

    /// <summary>
    /// Starts a Victorian phone with only the games given switched on and waits for the main page.
    /// </summary>
    private async Task<Phone> StartOnMainPageAsync(bool push, params PreferencesConstants[] on)
    {
        var preferences = SetupCompleted("Victoria");
        preferences[PreferencesConstants.PushNotification.ToString()] = push;
        foreach (var game in Games)
            preferences[game.ToString()] = on.Contains(game);
        var phone = await StartAsync(preferences);
        Assert.True(await Until(() => phone.CurrentPage is MainPage && phone.Find<ImageButton>("settings") != null));
        await phone.SettleAsync(TimeSpan.FromSeconds(5));
        return phone;
    }

    private async Task OpenSettingsAsync()
    {
        await Phone.TapAsync("settings");
        Assert.True(await Until(() => Phone.CurrentPage is SettingPage));
        await Phone.SettleAsync(TimeSpan.FromSeconds(5));
    }

    /// <summary>
    /// A key that was never stored reads as false.
    /// </summary>
    private bool Stored(PreferencesConstants key) => Phone.Preferences.Get(key.ToString(), false);

    private bool? Toggled(string label) => Phone.Find<Switch>(label)?.IsToggled;

    [Fact]
    public async Task OpensWithTheStoredRegionGamesAndPush()
    {
        var phone = await StartOnMainPageAsync(false, PreferencesConstants.OZLOTTO, PreferencesConstants.TATTSLOTTO, PreferencesConstants.SATURDAYLOTTO);

        await OpenSettingsAsync();

        Assert.Equal("Victoria", phone.Find<Picker>("Region").SelectedItem);
        Assert.True(Toggled("Oz Lotto"));
        Assert.True(Toggled("TattsLotto"));
        Assert.False(Toggled("Cash 3"));
        // Saturday Lotto is stored as on but has no switch, because Victoria does not offer it.
        Assert.Null(Toggled("Saturday Lotto"));
        Assert.False(Toggled("Push Notification"));
        // Showing the stored region chose it again: nothing was reset.
        Assert.True(Stored(PreferencesConstants.TATTSLOTTO));
        Assert.True(Stored(PreferencesConstants.SATURDAYLOTTO));
    }

    [Fact]
    public async Task AnotherRegionResetsTheGamesAndSwitchesOnItsOwn()
    {
        var phone = await StartOnMainPageAsync(false, PreferencesConstants.TATTSLOTTO, PreferencesConstants.CASH3);
        await OpenSettingsAsync();

        // The region is set directly on the picker's SelectedItem, on the main thread, as a user
        // choosing it would.
        await phone.InvokeAsync(() => phone.Find<Picker>("Region").SelectedItem = "Queensland");

        Assert.Equal("Queensland", phone.Preferences.Get<string>(PreferencesConstants.SelectedRegion.ToString(), null));
        // Each game name is passed as the assertion message, so a failure names the switch that
        // was off.
        foreach (var game in new[] { "Oz Lotto", "Powerball", "Set for Life", "Saturday Gold Lotto", "Millionaire Medley", "Super 66" })
            Assert.True(Toggled(game), game);
        Assert.Null(Toggled("TattsLotto"));
        Assert.True(Stored(PreferencesConstants.SATURDAYGOLDLOTTO));
        // TattsLotto and Cash 3 are Victorian games, so the new region stores them as off.
        Assert.False(Stored(PreferencesConstants.TATTSLOTTO));
        Assert.False(Stored(PreferencesConstants.CASH3));
    }

    [Fact]
    public async Task SwitchingOffTheLastGameIsRefused()
    {
        var phone = await StartOnMainPageAsync(false, PreferencesConstants.OZLOTTO);
        await OpenSettingsAsync();

        await phone.TapAsync("Oz Lotto");

        // The expected text is looked up through the localization manager, so the check holds in
        // whatever culture the resources give.
        Assert.True(await Until(() => phone.Output.Contains("[Snackbar] " + LocalizationResourceManager.Instance["SelectOneLottery"])));
        Assert.True(await Until(() => Toggled("Oz Lotto") == true));
    }

    [Fact]
    public async Task LeavingStoresTheSwitchesResyncsTopicsAndRebuildsTheMainPage()
    {
        var phone = await StartOnMainPageAsync(true, PreferencesConstants.OZLOTTO, PreferencesConstants.POWERBALL, PreferencesConstants.SETFORLIFE,
            PreferencesConstants.TATTSLOTTO, PreferencesConstants.CASH3, PreferencesConstants.SATURDAYLOTTO);
        // These subscriptions are made by hand to see which ones are dropped or kept when settings
        // are left.
        phone.Push.SubscribeTopic("cash3");
        phone.Push.SubscribeTopic("saturdaylotto");   // on, but not played in Victoria
        await OpenSettingsAsync();

        await phone.TapAsync("Cash 3");
        await phone.TapAsync("Super 66");
        await phone.TapAsync("Back");

        Assert.True(await Until(() => phone.CurrentPage is MainPage && phone.Find<ImageButton>("super66button") != null));
        Assert.Null(phone.Find<ImageButton>("cash3button"));
        Assert.False(Stored(PreferencesConstants.CASH3));
        Assert.True(Stored(PreferencesConstants.SUPER66));
        // The resulting topics are "general" plus the enabled games that Victoria offers. Cash 3
        // was switched off and Saturday Lotto is not played there, so both are gone.
        Assert.Equal(new[] { "general", "ozlotto", "powerball", "setforlife", "super66", "tattslotto" }, phone.Push.SubscribedTopics);
    }

    [Fact]
    public async Task PushOnRegistersAndSubscribesTheGames()
    {
        var phone = await StartOnMainPageAsync(false, PreferencesConstants.OZLOTTO, PreferencesConstants.CASH3);
        await OpenSettingsAsync();

        await phone.TapAsync("Push Notification");

        Assert.True(await Until(() => Stored(PreferencesConstants.PushNotification)));
        Assert.NotNull(phone.Push.Token);
        Assert.NotEmpty(phone.Push.Channels);
        // Only the games that are stored as on are subscribed, together with "general".
        Assert.Equal(new[] { "cash3", "general", "ozlotto" }, phone.Push.SubscribedTopics);
    }

    [Fact]
    public async Task PushOffAsksToConfirmNoKeepsItYesDropsIt()
    {
        var phone = await StartOnMainPageAsync(true, PreferencesConstants.OZLOTTO);
        await OpenSettingsAsync();
        var token = phone.Push.Token;
        // AnswerNext queues the reply to the next confirmation alert.
        phone.AnswerNext("No");

        await phone.TapAsync("Push Notification");

        // Answering No keeps push on and registers again. The proof is a new token, different from
        // the one captured before, with the game topic subscribed again.
        Assert.True(await Until(() => phone.Push.Token is { } now && now != token && phone.Push.SubscribedTopics.Contains("ozlotto")));
        Assert.True(Toggled("Push Notification"));
        Assert.True(Stored(PreferencesConstants.PushNotification));

        phone.AnswerNext("Yes");
        await phone.TapAsync("Push Notification");

        Assert.True(await Until(() => !Stored(PreferencesConstants.PushNotification)));
        Assert.Null(phone.Push.Token);
        // After Yes the stored device token is an empty string, not a removed key.
        Assert.Equal("", phone.Preferences.Get<string>(PreferencesConstants.DeviceToken.ToString(), null));
        Assert.Empty(phone.Push.SubscribedTopics);
        // Alerts keep the answers in order, so exactly two confirmations were asked.
        Assert.Equal(new[] { "No", "Yes" }, phone.Alerts.Select(a => a.Answer));

        // Leaving with a game changed stores it but subscribes no topic while push is off.
        await phone.TapAsync("Cash 3");
        await phone.TapAsync("Back");
        Assert.True(await Until(() => phone.CurrentPage is MainPage && phone.Find<ImageButton>("cash3button") != null));
        Assert.Empty(phone.Push.SubscribedTopics);
    }
}
