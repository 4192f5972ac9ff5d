/*
 * Tests of screen sharing, the banner ads, font sizes, the draw-date popup, the second main page
 * and the value converters. Tests that need the app start a set-up phone and wait in
 * MainPageReadyAsync for a MainPage whose MainPageViewModel is not busy. They then call commands,
 * raise ad events or push pages on the main thread, and read the results back from the host's
 * shared files, output lines, preferences and the store's user activities. The last three
 * converter tests create their converters directly and call Convert without starting a phone.
 */
using System.Globalization;
using Xunit;
using AULottery.NET8.Common.Models;
using AuLottery.Maui;
using AuLottery.Maui.Converter;
using AuLottery.Maui.Messages;
using AuLottery.Maui.Services;
using AuLottery.Maui.ViewModels;
using AuLottery.Maui.Views;
using AuLottery.Maui.Views.CommonControl;
using CommunityToolkit.Mvvm.Messaging;
using ElleRa.Maui.Views;
using Mopups.Services;
using Plugin.MauiMTAdmob.Controls;
using Sharpnado.Tabs;

namespace AuLottery.Tests;

/// <summary>
/// Sharing a screenshot, the banner ads, the font size, the draw-date popup, the second main page
/// (MainPageCV) and the converters.
/// </summary>
public class SharingAdsFontsConvertersTests : AppTest
{
    /// <summary>
    /// These are the ad event names raised in order on each view, and they map one to one onto the
    /// ADV_ activity types checked later.
    /// </summary>
    private static readonly string[] AdEvents = { "AdsClicked", "AdsImpression", "AdsOpened", "AdsClosed" };

    public SharingAdsFontsConvertersTests(ServerFixture server) : base(server)
    {
    }

    [Fact]
    public async Task ShareWritesThePictureOfTheViewAsPngAndHandsItToShare()
    {
        var phone = await StartAsync(SetupCompleted());
        var vm = await MainPageReadyAsync();
        // The image folder is absent at first, so the two files found later were written by these
        // two shares.
        Assert.False(Directory.Exists(Constants.ImageRootPath));

        await phone.InvokeAsync(() => vm.BtnShareCommand.ExecuteAsync(phone.Find<StackLayout>()));
        // MainPageCV is pushed onto the shell navigation stack. The wait requires its own view
        // model to be idle with Oz Lotto draws loaded before the detail share is run.
        await phone.InvokeAsync(() => Shell.Current.Navigation.PushAsync(new MainPageCV()));
        Assert.True(await Until(() => phone.CurrentPage is MainPageCV { BindingContext: MainPageViewModel { IsBusy: false, OZLOTTOs.Count: > 0 } }));
        var detailVm = (MainPageViewModel)phone.CurrentPage.BindingContext;
        // Here cvLotteryPage is found as MAUI's CarouselView, which BtnShareDetailCommand can
        // capture.
        await phone.InvokeAsync(() => detailVm.BtnShareDetailCommand.ExecuteAsync(phone.Find<CarouselView>("cvLotteryPage")));

        Assert.Equal(2, phone.Shared.Count);
        Assert.All(phone.Shared, file =>
        {
            Assert.Equal(Constants.ImageRootPath, Path.GetDirectoryName(file));
            // The first four bytes must be the PNG file signature.
            Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, File.ReadAllBytes(file).Take(4));
        });
        Assert.False(vm.IsBusy || detailVm.IsBusy);
        Assert.Empty(MopupService.Instance.PopupStack);
    }

    [Fact]
    public async Task ShareOfNothingOrOfAViewOfAnotherKindSharesNothingAndClearsBusyAndThePopup()
    {
        var phone = await StartAsync(SetupCompleted());
        var vm = await MainPageReadyAsync();

        // A null view shares nothing, but the busy flag and the popup must still be cleared
        // afterwards.
        await phone.InvokeAsync(() => vm.BtnShareCommand.ExecuteAsync(null));
        Assert.False(vm.IsBusy);
        Assert.Empty(MopupService.Instance.PopupStack);

        // The main page's carousel is not MAUI's CarouselView: the capture fails and goes to HandleError.
        await phone.InvokeAsync(() => vm.BtnShareDetailCommand.ExecuteAsync(phone.Find<View>("cvLotteryPage")));
        Assert.False(vm.IsBusy);
        Assert.Empty(MopupService.Instance.PopupStack);
        Assert.Empty(phone.Shared);

        await phone.StopAsync();
        // The failure is logged as an APP_ERROR whose detail starts with the exception type name.
        Assert.Contains(Store.UserActivities, a => a.ActivityType == "APP_ERROR" && a.ActivityDetail.StartsWith("NullReferenceException"));
    }

    [Fact]
    public async Task BannerAndCustomAdViewLogTheirAdEvents()
    {
        var phone = await StartAsync(SetupCompleted());
        await MainPageReadyAsync();
        var banner = phone.Find<MTAdView>("myAds");
        Assert.Equal(Ads_Constants.MAIN_Banner, banner.AdsId);

        await phone.InvokeAsync(() =>
        {
            // A fresh CustomMTAdView is created on the main thread, so its events are logged
            // alongside the banner's.
            var custom = new CustomMTAdView();
            foreach (var view in new[] { banner, custom })
                foreach (var name in AdEvents)
                    view.RaiseAdEvent(name);
        });
        await phone.StopAsync();

        var logged = new[] { "ADV_CLICK", "ADV_IMPRESSION", "ADV_OPEN", "ADV_CLOSE" };
        Assert.Equal(logged.Concat(logged), Store.UserActivities.Where(a => a.ActivityType.StartsWith("ADV_")).Select(a => a.ActivityType));
        // Both views log MAIN_Banner as the detail, so the custom view reports the same ad id as
        // the page's banner.
        Assert.All(Store.UserActivities.Where(a => a.ActivityType.StartsWith("ADV_")), a => Assert.Equal(Ads_Constants.MAIN_Banner, a.ActivityDetail));
    }

    [Fact]
    public async Task AFailedLoadLoadsAgainAndLoadedHidesTheBannerWhenAdsAreNotShown()
    {
        var phone = await StartAsync(SetupCompleted());
        await MainPageReadyAsync();
        var banner = phone.Find<MTAdView>("myAds");

        await phone.InvokeAsync(() =>
        {
            banner.RaiseAdEvent("AdsFailedToLoad");
            new CustomMTAdView().RaiseAdEvent("AdsFailedToLoad");
        });
        // Each view asks for a reload after a failed load, so the host prints exactly two load
        // lines.
        Assert.True(await Until(() => phone.Output.Count(line => line == "[Ads] load MAIN_Banner") == 2));

        await phone.InvokeAsync(() => banner.RaiseAdEvent("AdsLoaded"));
        Assert.True(banner.IsVisible);
        // ShowingAds is static and shared by every test, so it is put back to Constants.ShowAds in
        // finally. The assembly runs tests one at a time, so no other test sees the changed value.
        App.ShowingAds = false;
        try
        {
            await phone.InvokeAsync(() => banner.RaiseAdEvent("AdsLoaded"));
            Assert.False(banner.IsVisible);
        }
        finally
        {
            App.ShowingAds = Constants.ShowAds;
        }
    }

    [Fact]
    public async Task StoredFontSizeGivesTheSizesAndCheckFontSizePicksUpAChange()
    {
        var preferences = SetupCompleted();
        preferences[PreferencesConstants.AppFontSize.ToString()] = "Large";
        var phone = await StartAsync(preferences);
        var vm = await MainPageReadyAsync();
        // Large gives a base size of 25 with the D5 and D10 sizes at 20 and 15.
        Assert.Equal((25d, 20d, 15d), (vm.FontSize, vm.FontSize_D5, vm.FontSize_D10));

        // Regular gives (15, 15, 5), so its D5 size equals the base size rather than being 5 less.
        foreach (var (size, sizes) in new[] { ("Medium", (20d, 15d, 10d)), ("Regular", (15d, 15d, 5d)) })
        {
            // The preference is changed behind the view model's back. CheckFontSizeCommand must
            // read it again to update the three sizes.
            phone.Preferences.Set(PreferencesConstants.AppFontSize.ToString(), size);
            await phone.InvokeAsync(() => vm.CheckFontSizeCommand.ExecuteAsync(null));
            Assert.Equal(sizes, (vm.FontSize, vm.FontSize_D5, vm.FontSize_D10));
        }
    }

    [Fact]
    public async Task DrawDatePopupSendsThePickedDateAndLogsItAndCancelClosesIt()
    {
        var phone = await StartAsync(SetupCompleted());
        await MainPageReadyAsync();
        var picked = new List<DateOnly>();
        // The handler is registered on the test object, so each GoToDrawMessage adds its date to
        // picked.
        WeakReferenceMessenger.Default.Register<GoToDrawMessage>(this, (_, message) => picked.Add(message.Value));
        var dates = new List<DateOnly> { new(2026, 12, 14), new(2026, 12, 7) };

        await phone.InvokeAsync(() => MopupService.Instance.PushAsync(new popDrawSelectionPage(dates, "ozlotto")));
        // The buttons keep the order of the list passed in and show dates as dd/MM/yyyy.
        Assert.Equal(new[] { "14/12/2026", "07/12/2026" },
            await OnMain(() => phone.Find<FlexLayout>("flexDrawDate").Children.Cast<Button>().Select(b => b.Text).ToArray()));
        await phone.TapAsync("07/12/2026");
        Assert.True(await Until(() => MopupService.Instance.PopupStack.Count == 0));
        Assert.Equal(new[] { new DateOnly(2026, 12, 7) }, picked);

        await phone.InvokeAsync(() => MopupService.Instance.PushAsync(new popDrawSelectionPage(dates, "ozlotto")));
        await phone.TapAsync("Cancel");
        Assert.True(await Until(() => MopupService.Instance.PopupStack.Count == 0));
        // Cancel closes the popup without sending, so the earlier pick is the only date.
        Assert.Single(picked);

        await phone.StopAsync();
        // The logged detail ends with the picked date in the same dd/MM/yyyy form.
        Assert.Contains(Store.UserActivities, a => a.ActivityType == "APP_DRAW_DATE_SELECT" && a.ActivityDetail.EndsWith(": 07/12/2026"));
    }

    [Fact]
    public async Task SecondMainPageShowsItsTabsHighlightsTheChosenOneAloneAndSetsUpAndLoadsOnAppearing()
    {
        var phone = await StartAsync(SetupCompleted());
        await MainPageReadyAsync();
        // A region no game list knows: the set-up's FailSafeCheck puts the default one back.
        phone.Preferences.Set(PreferencesConstants.SelectedRegion.ToString(), "Nowhere");

        await phone.InvokeAsync(() => Shell.Current.Navigation.PushAsync(new MainPageCV()));
        Assert.True(await Until(() => phone.CurrentPage is MainPageCV { BindingContext: MainPageViewModel { OZLOTTOs.Count: > 0 } }));
        Assert.Equal("New South Wales & ACT", phone.Preferences.Get<string>(PreferencesConstants.SelectedRegion.ToString(), null));

        var tabs = phone.Find<TabHostView>("thvStage");
        Assert.Equal(7, tabs.Tabs.Count);
        // Tapping index 2 and then index 1 checks both moving forward and moving back.
        foreach (var (name, index) in new[] { ("TotoTabItem", 2), ("MagnumTabItem", 1) })
        {
            await phone.TapAsync(name);
            Assert.Equal(index, tabs.SelectedIndex);
            // Only the selected tab is Gold and all seven others are Transparent, so the earlier
            // highlight is cleared.
            Assert.Equal(Enumerable.Range(0, 7).Select(i => i == index ? Colors.Gold : Colors.Transparent), tabs.Tabs.Select(t => t.BackgroundColor));
        }
    }

    [Fact]
    public async Task NextDrawConverterFormatsEachParameterAndItsChineseForm()
    {
        var phone = await StartAsync(SetupCompleted());
        var converter = new NextDrawConverter();
        const string jackpot = "Next Jackpot: $20 Million est\nNext Draw: Fri, 05 Jun 2026, 8.30PM";
        string Convert(object value, string parameter) => (string)converter.Convert(value, typeof(string), parameter, CultureInfo.CurrentCulture);

        // Each parameter gets one input. For example, jackpot takes "$20 Million" out of "Next
        // Jackpot: $20 Million est", and nextdrawdate4d returns the text after "Next Draw: ". Text
        // that is not a date is passed through as it is, an unknown parameter gives "NIL" and a
        // null value gives an empty string.
        var english = await OnMain(() => new[]
        {
            Convert(jackpot, "jackpot"), Convert(jackpot, "nextjackpotdrawdate"), Convert("2026-06-05", "drawdate4d"),
            Convert("Next Draw: Fri, 05 Jun 2026, 8.30PM", "nextdrawdate4d"), Convert("2026-06-05 14:07", "rnggenerateddate"),
            Convert("Next Draw: soon", "nextdrawdate4d"), Convert("someday", "drawdate4d"), Convert(jackpot, "other"), Convert(null, "jackpot"),
        });
        Assert.Equal(new[]
        {
            "$20 Million", "Fri, 05 Jun 2026, 8.30PM", "Fri, 05 Jun 2026", "Fri, 05 Jun 2026, 8.30PM", "Fri, 05 Jun 2026 02:07 PM",
            "soon", "someday", "NIL", "",
        }, english);

        var chinese = await OnMain(() =>
        {
            var culture = LocalizationResourceManager.Instance.CurrentCulture;
            // The culture is changed inside the main-thread call and restored in finally, so only
            // these four conversions run in zh-CN.
            LocalizationResourceManager.Instance.CurrentCulture = new CultureInfo("zh-CN");
            try
            {
                return new[]
                {
                    Convert(jackpot, "nextjackpotdrawdate"), Convert("2026-06-05", "drawdate4d"),
                    Convert("Next Draw: Fri, 05 Jun 2026, 8.30PM", "nextdrawdate4d"), Convert("2026-06-05 14:07", "rnggenerateddate"),
                };
            }
            finally
            {
                LocalizationResourceManager.Instance.CurrentCulture = culture;
            }
        });
        Assert.Equal(new[] { "星期五, 2026年6月5日, 8.30下午", "星期五, 2026年6月5日", "星期五, 2026年6月5日, 8.30下午", "星期五, 2026年6月5日 02:07 下午" }, chinese);
    }

    [Fact]
    public void StringConvertersCutAndHideAsTheirParametersSay()
    {
        var substring = new StringSubstringConverter();
        string Cut(string parameter) => (string)substring.Convert("20261205", typeof(string), parameter, CultureInfo.CurrentCulture);
        // With a single number the parameter is a start index. With "start,n" and a negative n,
        // that many characters are dropped from the end, so "4,-2" turns "1205" into "12".
        Assert.Equal(new[] { "1205", "2026", "12" }, new[] { Cut("4"), Cut("0,4"), Cut("4,-2") });
        Assert.Null(substring.Convert(null, typeof(string), "0,4", CultureInfo.CurrentCulture));

        var visible = new StringEmptyNullInvisibleControlConverter();
        // The masked "****" counts as empty, so like null and "" it hides the control.
        Assert.Equal(new object[] { false, false, false, true },
            new[] { null, "", "****", "Draw 1661" }.Select(v => visible.Convert(v, typeof(bool), null, CultureInfo.CurrentCulture)));
    }

    [Fact]
    public void RegionalConverterTellsWhetherTheRegionHasTheGame()
    {
        var converter = new RegionalLotteryGameExistanceConverter();
        // The region comes in as the single element of a multi-binding's values, and the game
        // comes in as the parameter.
        object Exists(object region, object game) => converter.Convert(new[] { region }, typeof(bool), game, CultureInfo.CurrentCulture);

        Assert.Equal(true, Exists("Queensland", "SaturdayGoldLotto"));
        Assert.Equal(false, Exists("Victoria", "SaturdayGoldLotto"));
        Assert.Equal(false, Exists("Nowhere", "OzLotto"));
        // An unknown region and a null region both answer false instead of throwing.
        Assert.Equal(false, Exists(null, "OzLotto"));
    }

    [Fact]
    public void PrizeNumberColorConverterColoursByAppResourcesPrizeNames()
    {
        var converter = new PrizeNumberColorConverter();
        var names = LocalizationResourceManager.Instance;
        object Colour(object value, string parameter) => converter.Convert(value, typeof(Color), parameter, CultureInfo.CurrentCulture);
        object Prize(string prize, string parameter, string number = "12345", string golden = "7") =>
            Colour(new LotteryWinningInformation { Prize = prize, Number = number, WinningNumber = "12349", Input_Golden_Number = golden, GoldenNumber = "7" }, parameter);

        // The upper-cased prize name still colours red, so the name comparison ignores case.
        Assert.Equal(Colors.Red, Prize(names["FirstPrize"].ToUpper(), "sabah88_lotto6,4"));
        Assert.Equal(Colors.Red, Prize(names["ElevenPrize"], "sabah88_lotto6,4"));
        // The same prize is red with ",4" but black with ",5", so the number after the comma
        // decides which prizes are coloured.
        Assert.Equal(Colors.Black, Prize(names["ElevenPrize"], "sabah88_lotto6,5"));
        Assert.Equal(Colors.Black, Prize(names["EighteenthPrize"], "sabah88_lotto5,2", number: "99349"));
        Assert.Equal(Colors.Red, Prize(names["ThirdPrize"], "sabah88_lotto6_bonus,4"));
        // For the bonus game, the entered golden number must match GoldenNumber "7". With "8" the
        // result falls back to black.
        Assert.Equal(Colors.Black, Prize(names["ThirdPrize"], "sabah88_lotto6_bonus,4", golden: "8"));
        Assert.Equal(Colors.Red, Prize(names["Prize_Jackpot_1st"], "magnum_gold,4"));
        // A plain string value is taken as the prize name for the "5d" game.
        Assert.Equal(Colors.Red, Colour("2nd Prize", "5d,1"));
        Assert.Equal(Colors.Black, Colour("4th Prize", "5d,1"));
        Assert.Null(Prize(names["FirstPrize"], "supreme,1"));
        // An unknown game or a parameter without its second part gives null rather than a colour.
        Assert.Null(Prize(names["FirstPrize"], "sabah88_lotto6"));
    }

    private async Task<MainPageViewModel> MainPageReadyAsync()
    {
        // The test waits for a MainPage whose view model is not busy and then settles, so the
        // commands under test run after the first load.
        Assert.True(await Until(() => Phone.CurrentPage is MainPage { BindingContext: MainPageViewModel { IsBusy: false } }));
        await Phone.SettleAsync(TimeSpan.FromSeconds(5));
        return (MainPageViewModel)Phone.CurrentPage.BindingContext;
    }
}
