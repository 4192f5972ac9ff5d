/*
 * Plays feedback when a lottery tab is chosen and shows the announcement popup. Choosing a tab
 * starts switching the current game without waiting for it, recomputes the countdown, then
 * animates the tab button and recolours the status bar. Errors go to Util.HandleError or the app
 * logger instead of escaping.
 */
using AuLottery.Maui.ViewModels;
using AuLottery.Maui.Services;
using AuLottery.Maui.Views;
using Microsoft.Extensions.Logging;

namespace AuLottery.Maui.ViewModels
{
    public partial class MainPageViewModel : BaseVM
    {
        /// <summary>
        /// Being async void, callers cannot await this, so the catch block is what stops exceptions
        /// escaping.
        /// </summary>
        async void OnImageButtonChanged(ImageButton imgBtn)
        {
            try
            {
                // The press effect dims the button to half opacity and shrinks it to 80% over 100
                // ms, then restores both.
                await MainThread.InvokeOnMainThreadAsync(async () =>
                {
                    imgBtn.Opacity = 0.5;
                    await imgBtn.ScaleTo(0.8, 100, Easing.CubicIn);
                    imgBtn.Opacity = 1;
                    await imgBtn.ScaleTo(1, 100, Easing.CubicIn);
                });
                if (Page is MainPage mainPage)
                    mainPage.UpdateStatusBar(Color.FromArgb("#004b8c"));
            }
            catch (Exception ex)
            {
                await Util.HandleError(ex, "StatusBarColorUpdate");
            }
        }

        /// <summary>
        /// The tab's game becomes the current one: the countdown follows its next draw.
        /// </summary>
        void NextDrawUpdate(ImageButton tabButton)
        {
            // The returned task is discarded, so the next lines run without waiting for the game
            // switch to finish.
            _ = setupviewmodelforcurrentlotterygame(tabButton);
            CurrentLotteryGame_NextDrawDate_RemainingTimeSpan = RemainingTime(CurrentLotteryGame_NextDrawDate);
            OnImageButtonChanged(tabButton);
        }

        [RelayCommand]
        async Task ShowAnnouncementPopup()
        {
            try
            {
                // With no announcement nothing is shown; otherwise the popup is queued on the main
                // thread and not awaited.
                if (Announcement != null)
                    MainThread.BeginInvokeOnMainThread(PushAnnouncementPopup);
            }
            catch (Exception ex)
            {
                App.Logger.LogError(DateTime.Now + " Error in ShowAnnouncementPopup: " + ex.ToString(), []);
            }
        }
    }
}
