/*
 * View model for the update prompt. The Update action looks up the version record for a fixed
 * package identifier and the current platform, then opens its package URL in the external browser.
 * A missing record or blank URL gives an error alert, and any exception gives another alert, a log
 * line and Util.HandleError.
 */
using AuLottery.Maui.Models;
using AuLottery.Maui.Services;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.Logging;
using System.Reflection;
using System.Web;

namespace AuLottery.Maui.ViewModels
{
    public partial class UpdatePageViewModel : BaseVM
    {
        Page Page;
        public UpdatePageViewModel(Page page)
        {
            Page = page;
            Title = "New version available";
        }

        /// <summary>
        /// The toolkit's source generator turns this method into an UpdateCommand property for the
        /// page to bind.
        /// </summary>
        [RelayCommand]
        async Task Update()
        {
            try
            {
                App_Version appVersion = await Util.RetrieveVersion("com.peldezo.aulottery", Constants.Platform);

                // Nothing opens unless the record exists and its URL is not blank.
                if (appVersion == null || string.IsNullOrWhiteSpace(appVersion.PackageURL))
                {
                    await Page.DisplayAlert("Error", "Unable to retrieve update URL.", "OK");
                    return;
                }

                await Browser.OpenAsync(appVersion.PackageURL, BrowserLaunchMode.External);
            }
            catch (Exception ex)
            {
                await Page.DisplayAlert("Error", "Failed to open the update page. Please try again later.", "OK");
                // A fresh id for each failure goes into the log line so separate failures can be
                // told apart.
                Guid errorId = Guid.NewGuid();
                App.Logger.LogError(DateTime.Now + " Error " + errorId + " " + MethodBase.GetCurrentMethod().DeclaringType.Name + " " + MethodBase.GetCurrentMethod().Name + " " + ex.ToString(), []);
                await Util.HandleError(ex).ConfigureAwait(false);
            }
        }

    }

}
