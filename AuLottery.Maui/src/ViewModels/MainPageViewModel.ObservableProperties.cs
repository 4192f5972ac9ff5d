/*
 * Declares the main page's bindable state: next draw dates, time left until each draw, prize
 * amount texts, the list of tab views, the tab image buttons and the current announcement. The
 * CommunityToolkit source generator turns each [ObservableProperty] field into a public property
 * that raises change notifications, so the views update whenever one of these values is set.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.ComponentModel;
using Microsoft.Maui.Controls;
using System.Diagnostics.CodeAnalysis;
using AuLottery.Maui.Models;

namespace AuLottery.Maui.ViewModels;

public partial class MainPageViewModel : BaseVM
{

    #region Propertys
    /// <summary>
    /// DateTime.MinValue stands for a date that has not been set yet. The generated property name
    /// begins with a capital letter, here SATURDAYLOTTO_NextDrawDate.
    /// </summary>
    [ObservableProperty]
    private DateTime sATURDAYLOTTO_NextDrawDate = DateTime.MinValue;

    [ObservableProperty]
    private DateTime mILLIONAIREMEDLEY_NextDrawDate = DateTime.MinValue;

    [ObservableProperty]
    private DateTime sETFORLIFE_NextDrawDate = DateTime.MinValue;

    [ObservableProperty]
    private DateTime sUPER66_NextDrawDate = DateTime.MinValue;

    [ObservableProperty]
    private DateTime cASH3_NextDrawDate = DateTime.MinValue;

    [ObservableProperty]
    private DateTime lOTTOSTRIKE_NextDrawDate = DateTime.MinValue;



    /// <summary>
    /// Each remaining-time value starts at TimeSpan.Zero until a value is assigned.
    /// </summary>
    [ObservableProperty]
    private TimeSpan oZLOTTO_NextDrawDate_RemainingTimeSpan = TimeSpan.Zero;

    [ObservableProperty]
    private TimeSpan pOWERBALL_NextDrawDate_RemainingTimeSpan = TimeSpan.Zero;

    [ObservableProperty]
    private TimeSpan mONDAYLOTTO_NextDrawDate_RemainingTimeSpan = TimeSpan.Zero;

    [ObservableProperty]
    private TimeSpan wEDNESDAYLOTTO_NextDrawDate_RemainingTimeSpan = TimeSpan.Zero;

    [ObservableProperty]
    private TimeSpan sATURDAYLOTTO_NextDrawDate_RemainingTimeSpan = TimeSpan.Zero;

    [ObservableProperty]
    private TimeSpan mILLIONAIREMEDLEY_NextDrawDate_RemainingTimeSpan = TimeSpan.Zero;

    [ObservableProperty]
    private TimeSpan sETFORLIFE_NextDrawDate_RemainingTimeSpan = TimeSpan.Zero;

    [ObservableProperty]
    private TimeSpan sUPER66_NextDrawDate_RemainingTimeSpan = TimeSpan.Zero;

    [ObservableProperty]
    private TimeSpan cASH3_NextDrawDate_RemainingTimeSpan = TimeSpan.Zero;

    [ObservableProperty]
    private TimeSpan lOTTOSTRIKE_NextDrawDate_RemainingTimeSpan = TimeSpan.Zero;



    /// <summary>
    /// Prize texts start empty; [NotNull] tells nullable analysis that these values are not null.
    /// </summary>
    [ObservableProperty]
    [NotNull]
    private string oZLOTTO_PrizeAmount = "";

    [ObservableProperty]
    [NotNull]
    private string pOWERBALL_PrizeAmount = "";

    [ObservableProperty]
    [NotNull]
    private string mONDAYLOTTO_PrizeAmount = "";

    [ObservableProperty]
    [NotNull]
    private string wEDNESDAYLOTTO_PrizeAmount = "";

    [ObservableProperty]
    [NotNull]
    private string sATURDAYLOTTO_PrizeAmount = "";

    [ObservableProperty]
    [NotNull]
    private string mILLIONAIREMEDLEY_PrizeAmount = "";

    [ObservableProperty]
    [NotNull]
    private string sETFORLIFE_PrizeAmount = "";

    [ObservableProperty]
    [NotNull]
    private string sUPER66_PrizeAmount = "";

    [ObservableProperty]
    [NotNull]
    private string cASH3_PrizeAmount = "";

    [ObservableProperty]
    [NotNull]
    private string lOTTOSTRIKE_PrizeAmount = "";

    /// <summary>
    /// LotteryDV holds the tab views. LoaderViews looks views up by position, so the order here
    /// must match the indexes callers pass.
    /// </summary>
    [ObservableProperty]
    [NotNull]
    private ObservableCollection<View> lotteryDV = new ObservableCollection<View>();



    /// <summary>
    /// Starts as an empty list; the generated property raises a change only when a new list is
    /// assigned, not when items are added.
    /// </summary>
    [ObservableProperty]
    [NotNull]
    private List<ImageButton> imgTabButtons = new List<ImageButton>();


    [ObservableProperty]
    [NotNull]
    private App_Announcement announcement;

    /// <summary>
    /// Toolkit hook called after Announcement changes. It also raises a change for
    /// LocalizedAnnouncementShortMessage, so bindings on that property refresh together with it.
    /// </summary>
    partial void OnAnnouncementChanged(App_Announcement value)
    {
        base.OnPropertyChanged(nameof(LocalizedAnnouncementShortMessage));
    }

    #endregion


}
