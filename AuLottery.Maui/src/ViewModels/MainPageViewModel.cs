/*
 * Backs the main results page: per-game on/off settings, next-draw numbers and dates, result
 * collections for the views, and a one-second countdown to the current game's next draw. The
 * AppearingEvent command starts the countdown timer, and DisappearingEvent or Dispose stops it.
 * Each tick stores a fresh remaining-time string through
 * CurrentLotteryGame_NextDrawDate_RemainingTimeSpan, so bound views re-read it. The constructor
 * wires the command properties to the Execute methods and subscribes to PushNotificationReceived
 * messages. Their handler returns to the root page, sets SelectedViewModelIndex to the matching
 * entry of LotteryDV and reloads the results.
 */
using System.Collections.ObjectModel;
using System.CodeDom.Compiler;
using AULottery.NET8.Common.Models;
using AuLottery.Maui.Models;
using System.Windows.Input;
using System.Collections.Generic;
using System.Net.Http.Json;
using System.Timers;
using System;
using System.Linq;
using System.Threading.Tasks;
using AuLottery.Maui.Models.PushNotificationModel;
using AuLottery.Maui.Services;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Storage;
using MvvmHelpers;
using Newtonsoft.Json;
using Plugin.Maui.AppRating;
using Plugin.StoreReview;
using AuLottery.Maui.Views;
using AuLottery.Maui.Views.MainResult;
using Timer = System.Timers.Timer;

namespace AuLottery.Maui.ViewModels;

public partial class MainPageViewModel : BaseVM
{
    // AppRating instance
    [ObservableProperty]
    IAppRating _appRating;

    /// <summary>
    /// The page
    /// </summary>
    private readonly Page Page;

    /// <summary>
    /// The timer
    /// </summary>
    private Timer _timer;

    private int selectedViewModelIndex;

    #region Commands
    /// <summary>
    /// NavigatePageCommand, GetLatestResultCommand, RefreshLatestResultCommand and
    /// SetupControlCommand are created in the constructor. NavigatePageCommand passes its command
    /// parameter on as the navigation target.
    /// </summary>
    public ICommand NavigatePageCommand { get; }
    public ICommand GetLatestResultCommand { get; }
    public ICommand RefreshLatestResultCommand { get; }
    public ICommand GenerateRandomNumberCommand { get; }
    public ICommand SetupControlCommand { get; }
    #endregion

    /// <summary>
    /// Gets or sets the index of the selected lottery view.
    /// </summary>
    public int SelectedViewModelIndex
    {
        get
        {
            return selectedViewModelIndex;
        }
        set
        {
            // Setting the current value again skips SelectTabButton but still raises
            // PropertyChanged, because that call sits outside the if. Setting -1 stores it without
            // calling SelectTabButton.
            if (SelectedViewModelIndex != value)
            {
                selectedViewModelIndex = value;
                if (selectedViewModelIndex != -1)
                {
                    SelectTabButton(selectedViewModelIndex, "svmi");
                }
            }
            OnPropertyChanged(nameof(SelectedViewModelIndex));
        }
    }

    #region Lottery Preferences
    /// <summary>
    /// None of these game switches has a field. The getter reads Preferences under the enum
    /// member's name and the setter writes it back, so the choice lasts across restarts. The setter
    /// writes and notifies even when the value is unchanged. Unset keys default to true, except
    /// MONDAYLOTTO and WEDNESDAYLOTTO, which default to false.
    /// </summary>
    public bool OZLOTTO
    {
        get => Preferences.Get(PreferencesConstants.OZLOTTO.ToString(), true);
        set
        {
            Preferences.Set(PreferencesConstants.OZLOTTO.ToString(), value);
            OnPropertyChanged(nameof(OZLOTTO));
        }
    }

    public bool POWERBALL
    {
        get => Preferences.Get(PreferencesConstants.POWERBALL.ToString(), true);
        set
        {
            Preferences.Set(PreferencesConstants.POWERBALL.ToString(), value);
            OnPropertyChanged(nameof(POWERBALL));
        }
    }

    public bool MONDAYLOTTO
    {
        get => Preferences.Get(PreferencesConstants.MONDAYLOTTO.ToString(), false);
        set
        {
            Preferences.Set(PreferencesConstants.MONDAYLOTTO.ToString(), value);
            OnPropertyChanged(nameof(MONDAYLOTTO));
        }
    }

    public bool WEDNESDAYLOTTO
    {
        get => Preferences.Get(PreferencesConstants.WEDNESDAYLOTTO.ToString(), false);
        set
        {
            Preferences.Set(PreferencesConstants.WEDNESDAYLOTTO.ToString(), value);
            OnPropertyChanged(nameof(WEDNESDAYLOTTO));
        }
    }

    public bool SATURDAYLOTTO
    {
        get => Preferences.Get(PreferencesConstants.SATURDAYLOTTO.ToString(), true);
        set
        {
            Preferences.Set(PreferencesConstants.SATURDAYLOTTO.ToString(), value);
            OnPropertyChanged(nameof(SATURDAYLOTTO));
        }
    }

    public bool SATURDAYXLOTTO
    {
        get => Preferences.Get(PreferencesConstants.SATURDAYXLOTTO.ToString(), true);
        set
        {
            Preferences.Set(PreferencesConstants.SATURDAYXLOTTO.ToString(), value);
            OnPropertyChanged(nameof(SATURDAYXLOTTO));
        }
    }

    public bool SATURDAYGOLDLOTTO
    {
        get => Preferences.Get(PreferencesConstants.SATURDAYGOLDLOTTO.ToString(), true);
        set
        {
            Preferences.Set(PreferencesConstants.SATURDAYGOLDLOTTO.ToString(), value);
            OnPropertyChanged(nameof(SATURDAYGOLDLOTTO));
        }
    }

    public bool TATTSLOTTO
    {
        get => Preferences.Get(PreferencesConstants.TATTSLOTTO.ToString(), true);
        set
        {
            Preferences.Set(PreferencesConstants.TATTSLOTTO.ToString(), value);
            OnPropertyChanged(nameof(TATTSLOTTO));
        }
    }

    public bool SETFORLIFE
    {
        get => Preferences.Get(PreferencesConstants.SETFORLIFE.ToString(), true);
        set
        {
            Preferences.Set(PreferencesConstants.SETFORLIFE.ToString(), value);
            OnPropertyChanged(nameof(SETFORLIFE));
        }
    }

    public bool MILLIONAIREMEDLEY
    {
        get => Preferences.Get(PreferencesConstants.MILLIONAIREMEDLEY.ToString(), true);
        set
        {
            Preferences.Set(PreferencesConstants.MILLIONAIREMEDLEY.ToString(), value);
            OnPropertyChanged(nameof(MILLIONAIREMEDLEY));
        }
    }

    public bool WEEKDAYWINDFALL
    {
        get => Preferences.Get(PreferencesConstants.WEEKDAYWINDFALL.ToString(), true);
        set
        {
            Preferences.Set(PreferencesConstants.WEEKDAYWINDFALL.ToString(), value);
            OnPropertyChanged(nameof(WEEKDAYWINDFALL));
        }
    }

    public bool SUPER66
    {
        get => Preferences.Get(PreferencesConstants.SUPER66.ToString(), true);
        set
        {
            Preferences.Set(PreferencesConstants.SUPER66.ToString(), value);
            OnPropertyChanged(nameof(SUPER66));
        }
    }

    public bool CASH3
    {
        get => Preferences.Get(PreferencesConstants.CASH3.ToString(), true);
        set
        {
            Preferences.Set(PreferencesConstants.CASH3.ToString(), value);
            OnPropertyChanged(nameof(CASH3));
        }
    }

    public bool LOTTOSTRIKE
    {
        get => Preferences.Get(PreferencesConstants.LOTTOSTRIKE.ToString(), true);
        set
        {
            Preferences.Set(PreferencesConstants.LOTTOSTRIKE.ToString(), value);
            OnPropertyChanged(nameof(LOTTOSTRIKE));
        }
    }
    #endregion

    #region Date Check Next Draw Date
    /// <summary>
    /// Builds the remaining time text until the given UTC draw date.
    /// </summary>
    public string RemainingTime(DateTime nextDrawDateTimeUtc)
    {
        TimeZoneInfo localZone = TimeZoneInfo.Local;
        // The draw time is treated as UTC and moved to the local zone before the local now is
        // subtracted. ConvertTimeFromUtc throws an ArgumentException for a value whose Kind is
        // Local.
        TimeSpan remaining = TimeZoneInfo.ConvertTimeFromUtc(nextDrawDateTimeUtc, localZone) - DateTime.Now;
        // A draw time that is now or already past gives NIL.
        if (remaining.TotalSeconds <= 0)
        {
            return "NIL";
        }

        int days = remaining.Days;
        int hours = remaining.Hours;
        int minutes = remaining.Minutes;
        int seconds = remaining.Seconds;

        // Each unit is added only when it is non-zero, and fractions of a second are dropped. For
        // example, 1 day, 0 hours, 5 minutes and 0.7 seconds gives "1d 5m". A span under one
        // second, such as 0.4 seconds, passes the check above but yields an empty string.
        var parts = new List<string>();
        if (days > 0)
        {
            parts.Add($"{days}d");
        }
        if (hours > 0)
        {
            parts.Add($"{hours}h");
        }
        if (minutes > 0)
        {
            parts.Add($"{minutes}m");
        }
        if (seconds > 0)
        {
            parts.Add($"{seconds}s");
        }
        return string.Join(" ", parts);
    }

    /// <summary>
    /// Gets or sets the current lottery game next draw date time span.
    /// </summary>
    /// <value>
    /// The current lottery game next draw date time span.
    /// </value>
    public string CurrentLotteryGame_NextDrawDate_RemainingTimeSpan
    {
        // The getter ignores the backing field and recomputes from CurrentLotteryGame_NextDrawDate
        // on every read. The setter raises PropertyChanged only when the new text differs from the
        // last text stored, so a run of NIL ticks notifies once.
        get
        {
            return RemainingTime(CurrentLotteryGame_NextDrawDate);
        }
        set
        {
            if (currentLotteryGame_NextDrawDate_RemainingTimeSpan != value)
            {
                currentLotteryGame_NextDrawDate_RemainingTimeSpan = value;
                OnPropertyChanged(nameof(CurrentLotteryGame_NextDrawDate_RemainingTimeSpan));
            }
        }
    }

    /// <summary>
    /// The toolkit generates a public property from each field with its first letter upper-cased,
    /// such as OZLOTTO_NextDrawNumber, and that property raises PropertyChanged when set to a
    /// different value.
    /// </summary>
    [ObservableProperty] private string oZLOTTO_NextDrawNumber;
    [ObservableProperty] private string pOWERBALL_NextDrawNumber;
    [ObservableProperty] private string mONDAYLOTTO_NextDrawNumber;
    [ObservableProperty] private string wEDNESDAYLOTTO_NextDrawNumber;
    [ObservableProperty] private string sATURDAYLOTTO_NextDrawNumber;
    [ObservableProperty] private string mILLIONAIREMEDLEY_NextDrawNumber;
    [ObservableProperty] private string sETFORLIFE_NextDrawNumber;
    [ObservableProperty] private string sUPER66_NextDrawNumber;
    [ObservableProperty] private string cASH3_NextDrawNumber;
    [ObservableProperty] private string lOTTOSTRIKE_NextDrawNumber;

    /// <summary>
    /// Setting CurrentLotteryGame_NextDrawDate does not notify the remaining-time property; the new
    /// date shows on the next timer tick.
    /// </summary>
    [ObservableProperty] private DateTime currentLotteryGame_NextDrawDate;
    [ObservableProperty] private DateTime oZLOTTO_NextDrawDate;
    [ObservableProperty] private DateTime pOWERBALL_NextDrawDate;
    [ObservableProperty] private DateTime mONDAYLOTTO_NextDrawDate;
    [ObservableProperty] private DateTime wEDNESDAYLOTTO_NextDrawDate;

    /// <summary>
    /// Holds the last text pushed by the timer and is used only for the change test in the setter
    /// above.
    /// </summary>
    private string currentLotteryGame_NextDrawDate_RemainingTimeSpan;
    #endregion

    // Collections
    public ObservableRangeCollection<OzLotto> OZLOTTOs { get; set; } = new();
    public ObservableRangeCollection<PowerBall> POWERBALLs { get; set; } = new();
    public ObservableRangeCollection<SaturdayLotto> SATURDAYLOTTOs { get; set; } = new();
    public ObservableRangeCollection<MondayLotto> MONDAYLOTTOs { get; set; } = new();
    public ObservableRangeCollection<WednesdayLotto> WEDNESDAYLOTTOs { get; set; } = new();
    public ObservableRangeCollection<SetForLife> SETFORLIFEs { get; set; } = new();
    public ObservableRangeCollection<MillionaireMedley> MILLIONAIREMEDLEYs { get; set; } = new();
    public ObservableRangeCollection<Super66> SUPER66s { get; set; } = new();
    public ObservableRangeCollection<Cash3> CASH3s { get; set; } = new();
    public ObservableRangeCollection<LottoStrike> LOTTOSTRIKEs { get; set; } = new();
    public ObservableRangeCollection<NextDraw> NEXTDRAWs { get; set; } = new();

    /// <summary>
    /// Guards _timer across StartCountdownTimer, StopCountdownTimer and the Elapsed handler, which
    /// System.Timers.Timer raises on thread-pool threads.
    /// </summary>
    private readonly object _timerLock = new object();

    public Timer RateTimer = new Timer();

    // Fields
    private bool isLoadingMore = false;

    /// <summary>
    /// Initializes a new instance of the <see cref="MainPageViewModel"/> class.
    /// </summary>
    public MainPageViewModel(Page page)
    {
        try
        {
            this.Page = page;

            // WeakReferenceMessenger holds this instance weakly, so this registration on its own
            // does not keep the view model alive. HandleShowLottery runs for each
            // PushNotificationReceived sent on Default.
            WeakReferenceMessenger.Default.Register<PushNotificationReceived>(this, HandleShowLottery);

            NavigatePageCommand = new Command((sender) => ExecuteNavigatePageCommand(sender));
            GetLatestResultCommand = new Command(async () => await ExecuteGetLatestResultCommand().ConfigureAwait(false));
            // The lambda awaits nothing: it starts the async void refresh and returns at once.
            RefreshLatestResultCommand = new Command(async () => ExecuteRefreshLatestResultCommand());
            SetupControlCommand = new Command(async () => await ExecuteSetupControlCommand());
        }
        catch (Exception ex)
        {
            // Any exception during setup is passed to Util.HandleError on a thread-pool thread
            // without being awaited, so it never escapes the constructor.
            _ = Task.Run(async () => await Util.HandleError(ex, "MainPageViewModel"));
        }
    }

    #region Timer Methods
    /// <summary>
    /// Starts the countdown timer.
    /// </summary>
    private void StartCountdownTimer()
    {
        lock (_timerLock)
        {
            // StopCountdownTimer takes the same lock again, which works because a C# lock can be
            // re-entered by the thread that holds it. A second start therefore replaces the
            // running timer rather than adding another one.
            if (_timer != null)
            {
                StopCountdownTimer();
            }
            // AutoReset is true by default, so the timer fires every 1000 ms until it is stopped.
            _timer = new Timer(1000);
            _timer.Elapsed += TimerElapsedHandler;
            _timer.Start();
        }
    }

    /// <summary>
    /// Stops the countdown timer.
    /// </summary>
    private void StopCountdownTimer()
    {
        lock (_timerLock)
        {
            if (_timer != null)
            {
                _timer.Stop();
                // Unsubscribing, disposing and nulling all happen under the lock. A tick already
                // queued before Stop waits for the lock and then finds _timer null.
                _timer.Elapsed -= TimerElapsedHandler;
                _timer.Dispose();
                _timer = null;
            }
        }
    }

    /// <summary>
    /// Handles the Timer Elapsed event.
    /// </summary>
    private void TimerElapsedHandler(object sender, ElapsedEventArgs e)
    {
        lock (_timerLock)
        {
            // A tick that arrives after StopCountdownTimer sees null here and does nothing.
            // Otherwise the setter raises PropertyChanged on the timer's thread-pool thread.
            if (_timer != null)
            {
                // Timer elapsed handler
                this.CurrentLotteryGame_NextDrawDate_RemainingTimeSpan = RemainingTime(CurrentLotteryGame_NextDrawDate);
            }
        }
    }

    /// <summary>
    /// Disposes the resources used by this ViewModel.
    /// </summary>
    public void Dispose()
    {
        // Does only what DisappearingEvent does: it stops the countdown timer.
        StopCountdownTimer();
    }
    #endregion

    #region Event Methods
    /// <summary>
    /// Disappearing Event
    /// </summary>
    [RelayCommand]
    async Task DisappearingEvent()
    {
        // Neither event method awaits anything, so each runs synchronously. The toolkit exposes
        // them as DisappearingEventCommand and AppearingEventCommand.
        StopCountdownTimer();
    }

    /// <summary>
    /// Appearing Event
    /// </summary>
    [RelayCommand]
    async Task AppearingEvent()
    {
        StartCountdownTimer();
    }
    #endregion

    /// <summary>
    /// Handles showing the lottery based on received push notification
    /// </summary>
    private async void HandleShowLottery(object recipient, PushNotificationReceived message)
    {
        try
        {
            // Pushed pages are popped first, even when the message names no game. A null message
            // or an empty value then ends the handler.
            if (Shell.Current.Navigation.NavigationStack.Count > 1)
                await Shell.Current.Navigation.PopToRootAsync();

            if (message != null && !string.IsNullOrEmpty(message.Value))
            {
                // The value is lower-cased before mapping, so "OzLotto" and "OZLOTTO" both match
                // "ozlotto".
                var lotteryType = message.Value.ToLower();
                Type TypeOfView = DetermineViewType(lotteryType);

                // The entry is found by the exact runtime type of the lazy wrapper. With no match
                // the current selection stays, and the results are still reloaded.
                View match = LotteryDV.FirstOrDefault(x => x.GetType() == TypeOfView);
                if (match != null)
                {
                    // Going through the property calls SelectTabButton when the new index differs
                    // from the current one.
                    SelectedViewModelIndex = LotteryDV.IndexOf(match);
                }
                // Unlike the Execute methods, this path neither checks nor sets IsBusy.
                await MainThread.InvokeOnMainThreadAsync(async () =>
                {
                    await Util.OpenLoadingPopup();
                    await GetLatestResult().ConfigureAwait(false);
                    await Util.CloseLoadingPopup();
                });
            }
        }
        catch (Exception ex)
        {
            await Util.HandleError(ex, "HandleShowLottery");
        }
    }

    /// <summary>
    /// Determines the view type based on lottery type
    /// </summary>
    private Type DetermineViewType(string lotteryType)
    {
        // Several game names share one view: "tattslotto" maps to the Saturday Lotto view and
        // "weekdaywindfall" to the Millionaire Medley view. Any other name, such as "oz lotto"
        // with a space, falls back to the Oz Lotto view.
        return lotteryType switch
        {
            "ozlotto" => typeof(CustomLazyView<OzLottoContentView>),
            "powerball" => typeof(CustomLazyView<PowerballContentView>),
            "saturdaylotto" or "saturdayxlotto" or "saturdaygoldlotto" or "tattslotto" => typeof(CustomLazyView<SaturdayLottoContentView>),
            "mondaylotto" => typeof(CustomLazyView<MondayLottoContentView>),
            "wednesdaylotto" => typeof(CustomLazyView<WednesdayLottoContentView>),
            "millionairemedley" or "weekdaywindfall" => typeof(CustomLazyView<MillionaireMedleyContentView>),
            "setforlife" => typeof(CustomLazyView<SetForLifeContentView>),
            "super66" => typeof(CustomLazyView<Super66ContentView>),
            "cash3" => typeof(CustomLazyView<Cash3ContentView>),
            "lottostrike" => typeof(CustomLazyView<LottoStrikeContentView>),
            _ => typeof(CustomLazyView<OzLottoContentView>)
        };
    }
    
    #region Rating Page
    /// <summary>
    /// Go To Rating Page
    /// </summary>
    private async Task ShowRatingPage()
    {
        await CrossStoreReview.Current.RequestReview(false);
    }
    #endregion
}
