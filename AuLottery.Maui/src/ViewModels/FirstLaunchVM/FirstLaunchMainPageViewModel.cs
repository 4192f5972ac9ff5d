using AuLottery.Maui.Views.FirstLaunch;
using Microsoft.Extensions.DependencyInjection;

namespace AuLottery.Maui.ViewModels.FirstLaunchVM;

public partial class FirstLaunchMainPageViewModel : BaseVM
{
    private readonly IServiceProvider serviceProvider;
    [ObservableProperty]
    private string selectedRegion;

    public Page Page { get; set; }

    public FirstLaunchMainPageViewModel(IServiceProvider serviceProvider)
    {
        this.serviceProvider = serviceProvider;
    }

    [RelayCommand]
    private async Task SelectRegion()
    {
        try
        {
            // A null or empty region saves nothing and stays on this page with error feedback.
            if (!string.IsNullOrEmpty(SelectedRegion))
            {
                // Update Preferences when selecting region.
                Preferences.Set(PreferencesConstants.SelectedRegion.ToString(), SelectedRegion);

                var firstLaunchEnableNotificationPage = serviceProvider.GetRequiredService<FirstLaunchEnableNotificationPage>();

                await Application.Current.MainPage.Navigation.PushAsync(firstLaunchEnableNotificationPage);
            }
            else
            {
                // Task to vibrate.
                Task vibrateTask = Task.Run(async () =>
                {
                    int vibrationDuration = 200; // Duration for each vibration in milliseconds
                    int vibrationGap = 100; // Gap between vibrations in milliseconds

                    // Vibrate for error indication.
                    for (int i = 0; i < 2; i++)
                    {
                        Vibration.Default.Vibrate(TimeSpan.FromMilliseconds(vibrationDuration));

                        // Waiting the pulse length plus the gap (200 + 100 = 300 ms) lets each
                        // pulse end before a 100 ms pause, so the two pulses take about 600 ms.
                        await Task.Delay(vibrationDuration + vibrationGap);
                    }
                });

                // Page must be set before this command runs.
                var lblSelectRegion = Page.FindByName<Label>("lblSelectRegion");
                Task animateLabelTask = Task.CompletedTask;

                // Animate the label text.
                if (lblSelectRegion != null)
                {
                    // The vibration runs on a pool thread, so the label animation is sent to the
                    // main thread.
                    animateLabelTask = MainThread.InvokeOnMainThreadAsync(async () =>
                    {
                        // Animate the label to provide error indication
                        for (int i = 0; i < 2; i++)
                        {
                            // Each round takes 400 ms, so the two rounds take about 800 ms.
                            await lblSelectRegion.ScaleTo(1.2, 200); // Scale up the label
                            await lblSelectRegion.ScaleTo(1.0, 200); // Scale back to the original size
                        }
                    });
                }

                // Wait for both tasks to complete.
                await Task.WhenAll(vibrateTask, animateLabelTask);
            }
        }
        catch (Exception ex)
        {
            await Util.HandleError(ex, nameof(SelectRegion));
        }
    }
}
