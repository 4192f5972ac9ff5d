/*
 * Declares two enums. PreferencesConstants names settings such as the maintenance window, ad
 * countdowns, font size, device token, rating state and selected region, plus entries named after
 * lottery operators and games. App_Font_Size lists three size levels.
 */
namespace AuLottery.Maui
{
    /// <summary>
    /// Member order fixes the underlying integers, so inserting or reordering members changes the
    /// number behind any name converted to int.
    /// </summary>
    public enum PreferencesConstants
    {
        MaintenanceStart,
        MaintenanceEnd,
        AdsInterstitialCountDown,
        Search_AdsInterstitialCountDown,
        Analytic_Ads_Prompt_Count,
        AppFontSize,
        DeviceToken,
        SGPOOL,
        MAGNUM,
        SPORTSTOTO,
        DAMACAI,
        STC,
        SABAH88,
        CASHSWEEP,
        ApplicationUpgradeVersionSkip,
        ApplicationRateCounter,
        ApplicationDoNotVote,
        ApplicationRated,
        SelectedRegion,
        FirstLaunchSetupCompleted,
        PushNotification,
        OZLOTTO,
        POWERBALL,
        MONDAYLOTTO,
        WEDNESDAYLOTTO,
        SATURDAYLOTTO,
        SATURDAYXLOTTO,
        SATURDAYGOLDLOTTO,
        TATTSLOTTO,
        MILLIONAIREMEDLEY,
        WEEKDAYWINDFALL,
        SETFORLIFE,
        SUPER66,
        CASH3,
        LOTTOSTRIKE,

    }

    /// <summary>
    /// Ordered from smallest to largest, with underlying values 0, 1 and 2.
    /// </summary>
    public enum App_Font_Size
    {
        Regular,
        Medium,
        Large
    }
}
