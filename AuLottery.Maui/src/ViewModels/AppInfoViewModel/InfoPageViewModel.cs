using AuLottery.Maui.Resources.Languages;
using System.Net;
using Plugin.Maui.AppRating;
using AuLottery.Maui.Services;

namespace AuLottery.Maui.ViewModels.AppInfoViewModel
{
    public partial class InfoPageViewModel : BaseVM
    {
        Page Page;
        private readonly IAppRating _appRating;
        public bool IsDebug
        {
            get
            {
#if DEBUG || RELEASE_ADHOC
                return true;
#else
                return false;
#endif
            }
        }
        [ObservableProperty]
        string token;
        public string AppVersion { get { return AppInfo.VersionString; } }

        public InfoPageViewModel(Page page, IAppRating appRating)
        {
            this.Page = page;            
            _appRating = appRating;
        }

        [RelayCommand]
        async Task ClosePopup()
        {
            await Util.CloseAllPopup();
        }

        [RelayCommand]
        async Task GetToken()
        {
            Token = Preferences.Get(PreferencesConstants.DeviceToken.ToString(), "");
        }

        [RelayCommand]
        async Task Feedback()
        {
            if (IsBusy)
                return;
            IsBusy = true;
            await Util.OpenLoadingPopup();
            try
            {
                try
                {
                    var recipients = new List<string>();
                    recipients.Add("info@peldezo.example");

                    await Email.ComposeAsync(new EmailMessage
                    {
                        Subject = "Feedback on Aussie Lotto",
                        To = recipients
                    });
                }
                catch (WebException wex)
                {
                    await MainThread.InvokeOnMainThreadAsync(async () =>
                    {
                        await Page.DisplayAlert(AppResources.InternetConnection, AppResources.ThereIsNoInternet, AppResources.OK);
                    });
                }
                catch (FeatureNotSupportedException fnsEx)
                {
                    await MainThread.InvokeOnMainThreadAsync(async () =>
                    {
                        await Page.DisplayAlert("Not Support", "Email is not supported in this device", AppResources.OK);
                    });
                }
                catch (Exception ex)
                {
                    await Util.HandleError(ex, null).ConfigureAwait(false);
                }
            }
            finally
            {
                IsBusy = false;
                await Util.CloseAllPopup();
            }
        }

        [RelayCommand]
        async Task RateUs()
        {
            try
            {
                await _appRating.PerformRatingOnStoreAsync("com.peldezo.aulottery", "","");
            }
            catch (Exception ex)
            {
                await Util.HandleError(ex, nameof(RateUs));
            }
        }
    }
}
