/*
 * Loads lottery tab views on demand, shows the app info popup, and runs a timed prompt that asks
 * the user to rate the app. LoaderViews takes an index into LotteryDV and loads the lazy view at
 * that index once. The rating flow starts with the RateAppTimer command: its timer handler reads
 * and updates stored preferences and, after enough runs, sends ShowRatingPage to the UI
 * dispatcher. Info and the timer handler both check the shared IsBusy flag, so a tick that lands
 * while a command is busy does nothing. LoadNextBatchRecords passes paging requests on to
 * LoadMoreItems.
 */
using AuLottery.Maui.Services;
using AuLottery.Maui.Views;
using AuLottery.Maui.Views.CommonControl;
using Plugin.Maui.AppRating;
using AuLottery.Maui.Views.MainResult;
using CommunityToolkit.Maui.Converters;
using CommunityToolkit.Mvvm.Input;
using MetroLog.Maui;
using Mopups.Pages;
using Mopups.Services;
using System.Diagnostics.CodeAnalysis;
using System.Text.Json;
using System.Timers;
namespace AuLottery.Maui.ViewModels;
public partial class MainPageViewModel : BaseVM
{
    #region Lazy Views

    /// <summary>
    /// Finds the view at position value in LotteryDV. If that view is one of the CustomLazyView
    /// wrappers listed below and has not loaded yet, the method awaits its LoadViewAsync. Non-lazy
    /// views, other wrapper types and indexes past the end are left alone, so calling this again
    /// for a tab that has already loaded does nothing.
    /// </summary>
    private async Task LoaderViews(int value)
    {
        // Bounds check: with three views, value 2 passes (3 - 1 >= 2) and value 3 is skipped.
        if (LotteryDV.Count > 0 && LotteryDV.Count - 1 >= value)
        {
            // GetType returns the exact runtime type, so each branch below matches one closed
            // generic wrapper and nothing derived from it.
            var viewType = LotteryDV[value].GetType();

            if (viewType == typeof(CustomLazyView<OzLottoContentView>))
            {
                // The pattern match gives a typed variable for the call, and HasLazyViewLoaded
                // stops a second load of the same view.
                if (LotteryDV[value] is CustomLazyView<OzLottoContentView> lazyView
                 && !lazyView.HasLazyViewLoaded)
                {
                    // ConfigureAwait(false) lets the rest of the method resume off the UI thread;
                    // nothing after this await touches the UI.
                    await lazyView.LoadViewAsync().ConfigureAwait(false);
                }
            }
            else if (viewType == typeof(CustomLazyView<PowerballContentView>))
            {
                if (LotteryDV[value] is CustomLazyView<PowerballContentView> lazyView
                && !lazyView.HasLazyViewLoaded)
                {
                    await lazyView.LoadViewAsync().ConfigureAwait(false);
                }
            }
            else if (viewType == typeof(CustomLazyView<SaturdayLottoContentView>))
            {
                if (LotteryDV[value] is CustomLazyView<SaturdayLottoContentView> lazyView
                 && !lazyView.HasLazyViewLoaded)
                {
                    await lazyView.LoadViewAsync().ConfigureAwait(false);
                }
            }
            else if (viewType == typeof(CustomLazyView<MondayLottoContentView>))
            {
                if (LotteryDV[value] is CustomLazyView<MondayLottoContentView> lazyView
                 && !lazyView.HasLazyViewLoaded)
                {
                    await lazyView.LoadViewAsync().ConfigureAwait(false);
                }
            }
            else if (viewType == typeof(CustomLazyView<WednesdayLottoContentView>))
            {
                if (LotteryDV[value] is CustomLazyView<WednesdayLottoContentView> lazyView
                && !lazyView.HasLazyViewLoaded)
                {
                    await lazyView.LoadViewAsync().ConfigureAwait(false);
                }
            }
            else if (viewType == typeof(CustomLazyView<MillionaireMedleyContentView>))
            {
                if (LotteryDV[value] is CustomLazyView<MillionaireMedleyContentView> lazyView
                 && !lazyView.HasLazyViewLoaded)
                {
                    await lazyView.LoadViewAsync().ConfigureAwait(false);
                }
            }
            else if (viewType == typeof(CustomLazyView<SetForLifeContentView>))
            {
                if (LotteryDV[value] is CustomLazyView<SetForLifeContentView> lazyView
                && !lazyView.HasLazyViewLoaded)
                {
                    await lazyView.LoadViewAsync().ConfigureAwait(false);
                }
            }
            else if (viewType == typeof(CustomLazyView<Cash3ContentView>))
            {
                if (LotteryDV[value] is CustomLazyView<Cash3ContentView> lazyView
                && !lazyView.HasLazyViewLoaded)
                {
                    await lazyView.LoadViewAsync().ConfigureAwait(false);
                }
            }
            else if (viewType == typeof(CustomLazyView<Super66ContentView>))
            {
                if (LotteryDV[value] is CustomLazyView<Super66ContentView> lazyView
                 && !lazyView.HasLazyViewLoaded)
                {
                    await lazyView.LoadViewAsync().ConfigureAwait(false);
                }
            }
            else if (viewType == typeof(CustomLazyView<LottoStrikeContentView>))
            {
                if (LotteryDV[value] is CustomLazyView<LottoStrikeContentView> lazyView
                 && !lazyView.HasLazyViewLoaded)
                {
                    await lazyView.LoadViewAsync().ConfigureAwait(false);
                }
            }
        }
    }
    #endregion


    #region - Commands -

    /// <summary>
    /// Opens the app info popup and passes AppRating to it. The IsBusy check drops taps while
    /// another command is still running, and the finally block clears the flag once the push call
    /// returns or fails.
    /// </summary>
    [RelayCommand]
    private async Task Info()
	{
		//if is busy
		if (IsBusy)
			return;
		try
		{
			IsBusy = true;
            var firstPage = new popAppInfoPage(AppRating);
            await MopupService.Instance.PushAsync(firstPage, true);
        }
		catch (Exception ex)
		{
            // Failures are reported through Util.HandleError with the tag "info" rather than
            // escaping the command.
            await Util.HandleError(ex, "info");
        }
		finally
		{
			IsBusy = false;
		}
	}

    /// <summary>
    /// Sets the rating timer to 5000 ms (five seconds) and attaches the tick handler. The timer
    /// starts only if the user has neither declined nor already rated the app; otherwise it is
    /// stopped. The handler stops the timer on its first tick that is not skipped because IsBusy is
    /// set.
    /// </summary>
    [RelayCommand]
    private async Task RateAppTimer()
    {
        RateTimer.Interval = 5000;
        RateTimer.Elapsed += AppRateTimer_Elapsed;

        if (!Preferences.Get(PreferencesConstants.ApplicationDoNotVote.ToString(), false)
        && !Preferences.Get(PreferencesConstants.ApplicationRated.ToString(), false))
        {
            RateTimer.Start();
        }
        else
        {
            RateTimer.Stop();
        }
    }

    /// <summary>
    /// Runs on each timer tick. If IsBusy is set it returns without stopping the timer. Otherwise
    /// it stops the timer, rereads both opt-out flags, and either shows the rating page or
    /// increases the stored run counter.
    /// </summary>
    private void AppRateTimer_Elapsed(object? sender, ElapsedEventArgs e)
    {
        if (IsBusy)
        {
            return;
        }
        try
        {
            RateTimer.Stop();

            // The flags are read again here because they can change between RateAppTimer starting
            // the timer and this tick.
            var isDoNotVote = Preferences.Get(PreferencesConstants.ApplicationDoNotVote.ToString(), false);
            var isVoted = Preferences.Get(PreferencesConstants.ApplicationRated.ToString(), false);

            if (!isDoNotVote && !isVoted)
            {
                // Once the stored counter reaches 8, the rating page is shown instead of counting
                // further. With no stored value, this check reads 0 while the increment below
                // reads 1, so the first value written is 2.
                if (Preferences.Get(PreferencesConstants.ApplicationRateCounter.ToString(), 0) >= 8)
                {
                    // The Elapsed event can be raised off the UI thread, so showing the rating
                    // page is sent to the app's UI dispatcher.
                    Application.Current!.Dispatcher.Dispatch(async () => await ShowRatingPage().ConfigureAwait(false));
                }
                else
                {
                    int val = Preferences.Get(PreferencesConstants.ApplicationRateCounter.ToString(), 1);
                    val++;

                    Preferences.Set(PreferencesConstants.ApplicationRateCounter.ToString(), val);
                }
            }
        }
        catch (Exception ex)
        {
            // The HandleError task is not awaited because this handler is a synchronous void
            // method.
            Util.HandleError(ex).ConfigureAwait(false);
        }
    }

    /// <summary>
    /// Passes the game name from the view to LoadMoreItems, which fetches and appends the next page
    /// of draws.
    /// </summary>
    [RelayCommand]
    private async Task LoadNextBatchRecords(string lotteryGame)
    {
        await LoadMoreItems(lotteryGame);
    }

}
    #endregion
