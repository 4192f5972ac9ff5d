/*
 * End-to-end tests of the results screen, driven through the phone host against the shared server
 * store that each test reloads first. Every test goes through StartMainAsync, which starts a
 * set-up phone and waits for draw headers and a highlighted tab. The test then reads the screen
 * back through small helpers. Tabs and SelectedTab read the image buttons in gridMenuIcon,
 * Carousel reads cvLotteryPage, and Header and Numbers take label texts found after fixed caption
 * labels. Expected values come from the same store the server serves, through Newest and
 * Store.NextDraws, so a test can change the store after start-up and wait for the screen to pick
 * the change up.
 */
using Xunit;
using AULottery.NET8.Common.Models;
using AuLottery.Maui.Models.PushNotificationModel;
using AuLottery.Maui.Views;
using AuLottery.Maui.Views.MainResult;
using AuLottery.Maui.Views.MainResult.DivisionResult;
using AuLottery.Maui.Views.Settings;
using CommunityToolkit.Mvvm.Messaging;
using Mopups.Services;
using PhoneHost;

namespace AuLottery.Tests;

/// <summary>
/// The main results screen: tabs and results, more records, refresh, sort, prizes, a game named
/// by a notification and the rebuild after settings.
/// </summary>
public class MainScreenTests : AppTest
{
    public MainScreenTests(ServerFixture server) : base(server)
    {
    }

    [Fact]
    public async Task TabsShowEachGamesResultsAndChoosingOneMakesItCurrent()
    {
        // The default preferences are SetupCompleted(), so the region is New South Wales & ACT and
        // its first tab, Oz Lotto, is selected at index 0.
        var phone = await StartMainAsync();

        Assert.Equal(new[] { "ozlottobutton", "powerballbutton", "setforlifebutton", "saturdaylottobutton", "weekdaywindfallbutton", "lottostrikebutton" }, Tabs());
        Assert.Equal("0 of 6", Carousel());
        Assert.Equal("ozlottobutton", SelectedTab());
        var oz = Newest("OZLOTTO", 5).Cast<OzLotto>().ToList();
        Assert.Equal(oz.Select(d => $"Draw {d.DrawNumber}"), DrawLabels());
        // The first seven values are the winning numbers and the last three the supplementaries,
        // in the same order that Numbers() reads them from the screen.
        Assert.Equal(new[] { oz[0].WinningNumber1, oz[0].WinningNumber2, oz[0].WinningNumber3, oz[0].WinningNumber4, oz[0].WinningNumber5, oz[0].WinningNumber6, oz[0].WinningNumber7,
            oz[0].SupplementaryNumber1, oz[0].SupplementaryNumber2, oz[0].SupplementaryNumber3 }, Numbers());
        Assert.NotNull(phone.Find<Label>($"{oz[0].DrawDate}"));
        var next = Store.NextDraws.Single(n => n.LotteryGame == "OZLOTTO");
        var header = Header();
        Assert.True(Near(next, header[0]));
        Assert.Equal(new[] { $"Draw {next.NextDrawNumber}", next.PrizeAmount }, header[1..]);
        // Waiting up to five seconds for the countdown text to change proves that it ticks and is
        // not just drawn once.
        Assert.True(await Until(() => Header()[0] != header[0], 5));

        await phone.TapAsync("powerballbutton");

        Assert.True(await Until(() => phone.Find<Label>("Powerball") != null));
        Assert.Equal("powerballbutton", SelectedTab());
        Assert.Equal("1 of 6", Carousel());
        Assert.True(Near(Store.NextDraws.Single(n => n.LotteryGame == "POWERBALL"), Header()[0]));

        // This sets the carousel index directly, as a swipe would, and checks that the tab
        // highlight follows the page and not only a tap.
        await phone.InvokeAsync(() => phone.Find<PanCardView.CarouselView>("cvLotteryPage").SelectedIndex = 2);

        Assert.True(await Until(() => phone.FindAll<SetForLifeContentView>().Count == 1));
        Assert.Equal("setforlifebutton", SelectedTab());
    }

    [Fact]
    public async Task TabsFollowTheRegionAndItsGamesThatAreOn()
    {
        var preferences = SetupCompleted("Victoria");
        // The flag is set explicitly to false, so Super 66 is left out and exactly six Victorian
        // tabs remain.
        preferences["SUPER66"] = false;
        await StartMainAsync(preferences);

        Assert.Equal(new[] { "ozlottobutton", "powerballbutton", "setforlifebutton", "tattslottobutton", "weekdaywindfallbutton", "cash3button" }, Tabs());
        Assert.Equal("0 of 6", Carousel());
    }

    [Fact]
    public async Task AMissingOrPassedNextDrawShowsNil()
    {
        Store.NextDraws.RemoveAll(n => n.LotteryGame == "OZLOTTO");
        // One second in the past counts as passed, so Powerball shows NIL for the countdown like a
        // game with no next draw at all.
        Store.NextDraws.Single(n => n.LotteryGame == "POWERBALL").NextDrawDateTimeUTC = DateTime.UtcNow.AddSeconds(-1);
        var phone = await StartMainAsync();

        Assert.Equal(new[] { "NIL", "Draw NIL", "NIL" }, Header());

        await phone.TapAsync("powerballbutton");

        Assert.True(await Until(() => phone.Find<Label>("Powerball") != null));
        Assert.Equal("NIL", Header()[0]);
    }

    [Fact]
    public async Task TheCountdownShowsDaysHoursMinutesAndSeconds()
    {
        // 93810 s is 86400 + 7200 + 180 + 30, so the text starts at "1d 2h 3m 30s". Only the
        // seconds may have ticked down by the time it is read, which is why they are matched with
        // \d+.
        Store.NextDraws.Single(n => n.LotteryGame == "OZLOTTO").NextDrawDateTimeUTC = DateTime.UtcNow.AddSeconds(93810);
        await StartMainAsync();

        Assert.Matches(@"^1d 2h 3m \d+s$", Header()[0]);
    }

    [Fact]
    public async Task MoreRecordsAppendsTheNextFiveOlderDrawsUntilTheEnd()
    {
        var phone = await StartMainAsync();

        await phone.TapAsync("More records");
        Assert.True(await Until(() => DrawLabels().Count == 10));
        Assert.Equal(Newest("OZLOTTO", 10).Select(d => $"Draw {d.DrawNumber}"), DrawLabels());

        await phone.TapAsync("More records");
        // The second tap stops at 12 rather than 15, so only two older draws were left. The third
        // tap must then add nothing, leaving the list equal to every draw of the game.
        Assert.True(await Until(() => DrawLabels().Count == 12));
        await phone.TapAsync("More records");
        await phone.SettleAsync(TimeSpan.FromSeconds(5));
        Assert.Equal(Newest("OZLOTTO", 20).Select(d => $"Draw {d.DrawNumber}"), DrawLabels());
    }

    [Fact]
    public async Task RefreshAndPullToRefreshReloadAllGames()
    {
        var phone = await StartMainAsync();
        await phone.TapAsync("More records");
        Assert.True(await Until(() => DrawLabels().Count == 10));
        // These prizes change only on the server after start-up, so seeing them on screen proves a
        // reload took place.
        Store.NextDraws.Single(n => n.LotteryGame == "OZLOTTO").PrizeAmount = "$31 Million";
        Store.NextDraws.Single(n => n.LotteryGame == "POWERBALL").PrizeAmount = "$51 Million";

        await phone.TapAsync("refresh_white");

        // Refresh also cuts the list back to the first five draws, dropping the extra page loaded
        // by More records.
        Assert.True(await Until(() => Header()[2] == "$31 Million" && DrawLabels().Count == 5));
        await phone.TapAsync("powerballbutton");
        Assert.True(await Until(() => Header()[2] == "$51 Million"));

        Store.NextDraws.Single(n => n.LotteryGame == "POWERBALL").PrizeAmount = "$52 Million";
        // Setting IsRefreshing stands in for the pull gesture. The wait also requires the spinner
        // to be cleared afterwards.
        await phone.InvokeAsync(() => phone.Find<RefreshView>().IsRefreshing = true);

        Assert.True(await Until(() => Header()[2] == "$52 Million" && !phone.Find<RefreshView>().IsRefreshing));
    }

    [Fact]
    public async Task SortOrdersTheNumbersAndPressingAgainRestoresTheDrawnOrder()
    {
        var phone = await StartMainAsync();
        var drawn = Numbers();

        await phone.TapAsync("sort_white");

        Assert.True(await Until(() => !Numbers().SequenceEqual(drawn)));
        await phone.SettleAsync(TimeSpan.FromSeconds(2));
        // The winning numbers and the supplementaries are sorted separately and compared as
        // integers, so "10" comes after "9".
        Assert.Equal(drawn[..7].OrderBy(int.Parse), Numbers()[..7]);
        Assert.Equal(drawn[7..].OrderBy(int.Parse), Numbers()[7..]);

        await phone.TapAsync("sort_white");

        Assert.True(await Until(() => Numbers().SequenceEqual(drawn)));
    }

    [Fact]
    public async Task PrizesShowsTheGamesDivisionsAndCloseClosesThem()
    {
        var phone = await StartMainAsync();
        // Oz Lotto's newest draw is the one whose Prizes button is found first. Its division 1
        // amount is shown with a "$ " prefix.
        var oz = (OzLotto)Newest("OZLOTTO", 1)[0];

        await phone.TapAsync("Prizes");

        Assert.True(await Until(() => MopupService.Instance.PopupStack.OfType<popDivisionPage>().Any()));
        await phone.SettleAsync(TimeSpan.FromSeconds(2));
        Assert.Equal(new[] { "1", "2", "3", "4", "5", "6", "7" }, DivisionRows());
        Assert.NotNull(phone.Find<Label>($"$ {oz.Division_1_PrizeAmount}"));

        await phone.TapAsync("Close");

        Assert.True(await Until(() => MopupService.Instance.PopupStack.Count == 0));
    }

    [Fact]
    public async Task PowerballPrizesAlertWhileDividendsAreNotReadyAndShowEightRowsOnceTheyAre()
    {
        var phone = await StartMainAsync();
        await phone.TapAsync("powerballbutton");
        Assert.True(await Until(() => phone.Find<Label>("Powerball") != null));

        await phone.TapAsync("Prizes");

        Assert.True(await Until(() => phone.Alerts.Any(a => a.Message == "Dividends are not yet available.")));
        Assert.Empty(MopupService.Instance.PopupStack.OfType<popDivisionPage>());

        // The draw before has its dividends: Powerball has no case of its own, so no row is hidden.
        await phone.InvokeAsync(() => ((IButton)phone.FindAll<Button>().Where(b => b.Text == "Prizes").ElementAt(1)).Clicked());
        Assert.True(await Until(() => DivisionRows().Count > 0));
        Assert.Equal(new[] { "1", "2", "3", "4", "5", "6", "7", "8" }, DivisionRows());
    }

    [Fact]
    public async Task ANotifiedGameIsSelectedAndRefreshed()
    {
        var phone = await StartMainAsync();
        Store.NextDraws.Single(n => n.LotteryGame == "POWERBALL").PrizeAmount = "$51 Million";

        // The message is sent on the main thread, as a notification arriving in the running app
        // would send it. The test checks that it both selects the tab and reloads the prize.
        await phone.InvokeAsync(() => WeakReferenceMessenger.Default.Send(new PushNotificationReceived("powerball")));

        Assert.True(await Until(() => SelectedTab() == "powerballbutton" && Header()[2] == "$51 Million"));
        Assert.Equal("1 of 6", Carousel());
    }

    [Fact]
    public async Task ComingBackFromChangedSettingsRebuildsTabsAndResults()
    {
        var preferences = SetupCompleted();
        foreach (var game in new[] { "OZLOTTO", "POWERBALL", "SETFORLIFE", "SATURDAYLOTTO", "WEEKDAYWINDFALL", "LOTTOSTRIKE" })
            preferences[game] = true;
        var phone = await StartMainAsync(preferences);
        Store.NextDraws.Single(n => n.LotteryGame == "OZLOTTO").PrizeAmount = "$31 Million";

        await phone.TapAsync("settings");
        Assert.True(await Until(() => phone.CurrentPage is SettingPage));
        await phone.TapAsync("Powerball");
        await phone.TapAsync("Back");

        // The prize was changed after start-up, so the new text shows that the results were
        // reloaded as well as the tabs rebuilt.
        Assert.True(await Until(() => phone.CurrentPage is MainPage && Tabs().Count == 5 && Header()[2] == "$31 Million"));
        Assert.Equal(new[] { "ozlottobutton", "setforlifebutton", "saturdaylottobutton", "weekdaywindfallbutton", "lottostrikebutton" }, Tabs());
        Assert.Equal("0 of 5", Carousel());
    }

    private async Task<Phone> StartMainAsync(Dictionary<string, object> preferences = null)
    {
        var phone = await StartAsync(preferences ?? SetupCompleted());
        // A tab counts as selected only once its background is Gold. The five-second settle then
        // lets late layout finish before assertions read the screen.
        Assert.True(await Until(() => phone.FindAll<DrawHeaderView>().Count > 0 && SelectedTab() != null));
        await phone.SettleAsync(TimeSpan.FromSeconds(5));
        return phone;
    }

    /// <summary>
    /// This orders by draw number, newest first. When the game has fewer draws than count, it
    /// returns all of them.
    /// </summary>
    private List<LottoBase> Newest(string game, int count) => Store.DrawsOf(game).OrderByDescending(d => d.DrawNumber).Take(count).ToList();

    private List<ImageButton> TabButtons() => Phone.Find<Grid>("gridMenuIcon").Children.Cast<ImageButton>().ToList();

    private List<string> Tabs() => TabButtons().Select(b => ((FileImageSource)b.Source).File).ToList();

    /// <summary>
    /// SingleOrDefault returns null while no tab is Gold yet, and it throws if two tabs are Gold at
    /// once.
    /// </summary>
    private string SelectedTab() => TabButtons().Where(b => Colors.Gold.Equals(b.BackgroundColor)).Select(b => ((FileImageSource)b.Source).File).SingleOrDefault();

    private string Carousel()
    {
        var carousel = Phone.Find<PanCardView.CarouselView>("cvLotteryPage");
        // For example, "1 of 6" means the second of six pages.
        return $"{carousel.SelectedIndex} of {carousel.ItemsSource.Cast<object>().Count()}";
    }

    private List<string> Texts() => Phone.FindAll<Label>().Select(l => l.Text).ToList();

    /// <summary>The "Draw n" headers of the shown draws.</summary>
    private List<string> DrawLabels() => Phone.FindAll<DrawHeaderView>().Select(h => $"Draw {h.DrawNumber}").ToList();

    /// <summary>The winning then supplementary numbers of the newest draw shown.</summary>
    private string[] Numbers()
    {
        var texts = Texts();
        int winning = texts.IndexOf("Winning Numbers"), supplementary = texts.IndexOf("Supplementary Numbers");
        // Each header is assumed to be present. If one were missing, IndexOf would give -1 and
        // Skip(0) would take labels from the start of the screen.
        return texts.Skip(winning + 1).Take(7).Concat(texts.Skip(supplementary + 1).Take(3)).ToArray();
    }

    /// <summary>The division numbers shown in the divisions popup.</summary>
    private static List<string> DivisionRows() => MopupService.Instance.PopupStack.OfType<popDivisionPage>().SelectMany(p => p.GetVisualTreeDescendants()).OfType<Label>()
        .Where(l => l.IsVisible && Grid.GetColumn(l) == 0 && Grid.GetRow(l) > 0).Select(l => l.Text).ToList();

    /// <summary>The countdown, next draw number and prize of the shown game.</summary>
    private string[] Header()
    {
        var texts = Texts();
        int at = texts.IndexOf("Next draw in");
        // An array of three nulls stands for a missing header, so callers can index [0] to [2]
        // without a bounds check.
        return at < 0 ? new string[3] : texts.Skip(at + 1).Take(3).ToArray();
    }

    /// <summary>The time a countdown text ("1d 2h 3m 4s") stands for.</summary>
    private static TimeSpan Remaining(string countdown) => countdown.Split(' ').Aggregate(TimeSpan.Zero, (sum, part) => sum + part[^1] switch
    {
        'd' => TimeSpan.FromDays(int.Parse(part[..^1])),
        'h' => TimeSpan.FromHours(int.Parse(part[..^1])),
        'm' => TimeSpan.FromMinutes(int.Parse(part[..^1])),
        _ => TimeSpan.FromSeconds(int.Parse(part[..^1])),
    });

    /// <summary>
    /// The countdown is re-read into a span. It must match the stored draw time minus now to within
    /// three seconds, which covers the whole seconds shown and the delay in reading them.
    /// </summary>
    private static bool Near(NextDraw next, string countdown) => Math.Abs((next.NextDrawDateTimeUTC!.Value - DateTime.UtcNow - Remaining(countdown)).TotalSeconds) < 3;
}
