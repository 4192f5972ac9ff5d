/*
 * Builds the main page's view model, starts its startup commands and runs a banner ad. The
 * constructor runs the fetch, rating-timer, version-check and announcement commands in that order,
 * and sends any error to Util.HandleError on a background task. On each appearance the page
 * refetches if the UpdateControl preference is set, then clears it. Ad events toggle the banner's
 * visibility, retry failed loads or log the event.
 */
using AuLottery.Maui.Services;
using AuLottery.Maui.ViewModels;
using Plugin.Maui.AppRating;
using Plugin.MauiMTAdmob.Extra;

namespace AuLottery.Maui.Views;
public partial class MainPage : ContentPage
{
    int count = 0;
    MainPageViewModel vm;

    public MainPage(IAppRating appRating)
    {
        try
        {
            InitializeComponent();

            // The view model gets this page, and vm must be assigned before AppRating and the
            // commands below use it.
            BindingContext = vm = new MainPageViewModel(this);

            vm.AppRating = appRating;

            myAds.AdsId = Ads_Constants.MAIN_Banner;

            if (vm != null)
            {
                vm.SetupControl_FetchRecordCommand.Execute(null);

                vm.RateAppTimerCommand.Execute(null);

                vm.CheckLatestVersionCommand.Execute(null);

                vm.CheckAnnouncementCommand.Execute(null);
            }
            else
            { throw new Exception("Fatal error"); }
        }
        catch (Exception ex)
        {
            // The handler runs on a background task that is not awaited, so the constructor
            // returns without waiting for it.
            _ = Task.Run(async () =>
            {
                return await Util.HandleError(ex, $"{nameof(MainPage)}");
            });
        }
    }

    protected override void OnHandlerChanged()
    {
        base.OnHandlerChanged();
        UpdateStatusBar(Colors.Transparent);
    }

    public void UpdateStatusBar(Color color)
    {

    }

    protected override void OnAppearing()
    {
        try
        {
            base.OnAppearing();

            // The flag defaults to false when absent, and it is reset after the refetch so that
            // one setting causes only one refetch.
            if (Preferences.Get(nameof(Preferences_Constants.UpdateControl), false))
            {
                if (vm != null)
                {
                    vm.ReSetupControl_FetchLatestRecordCommand.Execute(null);
                }

                Preferences.Set(nameof(Preferences_Constants.UpdateControl), false);
            }

            // This runs on every appearance, after any refetch above.
            vm.AppearingEventCommand.Execute(null);
        }
        catch (Exception ex)
        {
            Util.HandleError(ex, null).ConfigureAwait(false);
        }
    }

    protected override void OnDisappearing()
    {
        base.OnDisappearing();
        vm.DisappearingEventCommand.Execute(null);
    }

    private void myAds_AdsLoaded(object sender, EventArgs e)
    {
        // While App.ShowingAds is true, hiding and then showing the banner makes it visible again
        // after each load; otherwise it stays hidden.
        if (App.ShowingAds)
        {
            myAds.IsVisible = false;
            myAds.IsVisible = true;
            return;
        }

        myAds.IsVisible = false;
    }

    private async void myAds_AdsFailedToLoad(object sender, EventArgs e)
    {
        // A failed load is retried after 5 seconds, and each further failure schedules another
        // retry.
        await Task.Delay(5000);
        myAds.LoadAd(default);
    }

    private void myAds_AdsClicked(object sender, EventArgs e)
    {
        Util.LogAdsClick(myAds.AdsId);
    }

    private void myAds_AdsImpression(object sender, EventArgs e)
    {
        Util.LogAdsImpression(myAds.AdsId);
    }

    private void myAds_AdsOpened(object sender, EventArgs e)
    {
        Util.LogAdsOpen(myAds.AdsId);
    }

    private void myAds_AdsClosed(object sender, EventArgs e)
    {
        Util.LogAdsClose(myAds.AdsId);
    }
}
