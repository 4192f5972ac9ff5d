/*
 * View model for an error page that shows a message and offers Retry and Exit commands. Retry
 * checks connectivity and then asks for maintenance information. An active maintenance window for
 * the "aulottery" entry keeps the page open with that window's message. Other results for that
 * entry replace the main page with a new AppShell. IsBusy stops retries from overlapping, and each
 * retry opens a loading popup that the finally block closes.
 */
using AuLottery.Maui.Resources.Languages;
using AuLottery.Maui.Services;
using System;
using System.Net;
using System.Web;
using System.Windows.Input;

namespace AuLottery.Maui.ViewModels
{
    public class NotificationPageViewModel : BaseVM
    {
        public ICommand RetryCommand { get; }
        public ICommand ExitCommand { get; }
        /// <summary>
        /// Used only to show the alert when a WebException ends a retry.
        /// </summary>
        Page Page;
        private string msg;

        public string Message
        {
            get => msg;
            set
            {
                msg = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// The title is always "Error", and a null or empty message leaves Message at its default.
        /// </summary>
        public NotificationPageViewModel(Page page, string message)
        {
            Page = page;
            Title = "Error";
            if (!string.IsNullOrEmpty(message))
            {

                Message = message;
                OnPropertyChanged();
            }

            RetryCommand = new Command(async () => await ExecuteRetryCommand());
            ExitCommand = new Command(async () => await ExecuteExitCommand());
        }

        async Task ExecuteExitCommand()
        {
            Application.Current.Quit();
        }

        async Task ExecuteRetryCommand()
        {
            // Taps that arrive while a retry is running are dropped, and the finally block resets
            // the flag even after the early returns.
            if (IsBusy)
                return;
            IsBusy = true;
            await Util.OpenLoadingPopup();
            try
            {

                // Without connectivity no maintenance query is made and only the NoNetwork text is
                // shown.
                if (Util.CheckInternetConnectivity())
                {
                    try
                    {
                        var appMaintenanceInfo = await Util.CheckMaintenance();
                        if (appMaintenanceInfo != null)
                        {
                            // Only the entry named "aulottery" is used, so null info or a missing
                            // entry leaves the page and its message unchanged.
                            var appMaintenanceDetail = appMaintenanceInfo.Value.FirstOrDefault(x => x.AppName == "aulottery");
                            if (appMaintenanceDetail != null)
                            {
                                // The window includes its start and excludes its end, so with
                                // 10:00–12:00 a retry at 10:00 shows the message and one at 12:00
                                // does not.
                                if (appMaintenanceDetail.Maintenance && appMaintenanceDetail.MaintenanceStart <= DateTime.Now &&
                                    appMaintenanceDetail.MaintenanceEnd > DateTime.Now)
                                {
                                    Message = appMaintenanceDetail.Message;
                                    return;
                                }
                                else
                                {
                                    // A cleared flag, or a time outside the window, leaves this
                                    // page by swapping in a fresh shell.
                                    Application.Current.MainPage = new AppShell();
                                }
                            }
                        }
                    }
                    catch (TimeoutException)
                    {
                        Message = AuLottery.Maui.Resources.Languages.AppResources.NetworkUnstable;
                    }
                }
                else
                {
                    Message = AuLottery.Maui.Resources.Languages.AppResources.NoNetwork;
                }
            }
            catch (WebException ex){
                await Page.DisplayAlert("Internet connection", AppResources.NoNetwork, AppResources.OK);
                return;
            }
            catch (Exception ex)
            {
                await Util.HandleError(ex, "ExecuteRetryCommand");
                return;
            }
            finally
            {
                IsBusy = false;
                await Util.CloseAllPopup();
            }
        }

    }
}
