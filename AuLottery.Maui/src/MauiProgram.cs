/*
 * Builds the MAUI app: it starts App with Sharpnado tabs, then fills the dependency container with
 * services and pages. Dialogs, push notifications, audio and rating are singletons. The
 * first-launch view models and all pages are transient, so each resolution gets a new instance.
 */
using AuLottery.Maui.ViewModels.FirstLaunchVM;
using AuLottery.Maui.Views;
using AuLottery.Maui.Views.FirstLaunch;
using AuLottery.Maui.Views.Settings;
using Plugin.FirebasePushNotifications;
using Plugin.Maui.AppRating;
using Plugin.Maui.Audio;
using Sharpnado.Tabs;

namespace AuLottery.Maui;

public static class MauiProgram
{
    /// <summary>
    /// The phone calls this at launch.
    /// </summary>
    public static MauiApp CreateMauiApp()
    {
        var builder = MauiApp.CreateBuilder();
        builder.UseMauiApp<App>()
            .UseSharpnadoTabs(loggerEnable: false);

        builder.Services.AddSingleton<IDialogService, DialogService>();
        builder.Services.AddSingleton<FirebasePushNotificationManager>();
        // This interface and the two below resolve to the one manager singleton, so every one of
        // them gets the same instance.
        builder.Services.AddSingleton<IFirebasePushNotification>(sp => sp.GetRequiredService<FirebasePushNotificationManager>());
        builder.Services.AddSingleton<INotificationChannels>(sp => sp.GetRequiredService<FirebasePushNotificationManager>());
        builder.Services.AddSingleton<INotificationPermissions>(sp => sp.GetRequiredService<FirebasePushNotificationManager>());
        builder.Services.AddSingleton<IAudioManager, AudioManager>();
        builder.Services.AddSingleton<IAppRating, AppRating>();

        builder.Services.AddTransient<FirstLaunchMainPageViewModel>();
        builder.Services.AddTransient<FirstLaunchMainPage>();
        builder.Services.AddTransient<FirstLaunchEnableNotificationPageViewModel>();
        builder.Services.AddTransient<FirstLaunchEnableNotificationPage>();
        builder.Services.AddTransient<MainPage>();
        builder.Services.AddTransient<SettingPage>();

        // Build must come after every registration, because services added later are not seen.
        return builder.Build();
    }
}
