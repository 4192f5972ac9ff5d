/*
 * End-to-end tests that drive the app on a simulated phone against a server fixture whose store
 * each test edits directly. Each test changes announcement or version records, or the starting
 * preferences, and starts the app with StartAsync. It then waits with Until for a screen state and
 * taps controls by their text. The checks read popups on the Mopups stack, stored preferences,
 * opened URLs, alerts, composed emails, and console lines written by the stubbed plugins. Some
 * tests dispose the phone and call StartAsync() again without preferences; their later assertions
 * rely on what the earlier run stored carrying over.
 */
using System.Globalization;
using Xunit;
using AuLottery.Maui;
using AuLottery.Maui.Services;
using AuLottery.Maui.Views;
using AuLottery.Maui.Views.CommonControl;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.ApplicationModel;
using Mopups.Services;
using Plugin.Maui.AppRating;

namespace AuLottery.Tests;

/// <summary>
/// The main page's announcement banner, version check, rating prompts and app info popup.
/// </summary>
public class AnnouncementVersionRatingTests : AppTest
{
    /// <summary>
    /// The preference key the app stores dismissed announcements under; the first test checks that
    /// the always-visible one never causes it to be written.
    /// </summary>
    private const string Dismissed = "DismissedAnnouncementGuids";

    public AnnouncementVersionRatingTests(ServerFixture server) : base(server)
    {
    }

    [Fact]
    public async Task AlwaysVisibleAnnouncementShowsInChineseOpensItsPopupAndIsNeverStored()
    {
        // Single throws unless the seeded store holds exactly one always-visible announcement.
        var always = Store.Announcements.Single(a => a.AlwaysVisible);
        always.MessagePriority = 3;   // an always-visible one comes first whatever its priority
        var culture = LocalizationResourceManager.Instance.CurrentCulture;
        // With this culture the banner shows the _ZH texts. The culture lives on a shared
        // singleton, so the finally block restores the old one for later tests.
        LocalizationResourceManager.Instance.CurrentCulture = new CultureInfo("zh-CN");
        try
        {
            var phone = await StartAsync(SetupCompleted());
            // Until reports whether the condition came true while it waited, so Assert.True fails
            // the test when the banner never appears.
            Assert.True(await Until(() => phone.Find<Label>(always.ShortMessage_ZH) != null));

            await phone.TapAsync(always.ShortMessage_ZH);
            // A list pattern: exactly one popup is open, and it is a popAnnouncementPage.
            Assert.True(await Until(() => Popups() is [popAnnouncementPage]));
            Assert.NotNull(phone.Find<Label>(always.Title_ZH));
            Assert.NotNull(phone.Find<Label>(always.Message_ZH));
            // Controls are found by their text, so "Close" here and "close" below are different
            // controls.
            await phone.TapAsync("Close");
            Assert.True(await Until(() => Popups().Count == 0));

            // Its dismissals, the popup's and the banner's X, close it but store nothing.
            await phone.TapAsync(always.ShortMessage_ZH);
            Assert.True(await Until(() => Popups() is [popAnnouncementPage]));
            await phone.TapAsync("close");
            Assert.True(await Until(() => Popups().Count == 0));
            // With the popup gone, the same text now hits the banner's X.
            await phone.TapAsync("close");
            Assert.True(await Until(() => phone.Find<Label>(always.ShortMessage_ZH) == null));
            // The key must be absent altogether, not merely empty.
            Assert.False(phone.Preferences.ContainsKey(Dismissed));
        }
        finally
        {
            LocalizationResourceManager.Instance.CurrentCulture = culture;
        }
    }

    [Fact]
    public async Task DismissedAnnouncementIsNotShownAgain()
    {
        // Priority is set against stored order: index 1 gets priority 1 and shows first, and index
        // 0, with priority 2, shows only after that one is dismissed. Clearing AlwaysVisible stops
        // index 0 from going ahead regardless, as the first test shows.
        var second = Store.Announcements[0];
        var first = Store.Announcements[1];
        (second.AlwaysVisible, second.MessagePriority, first.MessagePriority) = (false, 2, 1);   // priority, not stored order

        // The banner's X.
        var phone = await StartAsync(SetupCompleted());
        Assert.True(await Until(() => phone.Find<Label>(first.ShortMessage) != null));
        await phone.TapAsync("close");
        Assert.True(await Until(() => phone.Find<Label>(first.ShortMessage) == null));
        // The next start passes no preferences and keeps what this run stored, so its banner shows
        // the second announcement.
        await phone.DisposeAsync();

        // The popup's dismiss.
        phone = await StartAsync();
        Assert.True(await Until(() => phone.Find<Label>(second.ShortMessage) != null));
        await phone.TapAsync(second.ShortMessage);
        Assert.True(await Until(() => Popups() is [popAnnouncementPage]));
        await phone.TapAsync("close");
        Assert.True(await Until(() => Popups().Count == 0));
        await phone.DisposeAsync();

        phone = await StartAsync();
        await MainPageIdle(phone);
        // With both dismissed, no banner container is built; this holds only while no other
        // announcement in the store would still be shown.
        Assert.Null(phone.Find<StackLayout>("stackNotificationMessage"));
    }

    [Fact]
    public async Task NewerMinorVersionShowsTheUpdatePageWhoseUpdateOpensThePackage()
    {
        var android = Store.Versions.Single(v => v.Platform == "Android");
        android.Version = "1.1.0.0";
        // Dated a minute back so the record is already in effect when the app checks.
        android.EffectiveDateTime = DateTime.Now.AddMinutes(-1);

        var phone = await StartAsync(SetupCompleted());
        Assert.True(await Until(() => phone.CurrentPage is UpdatePage));
        await phone.TapAsync("Update");
        Assert.True(await Until(() => phone.Browsed.Contains(android.PackageURL)));

        // Without a package URL, the same button shows an alert instead of opening anything.
        android.PackageURL = null;
        await phone.TapAsync("Update");
        Assert.True(await Until(() => phone.Alerts.Any(a => a.Message == "Unable to retrieve update URL.")));
    }

    [Fact]
    public async Task HigherMajorVersionAsksAndYesOpensThePackage()
    {
        var android = Store.Versions.Single(v => v.Platform == "Android");
        android.Version = "2.0.0.0";

        var phone = await StartAsync(SetupCompleted(), answers: "Yes");

        Assert.True(await Until(() => phone.Browsed.Contains(android.PackageURL)));
        // Single: exactly one alert was shown, and its title is the localized NewVersionDownload
        // text.
        Assert.Equal(LocalizationResourceManager.Instance["NewVersionDownload"], phone.Alerts.Single().Title);
        Assert.True(await Until(() => phone.CurrentPage is MainPage));
    }

    [Fact]
    public async Task SkippedVersionIsNotAskedAgainAndTheSameVersionAsksNothing()
    {
        var android = Store.Versions.Single(v => v.Platform == "Android");
        android.Version = "2.0.0.0";
        var phone = await StartAsync(SetupCompleted(), answers: "Skip this version");
        // Choosing the skip stores the skipped version string under ApplicationUpgradeVersionSkip.
        Assert.True(await Until(() => phone.Preferences.Get<string>(PreferencesConstants.ApplicationUpgradeVersionSkip.ToString(), null) == "2.0.0.0"));
        await phone.DisposeAsync();

        phone = await StartAsync();
        await MainPageIdle(phone);
        Assert.Empty(phone.Alerts);
        await phone.DisposeAsync();

        android.Version = "1.0.0.0";
        // Starting from setup preferences again, with the store now at the app's own version, no
        // alert appears either.
        phone = await StartAsync(SetupCompleted());
        await MainPageIdle(phone);
        Assert.Empty(phone.Alerts);
    }

    [Fact]
    public async Task RateTimerCountsEachRunAndFromTheEighthRequestsAReview()
    {
        var counter = PreferencesConstants.ApplicationRateCounter.ToString();
        var preferences = SetupCompleted();
        // Worked case: seeded at 7, the first run stores 8; the next run starts from 8 and the
        // StoreReview stub prints its line.
        preferences[counter] = 7;

        var phone = await StartAsync(preferences);
        Assert.True(await Until(() => phone.Preferences.Get(counter, 0) == 8));
        await phone.DisposeAsync();

        phone = await StartAsync();
        Assert.True(await Until(() => phone.Output.Contains("[StoreReview] review requested")));
    }

    [Fact]
    public async Task RateUsButtonsSetTheStoredFlagsAndTPageOpensWithItsTexts()
    {
        var preferences = SetupCompleted();
        preferences[PreferencesConstants.ApplicationRateCounter.ToString()] = 5;
        preferences[PreferencesConstants.ApplicationRated.ToString()] = true;
        var phone = await StartAsync(preferences);
        await MainPageIdle(phone);
        // Single: the run sent exactly one access record, and its settings text carries the seeded
        // flags and counter.
        Assert.Contains("Do not vote: False| Application Rated: True| Rated Counter: 5|", Store.AccessInfos.Single().Settings);

        await OpenRateUs(phone);
        await phone.TapAsync(LocalizationResourceManager.Instance["RemindMeAgain"]);
        Assert.True(await Until(() => Popups().Count == 0));
        // The -1 default tells a missing counter apart from one reset to 0.
        Assert.Equal(0, phone.Preferences.Get(PreferencesConstants.ApplicationRateCounter.ToString(), -1));
        Assert.True(Flag(PreferencesConstants.ApplicationDoNotVote) && Flag(PreferencesConstants.ApplicationRated));

        // Don't ask me again clears "rated" and leaves the popup open; Review sets it; OK closes.
        await OpenRateUs(phone);
        await phone.TapAsync(LocalizationResourceManager.Instance["DoNotAskMeAgain"]);
        Assert.True(await Until(() => !Flag(PreferencesConstants.ApplicationRated)));
        Assert.True(Flag(PreferencesConstants.ApplicationDoNotVote));
        await phone.TapAsync(LocalizationResourceManager.Instance["ReviewNow"]);
        Assert.True(await Until(() => Flag(PreferencesConstants.ApplicationRated)));
        // The AppRating stub prints the package name it was given.
        Assert.Contains("[AppRating] store rating for com.peldezo.aulottery", phone.Output);
        // Review leaves the rate popup open; only OK closes it.
        Assert.Single(Popups());
        await phone.TapAsync(LocalizationResourceManager.Instance["OK"]);
        Assert.True(await Until(() => Popups().Count == 0));

        // TPage is pushed straight onto the Shell stack on the UI thread and must show the same
        // prompt texts.
        await phone.InvokeAsync(() => Shell.Current.Navigation.PushAsync(new TPage()));
        Assert.True(await Until(() => phone.CurrentPage is TPage));
        Assert.NotNull(phone.Find<Label>("Like Us?"));
        Assert.NotNull(phone.Find<Button>(LocalizationResourceManager.Instance["ReviewNow"]));
        Assert.NotNull(phone.Find<Button>(LocalizationResourceManager.Instance["DoNotAskMeAgain"]));
        Assert.NotNull(phone.Find<Button>(LocalizationResourceManager.Instance["RemindMeAgain"]));
    }

    [Fact]
    public async Task InfoPopupShowsVersionAndTokenAndItsButtonsWork()
    {
        var preferences = SetupCompleted();
        // The seeded token that the info popup is expected to display.
        preferences[PreferencesConstants.DeviceToken.ToString()] = "device-token-1";
        var phone = await StartAsync(preferences);
        await MainPageIdle(phone);

        await phone.TapAsync("info");
        Assert.True(await Until(() => Popups() is [popAppInfoPage]));
        // AppInfo.VersionString is the running app's version text.
        Assert.NotNull(phone.Find<Label>(AppInfo.VersionString));
        Assert.NotNull(phone.Find<Label>("device-token-1"));
        await phone.TapAsync(LocalizationResourceManager.Instance["RateUs"]);
        Assert.True(await Until(() => phone.Output.Contains("[AppRating] store rating for com.peldezo.aulottery")));
        await phone.TapAsync("Close");
        Assert.True(await Until(() => Popups().Count == 0));

        await phone.TapAsync("info");
        Assert.True(await Until(() => Popups() is [popAppInfoPage]));
        await phone.TapAsync(LocalizationResourceManager.Instance["Feedback"]);
        // Emails records each composed mail as its recipient and subject joined by a space.
        Assert.True(await Until(() => phone.Emails.Contains("info@peldezo.example Feedback on Aussie Lotto")));
    }

    private async Task MainPageIdle(PhoneHost.Phone phone)
    {
        Assert.True(await Until(() => phone.CurrentPage is MainPage));
        // Gives the run ten seconds to settle, so checks that something is absent do not pass
        // merely because start-up work had not finished.
        await phone.SettleAsync(TimeSpan.FromSeconds(10));
    }

    /// <summary>
    /// Pushes the rate popup directly on the UI thread, with the IAppRating from the app's service
    /// container.
    /// </summary>
    private static Task OpenRateUs(PhoneHost.Phone phone) =>
        phone.InvokeAsync(() => MopupService.Instance.PushAsync(new popRateUsPage(phone.Services.GetRequiredService<IAppRating>())));

    /// <summary>
    /// The popup stack is shared by the whole process; the list patterns above match on its count
    /// and page types.
    /// </summary>
    private static IReadOnlyList<Mopups.Pages.PopupPage> Popups() => MopupService.Instance.PopupStack;

    /// <summary>
    /// Reads from the base class's current Phone, not from a parameter; a missing flag counts as
    /// false.
    /// </summary>
    private bool Flag(PreferencesConstants key) => Phone.Preferences.Get(key.ToString(), false);
}
