using AULottery.NET8.Common.Models.ActivityModel;
using AuLottery.Maui.Helper.LotteryMappingHelper;
using AuLottery.Maui.Models;
using AuLottery.Maui.Views;
using CommunityToolkit.Maui.Alerts;
using Microsoft.Extensions.Logging;
using Mopups.Services;
using Newtonsoft.Json;
using System.Web;

namespace AuLottery.Maui.Services
{
    public static class Util
    {
        private static LoadingPage? loadingPage;

        /// <summary>
        /// Logs the error with its source and records an APP_ERROR activity. It never throws, so
        /// callers can use it inside catch blocks and fire-and-forget.
        /// </summary>
        public static Task<bool> HandleError(Exception ex, string? source = null)
        {
            try
            {
                App.Logger?.LogError(ex, "{Source} {Error}", source, ex.Message);
                LogUserActivity(UserActivityType.APP_ERROR, ex.GetType().Name + ": " + ex.Message, source);
            }
            catch (Exception)
            {
                // Nothing is left to report an error in error handling to.
            }
            return Task.FromResult(false);
        }

        public static Task OpenLoadingPopup()
        {
            return MainThread.InvokeOnMainThreadAsync(async () =>
            {
                if (loadingPage != null && MopupService.Instance.PopupStack.Contains(loadingPage))
                    return;
                loadingPage = new LoadingPage();
                await MopupService.Instance.PushAsync(loadingPage);
            });
        }

        /// <summary>
        /// Closes the loading popup only; a popup opened on top of it stays.
        /// </summary>
        public static Task CloseLoadingPopup()
        {
            return MainThread.InvokeOnMainThreadAsync(async () =>
            {
                if (loadingPage != null && MopupService.Instance.PopupStack.Contains(loadingPage))
                    await MopupService.Instance.RemovePageAsync(loadingPage);
                loadingPage = null;
            });
        }

        public static Task CloseAllPopup()
        {
            return MainThread.InvokeOnMainThreadAsync(async () =>
            {
                if (MopupService.Instance.PopupStack.Count > 0)
                    await MopupService.Instance.PopAllAsync();
                loadingPage = null;
            });
        }

        /// <summary>
        /// The font size chosen in the AppFontSize preference (Regular, Medium or Large).
        /// </summary>
        public static double GetFontSize()
        {
            return Preferences.Get(PreferencesConstants.AppFontSize.ToString(), App_Font_Size.Regular.ToString()) switch
            {
                nameof(App_Font_Size.Medium) => Constants.MEDIUM_FONT_SIZE,
                nameof(App_Font_Size.Large) => Constants.LARGE_FONT_SIZE,
                _ => Constants.REGULAR_FONT_SIZE,
            };
        }

        public static void EnsureTempDataDirectory(string path)
        {
            Directory.CreateDirectory(path);
        }

        public static bool CheckInternetConnectivity()
        {
            return Connectivity.Current.NetworkAccess == NetworkAccess.Internet;
        }

        /// <summary>
        /// A page key is a Shell route, e.g. "setting".
        /// </summary>
        public static Task NavigatePage(string pageKey)
        {
            return MainThread.InvokeOnMainThreadAsync(() => Shell.Current.GoToAsync(pageKey));
        }

        /// <summary>
        /// The tabs are built from the stored region and its games that are switched on. A region
        /// LotteryInitializer does not know is replaced by the default one, and with none of the
        /// region's games on (Enable refused, then Skip) Oz Lotto, Powerball and Set for Life,
        /// which every region has, are switched on, so the main page is never empty.
        /// </summary>
        public static Task FailSafeCheck()
        {
            if (LotteryInitializer.GetLotteriesByRegion(App.SelectedRegion).Count == 0)
            {
                Preferences.Set(PreferencesConstants.SelectedRegion.ToString(), "New South Wales & ACT");
            }
            if (!LotteryInitializer.GetLotteriesByRegion(App.SelectedRegion).Any(game => Preferences.Get(game.Id, true)))
            {
                Preferences.Set(PreferencesConstants.OZLOTTO.ToString(), true);
                Preferences.Set(PreferencesConstants.POWERBALL.ToString(), true);
                Preferences.Set(PreferencesConstants.SETFORLIFE.ToString(), true);
            }
            return Task.CompletedTask;
        }

        public static Task ResetAllLotteryGamePreferences()
        {
            foreach (var game in new[] {
                PreferencesConstants.OZLOTTO, PreferencesConstants.POWERBALL, PreferencesConstants.MONDAYLOTTO, PreferencesConstants.WEDNESDAYLOTTO,
                PreferencesConstants.SATURDAYLOTTO, PreferencesConstants.SATURDAYXLOTTO, PreferencesConstants.SATURDAYGOLDLOTTO, PreferencesConstants.TATTSLOTTO,
                PreferencesConstants.MILLIONAIREMEDLEY, PreferencesConstants.WEEKDAYWINDFALL, PreferencesConstants.SETFORLIFE, PreferencesConstants.SUPER66,
                PreferencesConstants.CASH3, PreferencesConstants.LOTTOSTRIKE })
            {
                Preferences.Set(game.ToString(), false);
            }
            return Task.CompletedTask;
        }

        public static Task CallSnackBar(string message)
        {
            return MainThread.InvokeOnMainThreadAsync(() => Snackbar.Make(message).Show());
        }

        public static void LogUserActivity(string activityType, string? activityDetail, string? page = null)
        {
            UserActivityLogger.LogActivity(new UserActivity
            {
                DeviceID = App.DeviceID,
                AppName = AppInfo.Name,
                AppVersion = AppInfo.VersionString,
                Device = DeviceInfo.Model,
                Manufacturer = DeviceInfo.Manufacturer,
                DeviceName = DeviceInfo.Name,
                Version = DeviceInfo.VersionString,
                Platform = DeviceInfo.Platform.ToString(),
                Idiom = DeviceInfo.Idiom.ToString(),
                DeviceToken = Preferences.Get(PreferencesConstants.DeviceToken.ToString(), ""),
                ActivityDateTime = DateTime.Now,
                ActivityType = activityType,
                ActivityDetail = string.IsNullOrEmpty(page) ? activityDetail : page + ": " + activityDetail,
                Email = null
            });
        }

        public static void LogAdsClick(string adsId) => LogUserActivity(UserActivityType.ADV_CLICK, adsId);

        public static void LogAdsImpression(string adsId) => LogUserActivity(UserActivityType.ADV_IMPRESSION, adsId);

        public static void LogAdsOpen(string adsId) => LogUserActivity(UserActivityType.ADV_OPEN, adsId);

        public static void LogAdsClose(string adsId) => LogUserActivity(UserActivityType.ADV_CLOSE, adsId);

        /// <summary>
        /// Throws TimeoutException when the server does not answer in time.
        /// </summary>
        public static Task<App_Maintenance_Info?> CheckMaintenance()
        {
            return GetAppInfoAsync<App_Maintenance_Info>("Maintenance");
        }

        /// <summary>
        /// Null when the server has no version of the app for the platform.
        /// </summary>
        public static Task<App_Version?> RetrieveVersion(string applicationId, string platform)
        {
            return GetAppInfoAsync<App_Version>("Version", applicationId, platform);
        }

        public static Task<List<App_Announcement>?> RetrieveAnnouncement(string applicationId, string platform)
        {
            return GetAppInfoAsync<List<App_Announcement>>("Announcement", applicationId, platform);
        }

        private static async Task<T?> GetAppInfoAsync<T>(string method, string? applicationId = null, string? platform = null) where T : class
        {
            var url = string.Format(Constants.AppInfoUrl, method);
            if (applicationId != null)
                url += "?applicationId=" + HttpUtility.UrlEncode(applicationId) + "&platform=" + HttpUtility.UrlEncode(platform);
            using var httpClient = new HttpClient { Timeout = TimeSpan.FromSeconds(15) };
            try
            {
                var response = await httpClient.GetAsync(url);
                if (!response.IsSuccessStatusCode)
                    return null;
                return JsonConvert.DeserializeObject<T>(await response.Content.ReadAsStringAsync());
            }
            catch (TaskCanceledException ex) when (ex.InnerException is TimeoutException timeout)
            {
                throw timeout;
            }
        }
    }
}
