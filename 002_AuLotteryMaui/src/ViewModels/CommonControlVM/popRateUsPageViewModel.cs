using Plugin.Maui.AppRating;
using AuLottery.Maui.Services;

namespace AuLottery.Maui.ViewModels.CommonControlVM
{
    public partial class popRateUsPageViewModel : BaseVM
    {
        private readonly IAppRating _appRating;        

        Page Page;
        public popRateUsPageViewModel(Page page, IAppRating appRating)
        {
            Page = page;            
            _appRating = appRating;
        }

        [RelayCommand]
        async Task OK()
        {
            await Util.CloseAllPopup();
        }
        [RelayCommand]
        async Task Review()
        {
            await _appRating.PerformRatingOnStoreAsync("com.peldezo.aulottery");
            // The flag is set only after the store call returns; if that call throws, it stays
            // unset.
            Preferences.Set("application_rated", true);
        }

        [RelayCommand]
        async Task Close()
        {
            // Drops repeat taps while an earlier Close is still running.
            if (IsBusy)
                return;
            IsBusy = true;
            try
            {
                // Close sets do_not_vote but clears application_rated, and unlike Remind it leaves
                // the popup open.
                Preferences.Set("do_not_vote", true);
                Preferences.Set("application_rated", false);
            }         
            catch (Exception ex)
            {
                await Util.HandleError(ex, nameof(Close));
            }
            finally
            {
                IsBusy = false;
            }
        }

        [RelayCommand]
        async Task Remind()
        {
            if (IsBusy)
                return;
            IsBusy = true;
            try
            {
                // Remind resets application_counter to 0 and sets both flags to true before
                // closing.
                Preferences.Set("application_counter", 0);
                Preferences.Set("do_not_vote", true);
                Preferences.Set("application_rated", true);
                await Util.CloseAllPopup();
            }
            catch (Exception ex)
            {
                await Util.HandleError(ex, nameof(Close));
            }
            finally
            {
                IsBusy = false;
            }
        }
    }
}
