/*
 * Checks the server for a newer app version, and holds the main page's navigation and
 * result-reload commands. CheckLatestVersion fetches the version record for this app and platform.
 * Once that record's effective time has passed, it either replaces the whole main page with
 * UpdatePage or offers an optional download, which the user can skip for that one version through
 * Preferences. The other methods share one pattern around IsBusy. A call made while it is set
 * returns at once. Otherwise the flag is set and the work runs. A WebException becomes a
 * no-internet alert and any other exception goes to Util.HandleError. Finally the flag is cleared
 * again.
 */
using System.Net;
using PlatformView = Microsoft.Maui.Controls.PlatformConfiguration.AndroidSpecific.Application;
using CommunityToolkit.Maui.Alerts;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.Logging;
using AuLottery.Maui.Resources.Languages;
using AuLottery.Maui.Services;
using AuLottery.Maui.Views;
using Application = Microsoft.Maui.Controls.Application;
using System.Reflection;
namespace AuLottery.Maui.ViewModels;

public partial class MainPageViewModel : BaseVM
{
    #region Private Method

    [RelayCommand]
    private async Task CheckLatestVersion()
    {
        try
        {
            var AppDBVersion = await Util.RetrieveVersion("com.peldezo.aulottery", Constants.Platform);
            // No record for this app and platform ends the check without any prompt.
            if (AppDBVersion == null)
                return;

            // new Version throws on a string that is not two to four numeric parts; the catch
            // below logs that and passes it to Util.HandleError.
            var DBVersion     = new Version(AppDBVersion.Version);
            var CurrentVesion = AppInfo.Version;

            // Example, with the effective time already passed: installed 2.3.0 and server 2.5 have
            // the same major and a higher minor, so UpdatePage is forced. Server 3.0 fails the
            // major test but is greater than 2.3.0, so it reaches the optional prompt below.
            // Server 2.3.4 has an equal minor and also reaches the optional prompt.
            if (DBVersion.Major == CurrentVesion.Major &&
                DBVersion.Minor > CurrentVesion.Minor &&
                DateTime.Now >= AppDBVersion.EffectiveDateTime)
            {
                await MainThread.InvokeOnMainThreadAsync(() =>
                {
                    // Replacing MainPage discards the current navigation stack, so the earlier
                    // pages cannot be reached by going back.
                    Application.Current.MainPage = new NavigationPage(new UpdatePage());
                });
            }
            else if (DBVersion > CurrentVesion && DateTime.Now >= AppDBVersion.EffectiveDateTime)
            {
                if (new Version(Microsoft.Maui.Storage.Preferences.Get(PreferencesConstants.ApplicationUpgradeVersionSkip.ToString(), "0.0.0.1")) == DBVersion)
                {
                    return;
                }
                string[] buttons = { AppResources.Yes, AppResources.SkipThisVersion};
                // The sheet returns the text of the tapped button. Cancel or dismissing the sheet
                // stores nothing, so the prompt comes back on the next check.
                var      action  = await Page.DisplayActionSheet(AppResources.NewVersionDownload, AppResources.Cancel, null, buttons);
                if (action == AppResources.Yes)
                {
                    await Browser.OpenAsync(AppDBVersion.PackageURL, BrowserLaunchMode.External);
                }
                else if (action == AppResources.SkipThisVersion)
                {
                    Microsoft.Maui.Storage.Preferences.Set(PreferencesConstants.ApplicationUpgradeVersionSkip.ToString(), AppDBVersion.Version);
                }
            }
        }
        catch (Exception ex)
        {
            // Each failure gets a new Guid in its log line, together with the time, class name and
            // method name.
            var logReference = Guid.NewGuid();
            App.Logger.LogError(DateTime.Now + " Error " + logReference + " " + MethodBase.GetCurrentMethod().DeclaringType.Name + " " + MethodBase.GetCurrentMethod().Name + " "+ ex);
            await Util.HandleError(ex).ConfigureAwait(false);
        }
    }

    /// <summary>
    /// sender is the command parameter, and its ToString() is the target given to
    /// Util.NavigatePage.
    /// </summary>
    private async void ExecuteNavigatePageCommand(object sender)
    {
        if (sender == null)
            return;

        if (IsBusy)
            return;

        IsBusy = true;

        await Util.OpenLoadingPopup();

        try
        {
            await Util.NavigatePage(sender.ToString());
        }
        catch (WebException ex)
        {
            await Page.DisplayAlert("Internet connection", "There is no internet", "Ok");
        }
        catch (Exception ex)
        {
            await Util.HandleError(ex).ConfigureAwait(false);
        }
        finally
        {
            // Every popup is closed here, so the loading popup opened above is removed even after
            // an error.
            IsBusy = false;
            await Util.CloseAllPopup();
        }
    }

    [RelayCommand]
    private async Task PullToRefresh()
    {
        // Unlike the other reload paths, this one opens no loading popup; its finally resets
        // IsLoading along with IsBusy.
        if (IsBusy)
            return;
        IsBusy = true;

        try
        {
           await GetLatestResult();
        }
        catch (WebException ex)
        {
            await Page.DisplayAlert("Internet connection", "There is no internet", "Ok");
        }
        catch (Exception ex)
        {
            await Util.HandleError(ex).ConfigureAwait(false);
        }
        finally
        {
            IsBusy  = false;
            IsLoading = false;
        }
    }

   
    private async void ExecuteRefreshLatestResultCommand()
    {

        if (IsBusy)
            return;

        IsBusy = true;

        await Util.OpenLoadingPopup();

        try
        {
            await GetLatestResult();
        }
        catch (WebException ex)
        {
            await Page.DisplayAlert("Internet connection", "There is no internet", "Ok");
        }
        catch (Exception ex)
        {
            await Util.HandleError(ex).ConfigureAwait(false);
        }
        finally
        {
            IsBusy = false;
            await Util.CloseAllPopup();
        }
    }

    private async Task ExecuteGetLatestResultCommand()
    {
        if (IsBusy)
            return;

        IsBusy = true;

        await Util.OpenLoadingPopup();
        try
        {
            // ConfigureAwait(false) lets the code after GetLatestResult resume off the captured
            // context.
            await GetLatestResult().ConfigureAwait(false);
        }
        catch (WebException ex)
        {
            await Page.DisplayAlert("Internet connection", "There is no internet", "Ok");
        }
        catch (Exception ex)
        {
            await Util.HandleError(ex).ConfigureAwait(false);
        }
        finally
        {
            IsBusy = false;
            await Util.CloseAllPopup();

        }
    }
    #endregion
}
