/*
 * Backs a rate-the-app popup whose commands record the user's choice in three Preferences values:
 * ApplicationRated, ApplicationDoNotVote and ApplicationRateCounter. Review opens the store page
 * and marks the app rated. Close and Remind write the values under an IsBusy guard, and OK and
 * Remind close all popups.
 */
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
            // The rated flag is set only after the store call returns. If the call throws, the
            // exception leaves the command and the flag keeps its old value.
            Preferences.Set(PreferencesConstants.ApplicationRated.ToString(), true);
        }

        [RelayCommand]
        async Task Close()
        {
            // A second tap while the writes are running returns at once, and the finally block
            // resets IsBusy even when a write fails.
            if (IsBusy)
                return;
            IsBusy = true;
            try
            {
                // Close sets ApplicationDoNotVote but clears ApplicationRated, and unlike Remind it leaves
                // the popup open.
                Preferences.Set(PreferencesConstants.ApplicationDoNotVote.ToString(), true);
                Preferences.Set(PreferencesConstants.ApplicationRated.ToString(), false);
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
                // Remind resets ApplicationRateCounter to 0 and sets both flags to true before
                // closing.
                Preferences.Set(PreferencesConstants.ApplicationRateCounter.ToString(), 0);
                Preferences.Set(PreferencesConstants.ApplicationDoNotVote.ToString(), true);
                Preferences.Set(PreferencesConstants.ApplicationRated.ToString(), true);
                // The popups close only after all three values are written.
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
