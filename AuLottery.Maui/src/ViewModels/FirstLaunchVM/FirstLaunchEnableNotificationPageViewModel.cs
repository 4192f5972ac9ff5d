using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using Plugin.FirebasePushNotifications;
using Plugin.FirebasePushNotifications.Platforms.Channels;
using System.IO.Compression;
using System.Linq;
using System.Net.Http.Headers;
using AULottery.NET8.Common.Models.ActivityModel;
using Plugin.Maui.Audio;
using AuLottery.Maui.Platforms.Notifications;
using AuLottery.Maui.Models.PushNotificationModel;
using AuLottery.Maui.Services;
using AuLottery.Maui.Views.CommonControl;
using Mopups.Services;

namespace AuLottery.Maui.ViewModels.FirstLaunchVM;

public partial class FirstLaunchEnableNotificationPageViewModel : BaseVM
{
    private readonly IServiceProvider serviceProvider;
    private readonly IDialogService dialogService;
    private readonly IAudioManager audioManager;
    private readonly INotificationPermissions notificationPermissions;
    private readonly IFirebasePushNotification firebasePushNotification;
    private readonly INotificationChannels notificationChannels;
    private SubscribedTopicViewModel[] subscribedTopics;
    private NotificationCategoryViewModel[] notificationCategories;
    private string[] channels;
    public Page Page { get; set; }
    public SubscribedTopicViewModel[] SubscribedTopics
    {
        get => subscribedTopics;
        private set { subscribedTopics = value; }
    }

    public NotificationCategoryViewModel[] NotificationCategories
    {
        get => notificationCategories;
        private set { notificationCategories = value; }
    }

    public string[] Channels
    {
        get => channels;
        private set { channels = value; }
    }


    public FirstLaunchEnableNotificationPageViewModel(IFirebasePushNotification firebasePushNotification, INotificationChannels notificationChannels,
                                                      INotificationPermissions notificationPermissions, IDialogService dialogService, IAudioManager audioManager)
    {
        this.firebasePushNotification = firebasePushNotification;
        this.notificationChannels = notificationChannels;
        this.notificationPermissions = notificationPermissions;
        this.dialogService = dialogService;
        this.audioManager = audioManager;
    }

    [RelayCommand]
    private async Task EnablePushNotification()
    {
        if (IsBusy)
        {
            return;
        }

        IsBusy = true;
        await Util.OpenLoadingPopup();

        try
        {
            await InitializeNotificationAsync().ConfigureAwait(false);
        }
        catch (Exception ex)
        {
            await Util.HandleError(ex, nameof(EnablePushNotification));
        }
        finally
        {
            await Util.CloseLoadingPopup();
            IsBusy = false;
        }
    }

    private async Task InitializeNotificationAsync()
    {
        try
        {
#if IOS
            await Platforms.Notifications.NotificationChannelManager.CreateAllChannelsAsync();
#endif
            await Util.ResetAllLotteryGamePreferences();

            if (await notificationPermissions.RequestPermissionAsync())
            {
                await firebasePushNotification.RegisterForPushNotificationsAsync();
                await UpdateToken();
                await SubscribeEventsAsync();
                await CreateNotificationChannelsAsync();
                await GetSubscribedTopicsAsync();
                await SubscribeTopicAsync();

                // Update Preferences when enabling notifications.
                Preferences.Set(PreferencesConstants.PushNotification.ToString(), true);
                Preferences.Set(PreferencesConstants.FirstLaunchSetupCompleted.ToString(), true);

                Application.Current.MainPage = new AppShell();
            }
            else
            {
                await Util.CallSnackBar("We will not be able to send any notification to you");
            }
        }
        catch (Exception e)
        {
            await Util.HandleError(e, null).ConfigureAwait(false);
        }
    }

    private async Task SubscribeEventsAsync()
    {
        try
        {
            firebasePushNotification.NotificationReceived += OnNotificationReceived;
            firebasePushNotification.NotificationOpened += OnNotificationOpened;
        }
        catch (Exception ex)
        {
            await Util.HandleError(ex, nameof(SubscribeEventsAsync));
        }
    }

    private async Task SubscribeTopicAsync()
    {
        try
        {
            List<string> topic = new List<string>();
            topic.Add(NotificationConstants.TAG_GENERAL);

            foreach (var lottery in App.SelectedRegionLottery)
            {
                switch (lottery.Id.ToUpper())
                {
                    case "SATURDAYLOTTO":
                        Preferences.Set(PreferencesConstants.SATURDAYLOTTO.ToString(), true);
                        topic.Add(NotificationConstants.TAG_SATURDAYLOTTO);
                        break;

                    case "SATURDAYGOLDLOTTO":
                        Preferences.Set(PreferencesConstants.SATURDAYGOLDLOTTO.ToString(), true);
                        topic.Add(NotificationConstants.TAG_SATURDAYGOLDLOTTO);
                        break;

                    case "SATURDAYXLOTTO":
                        Preferences.Set(PreferencesConstants.SATURDAYXLOTTO.ToString(), true);
                        topic.Add(NotificationConstants.TAG_SATURDAYXLOTTO);
                        break;

                    case "TATTSLOTTO":
                        Preferences.Set(PreferencesConstants.TATTSLOTTO.ToString(), true);
                        topic.Add(NotificationConstants.TAG_TATTSLOTTO);
                        break;

                    case "WEEKDAYWINDFALL":
                        Preferences.Set(PreferencesConstants.WEEKDAYWINDFALL.ToString(), true);
                        topic.Add(NotificationConstants.TAG_WEEKDAYWINDFALL);
                        break;

                    case "MILLIONAIREMEDLEY":
                        Preferences.Set(PreferencesConstants.MILLIONAIREMEDLEY.ToString(), true);
                        topic.Add(NotificationConstants.TAG_MILLIONAIREMEDLEY);
                        break;

                    case "OZLOTTO":
                        Preferences.Set(PreferencesConstants.OZLOTTO.ToString(), true);
                        topic.Add(NotificationConstants.TAG_OZLOTTO);
                        break;

                    case "POWERBALL":
                        Preferences.Set(PreferencesConstants.POWERBALL.ToString(), true);
                        topic.Add(NotificationConstants.TAG_POWERBALL);
                        break;

                    case "SETFORLIFE":
                        Preferences.Set(PreferencesConstants.SETFORLIFE.ToString(), true);
                        topic.Add(NotificationConstants.TAG_SETFORLIFE);
                        break;

                    case "SUPER66":
                        Preferences.Set(PreferencesConstants.SUPER66.ToString(), true);
                        topic.Add(NotificationConstants.TAG_SUPER66);
                        break;

                    case "LOTTOSTRIKE":
                        Preferences.Set(PreferencesConstants.LOTTOSTRIKE.ToString(), true);
                        topic.Add(NotificationConstants.TAG_LOTTOSTRIKE);
                        break;

                    case "CASH3":
                        Preferences.Set(PreferencesConstants.CASH3.ToString(), true);
                        topic.Add(NotificationConstants.TAG_CASH3);
                        break;
                }
            }
            
            foreach (var item in topic)
            {
                var existingTopic = SubscribedTopics.FirstOrDefault(x => x.Topic == item);
                if (existingTopic == null)
                {
                    await SubscribeToTopicAsync(item);
                }
            }

            foreach (var subscribedTopic in SubscribedTopics)
            {
                if (!topic.Contains(subscribedTopic.Topic))
                {
                    await UnsubscribeFromTopicAsync(subscribedTopic.Topic);
                }
            }
        }
        catch (Exception ex)
        {
            await Util.HandleError(ex, nameof(SubscribeTopicAsync));
        }
    }

    private async Task SubscribeToTopicAsync(string topic)
    {
        try
        {
            firebasePushNotification.SubscribeTopic(topic);
            UpdateSubscribedTopics();
        }
        catch (Exception ex)
        {
            await Util.HandleError(ex, nameof(SubscribeToTopicAsync));
        }
    }

    private async Task CreateNotificationChannelsAsync()
    {
        try
        {
            NotificationChannelRequest[] channels = NotificationChannel.GetAll().ToArray();
            notificationChannels.CreateChannels(channels);
            UpdateNotificationChannels();
        }
        catch (Exception ex)
        {
            await Util.HandleError(ex, nameof(CreateNotificationChannelsAsync));
        }
    }

    private async Task GetSubscribedTopicsAsync()
    {
        try
        {
            UpdateSubscribedTopics();
        }
        catch (Exception ex)
        {
            await Util.HandleError(ex, nameof(GetSubscribedTopicsAsync));
        }
    }

    private void UpdateNotificationChannels()
    {
        Channels = notificationChannels.Channels.Select(c => c.ChannelId).ToArray();
    }

    private void UpdateSubscribedTopics()
    {
        SubscribedTopics = firebasePushNotification.SubscribedTopics.Select(t => new SubscribedTopicViewModel(t, UnsubscribeFromTopicAsync)).ToArray();
    }

    private async Task UnsubscribeFromTopicAsync(string topic)
    {
        try
        {
            firebasePushNotification.UnsubscribeTopic(topic);
            UpdateSubscribedTopics();
        }
        catch (Exception ex)
        {
            await Util.HandleError(ex, nameof(UnsubscribeFromTopicAsync));
        }
    }

    [RelayCommand]
    private void SkipPushNotification()
    {
        // Update Preferences when skipping notifications.
        Preferences.Set(PreferencesConstants.PushNotification.ToString(), false);
        Preferences.Set(PreferencesConstants.FirstLaunchSetupCompleted.ToString(), true);

        Application.Current.MainPage = new AppShell();
    }

    [RelayCommand]
    private async Task Back()
    {
        await Application.Current.MainPage.Navigation.PopAsync();
    }

    private async void OnTokenRefresh(object sender, FirebasePushNotificationTokenEventArgs e)
    {
        await UpdateToken();
    }

    private async void OnNotificationReceived(object sender, FirebasePushNotificationDataEventArgs e)
    {
        try
        {
            App.Logger.LogInformation($"[{DateTime.Now.ToString("dd/MM/yy hh:mm:ss")}] Notification received");

            var json = JsonConvert.SerializeObject(e.Data);

            var notificationData = JsonConvert.DeserializeObject<Dictionary<string, string>>(json);

            if (notificationData == null) { return; }

            (string body, string title) = GetNotificationContent(notificationData);

            if (!string.IsNullOrEmpty(body) && !string.IsNullOrEmpty(title))
            {
                await HandleNotificationNavigation(title, body, notificationData);

                PlayNotificationSound();
            }
            else
            {
                await dialogService.ShowDialogAsync("Notification Received", e.ToString(), "OK");
            }
        }
        catch (Exception ex)
        {
            await Util.HandleError(ex, nameof(OnNotificationReceived));
        }
    }

    private async void OnNotificationOpened(object sender, FirebasePushNotificationResponseEventArgs e)
    {
        try
        {
            var lottery = "";
            var data = e.Data.FirstOrDefault(x => x.Key == "lottery");

            if (data.Value != null)
            {
                lottery = data.Value.ToString();
            }

            Util.LogUserActivity(UserActivityType.APP_NOTIFICATION_TAPPED, lottery);

            WeakReferenceMessenger.Default.Send(new PushNotificationReceived(lottery));
        }
        catch (Exception ex)
        {
            await Util.HandleError(ex, "Current_NotificationTapped");
        }
    }

    private async Task UpdateToken()
    {
        try
        {
            // Get the existing token and the stored token (if any) from preferences
            string newToken = firebasePushNotification.Token;
            string oldToken = Preferences.Get(PreferencesConstants.DeviceToken.ToString(), "");

            Util.LogUserActivity(UserActivityType.APP_TOKEN_UPDATE, newToken);
            Preferences.Set(PreferencesConstants.DeviceToken.ToString(), newToken);
        }
        catch (Exception ex)
        {
            Util.HandleError(ex).Wait();
        }
    }

    private (string body, string title) GetNotificationContent(Dictionary<string, string> notificationData)
    {
        string body = string.Empty;
        string title = string.Empty;

        // Check if the notification data contains the required keys.
        if (notificationData.ContainsKey("body") && notificationData.ContainsKey("title"))
        {
            body = notificationData["body"];
            title = notificationData["title"];
        }

        return (body, title);
    }

    private async void PlayNotificationSound()
    {
        try
        {
            var player = audioManager.CreatePlayer(await FileSystem.OpenAppPackageFileAsync("notification.mp3"));
            player.Play();
        }
        catch (Exception ex)
        {
            await Util.HandleError(ex, nameof(PlayNotificationSound));
        }
    }

    private async Task HandleNotificationNavigation(string title, string body, Dictionary<string, string> notificationData)
    {
        string lottery = notificationData.ContainsKey("lottery") ? notificationData["lottery"] : null;
        popResultNotificationPage page = new popResultNotificationPage(title, body, lottery);
        await MopupService.Instance.PushAsync(page);
    }
}
