/*
 * Shows a one-button alert on the main page through the UI thread, so any thread may call it.
 */
using Microsoft.Maui.ApplicationModel;

namespace AuLottery.Maui.Services;

public class DialogService : IDialogService
{
    public Task ShowDialogAsync(string title, string message, string cancel)
    {
        return MainThread.InvokeOnMainThreadAsync(async () =>
        {
            await Application.Current.MainPage.DisplayAlert(title, message, cancel);
        });
    }
}
