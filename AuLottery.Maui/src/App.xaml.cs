using AULottery.NET8.Common.Models.ActivityModel;
using AULottery.NET8.Common.Models.MemberModel;
using AuLottery.Maui.Helper;
using AuLottery.Maui.Models;
using AuLottery.Maui.Models.PushNotificationModel;
using AuLottery.Maui.Platforms.Notifications;
using AuLottery.Maui.Resources.Languages;
using AuLottery.Maui.Services;
using AuLottery.Maui.Views.FirstLaunch;
using Microsoft.Maui.Handlers;
using Microsoft.Maui.Platform;
using Mopups.Services;
using Newtonsoft.Json;
using Plugin.Maui.Audio;
using Plugin.FirebasePushNotifications;
using Plugin.MauiMTAdmob;
using AuLottery.Maui.Views;
using CommunityToolkit.Mvvm.Messaging;
using MetroLog.Maui;
using AuLottery.Maui.Views.CommonControl;
using Plugin.FirebasePushNotifications.Platforms.Channels;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace AuLottery.Maui;

public partial class App : Microsoft.Maui.Controls.Application
{
    public static ILogger<App> Logger;
    public static LogController MYLogController;
    private readonly IDialogService dialogService;
    private readonly IAudioManager audioManager;
    private readonly INotificationPermissions notificationPermissions;
    private readonly IFirebasePushNotification firebasePushNotification;
    private readonly INotificationChannels notificationChannels;
    private SubscribedTopicViewModel[] subscribedTopics;
    private NotificationCategoryViewModel[] notificationCategories;

    private string[] channels;

    public static bool ShowingAds = Constants.ShowAds;
    private string token;
    
    public string Token { get => token; set => token = value; }
    public SubscribedTopicViewModel[] SubscribedTopics { get => subscribedTopics; private set => subscribedTopics = value; }
    public NotificationCategoryViewModel[] NotificationCategories { get => notificationCategories; private set => notificationCategories = value; }
    public string[] Channels { get => channels; private set => channels = value; }


    public App(  ILogger<App> logger,
        IServiceProvider serviceProvider,
        IDialogService dialogService,
        
        IFirebasePushNotification firebasePushNotification,
        INotificationChannels notificationChannels,
        INotificationPermissions notificationPermissions,
        IAudioManager audioManager)
    {
        
        InitializeComponent();
        Current.UserAppTheme = AppTheme.Light;
        Logger = logger;
        this.firebasePushNotification = firebasePushNotification;
        this.notificationChannels = notificationChannels;
        this.notificationPermissions = notificationPermissions;
        this.dialogService = dialogService;
        this.audioManager = audioManager;
        MYLogController = new LogController();
        
        var current = CrossMauiMTAdmob.Current;
        current.UserPersonalizedAds = true;
        current.ComplyWithFamilyPolicies = true;
        current.UseRestrictedDataProcessing = true;
        EntryHandler.Mapper.AppendToMapping("CustomEntry", (handler, view) =>
        {
#if ANDROID
            if (view is CustomEntry)
            {
                handler.PlatformView.SetBackgroundColor(Colors.Transparent.ToPlatform());
            }
#endif
        });
        // Initialize first launch main page
        try
        {
            if (VersionTracking.IsFirstLaunchEver || !Preferences.Get(PreferencesConstants.FirstLaunchSetupCompleted.ToString(), false))
            {
                MainPage = new NavigationPage(serviceProvider.GetRequiredService<FirstLaunchMainPage>());
            }
            else
            {
                //checking app maintenance flag
                var app_Maintenance_Info = new App_Maintenance_Info();
                app_Maintenance_Info = Task.Run(async () => await Util.CheckMaintenance()).Result;
                if (app_Maintenance_Info != null && app_Maintenance_Info.Value != null)
                {
                    var app_Status = app_Maintenance_Info.Value.FirstOrDefault(x => x.AppName == "aulottery");

                    if (app_Status != null)
                    {
                        Preferences.Default.Set(PreferencesConstants.MaintenanceStart.ToString(), app_Status.MaintenanceStart);
                        Preferences.Default.Set(PreferencesConstants.MaintenanceEnd.ToString(), app_Status.MaintenanceEnd);
                        if (app_Status.Maintenance && (app_Status.MaintenanceStart <= DateTime.Now) && (app_Status.MaintenanceEnd > DateTime.Now))
                        {
                            
                            MainPage = new NotificationPage(app_Status.Message);
                        }
                        else
                        {
                            
                            MainPage = new AppShell();
                        }
                    }
                    else
                    {
                        Preferences.Default.Set(PreferencesConstants.MaintenanceStart.ToString(), default(DateTime));
                        Preferences.Default.Set(PreferencesConstants.MaintenanceEnd.ToString(), default(DateTime));
                        MainPage = new AppShell();
                    }
                }
                else
                {
                    Preferences.Default.Set(PreferencesConstants.MaintenanceStart.ToString(), default(DateTime));
                    Preferences.Default.Set(PreferencesConstants.MaintenanceEnd.ToString(), default(DateTime));
                    MainPage = new AppShell();
                }
                
                
                MetroLog.Maui.LogController.InitializeNavigation(
                    page => MainPage.Navigation.PushModalAsync(page),
                    () => MainPage.Navigation.PopModalAsync());
            }
        }
        catch (Exception ex)
        {
            Util.HandleError(ex, "App").ConfigureAwait(false);
            MainPage = new NotificationPage(AppResources.AppErrorTryLater);
        }
    }

    public static string DeviceID
    {
        get
        {
            var myId = Preferences.Get("my_id", null);
            if (myId == null)
            {
                myId = DeviceInfo.Current.Platform.ToString() + "_" + DeviceInfo.Model + "_" + DateTime.Now.ToString("ddMMyyyy_hhmm") + "_" + Guid.NewGuid().ToString();

                Preferences.Set("my_id", myId);
            }
            return myId;
        }
    }

    public static string Language { get; set; }

    private string AppSettings { get; set; }

    public static string SelectedRegion
    {
        get
        {
            return Preferences.Get(PreferencesConstants.SelectedRegion.ToString(), "New South Wales & ACT");
        }
    }
    public static List<RegionLottery> SelectedRegionLottery
    {
        get {
            return Helper.LotteryMappingHelper.LotteryInitializer.GetLotteriesByRegion(SelectedRegion);
        }
    }

    public static Dictionary<string, string> AppProp
    {
        get
        {
            return new()
            {
                { "AppName", AppInfo.Name },
                { "Platform", DeviceInfo.Platform.ToString() },
                { "AppVersion", AppInfo.VersionString },
                { "DeviceID",  DeviceID },
                { "Device", DeviceInfo.Model },
                { "DeviceName", DeviceInfo.Name },
                { "DeviceManufacturer", DeviceInfo.Manufacturer },
            };
        }
    }

    protected override async void OnStart()
    {
        try
        {
            if (Preferences.Get(PreferencesConstants.PushNotification.ToString(), false))
                await InitializeNotificationAsync().ConfigureAwait(false);
            await InitializeLotteryGameAsync().ConfigureAwait(false);
            await LogAccessInfo();

            await LogUserActivity(UserActivityType.APP_OPEN);

        }
        catch (Exception ex)
        {
            await Util.HandleError(ex).ConfigureAwait(false);
        }
    }

    protected override async void OnResume()
    {
        base.OnResume();

        await LogUserActivity(UserActivityType.APP_RESUME);
    }

    private async Task InitializeLotteryGameAsync()
    {
        try
        {
            var MySelectedRegion = Preferences.Get(
                    PreferencesConstants.SelectedRegion.ToString(),
                    "New South Wales & ACT"
                );
        }
        catch (Exception ex)
        {
            await Util.HandleError(ex, "InitializeLotteryGameAsync");
        }
    }

    private async Task InitializeNotificationAsync()
    {
        try
        {
            var result = await notificationPermissions.RequestPermissionAsync();

            if (result)
            {
                await UpdateToken();
                await SubscribeEventsAsync();
                await CreateNotificationChannelsAsync();
                await GetSubscribedTopicsAsync();

                await SubscribeTopicAsync();
            }
        }
        catch (Exception ex)
        {
            await Util.HandleError(ex).ConfigureAwait(false);
        }
    }

    private async Task SubscribeTopicAsync()
    {
        try
        {
            List<string> topic = new();
            topic.Add(NotificationConstants.TAG_GENERAL);

            if (Preferences.Get(PreferencesConstants.SATURDAYLOTTO.ToString(), true))
            {
                topic.Add(NotificationConstants.TAG_SATURDAYLOTTO);
            }
            if (Preferences.Get(PreferencesConstants.SATURDAYGOLDLOTTO.ToString(), true))
            {
                topic.Add(NotificationConstants.TAG_SATURDAYGOLDLOTTO);
            }
            if (Preferences.Get(PreferencesConstants.SATURDAYXLOTTO.ToString(), true))
            {
                topic.Add(NotificationConstants.TAG_SATURDAYXLOTTO);
            }
            if (Preferences.Get(PreferencesConstants.TATTSLOTTO.ToString(), true))
            {
                topic.Add(NotificationConstants.TAG_TATTSLOTTO);
            }
            if (Preferences.Get(PreferencesConstants.MILLIONAIREMEDLEY.ToString(), true))
            {
                topic.Add(NotificationConstants.TAG_MILLIONAIREMEDLEY);
            }
            if (Preferences.Get(PreferencesConstants.WEEKDAYWINDFALL.ToString(), true))
            {
                topic.Add(NotificationConstants.TAG_WEEKDAYWINDFALL);
            }
            if (Preferences.Get(PreferencesConstants.OZLOTTO.ToString(), true))
            {
                topic.Add(NotificationConstants.TAG_OZLOTTO);
            }
            if (Preferences.Get(PreferencesConstants.POWERBALL.ToString(), true))
            {
                topic.Add(NotificationConstants.TAG_POWERBALL);
            }
            if (Preferences.Get(PreferencesConstants.SETFORLIFE.ToString(), true))
            {
                topic.Add(NotificationConstants.TAG_SETFORLIFE);
            }
            if (Preferences.Get(PreferencesConstants.CASH3.ToString(), true))
            {
                topic.Add(NotificationConstants.TAG_CASH3);
            }
            if (Preferences.Get(PreferencesConstants.SUPER66.ToString(), true))
            {
                topic.Add(NotificationConstants.TAG_SUPER66);
            }
            if (Preferences.Get(PreferencesConstants.LOTTOSTRIKE.ToString(), true))
            {
                topic.Add(NotificationConstants.TAG_LOTTOSTRIKE);
            }
            foreach (var item in topic)
            {
                if (SubscribedTopics.FirstOrDefault(x => x.Topic == item) is null)
                {
                    await SubscribeToTopicAsync(item);

                }


            }
            foreach (SubscribedTopicViewModel subscribedTopic in SubscribedTopics)
            {
                if (!topic.Contains(subscribedTopic.Topic))
                {
                    await UnsubscribeFromTopicAsync(subscribedTopic.Topic);
                }
            }

        }
        catch (Exception ex)
        {
            await Util.HandleError(ex, "SubscribeTopicAsync");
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
            await Util.HandleError(ex, "SubscribeToTopicAsync");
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
            await Util.HandleError(ex, "GetSubscribedTopicsAsync");
        }
    }
    private void UpdateSubscribedTopics()
    {
        SubscribedTopics = firebasePushNotification.SubscribedTopics
                .Select(t => new SubscribedTopicViewModel(t, UnsubscribeFromTopicAsync))
                .ToArray();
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
            await Util.HandleError(ex, "UnsubscribeFromTopicAsync");
        }
    }

    private async Task CreateNotificationChannelsAsync()
    {
        try
        {
            var NotificationChannelRequest = NotificationChannel.GetAll().ToArray();
            notificationChannels.CreateChannels(NotificationChannelRequest);
            UpdateNotificationChannels();
        }
        catch (Exception ex)
        {
            await Util.HandleError(ex, "CreateNotificationChannelsAsync");
        }
    }
    private void UpdateNotificationChannels()
    {
        Channels = notificationChannels.Channels.Select(c => c.ChannelId).ToArray();
    }
    private async Task UpdateToken()
    {
        try
        {
            Token = firebasePushNotification.Token;
            var deviceToken = Preferences.Get(PreferencesConstants.DeviceToken.ToString(), "");

            Util.LogUserActivity(UserActivityType.APP_TOKEN_UPDATE, Token, null);

            Preferences.Set(PreferencesConstants.DeviceToken.ToString(), Token);

            DeviceTokenModel data = new DeviceTokenModel();

            data.OldDeviceToken = deviceToken;
            data.NewDeviceToken = Token;
        }
        catch (Exception ex)
        {
            Util.HandleError(ex).Wait();
        }
    }
    private async Task SubscribeEventsAsync()
    {
        try
        {
            firebasePushNotification.TokenRefreshed += OnTokenRefresh;
            firebasePushNotification.NotificationReceived += OnNotificationReceived;
            firebasePushNotification.NotificationOpened += OnNotificationOpened;
            firebasePushNotification.NotificationAction += OnNotificationAction;
            firebasePushNotification.NotificationDeleted += OnNotificationDeleted;

        }
        catch (Exception ex)
        {
            await Util.HandleError(ex, "SubscribeEventsAsync");
        }
    }
    private async void OnTokenRefresh(object sender, FirebasePushNotificationTokenEventArgs e)
    {
        await UpdateToken();
    }

    private async void OnNotificationReceived(object sender, FirebasePushNotificationDataEventArgs e)
    {
        try
        {
            Logger.LogInformation($"[{DateTime.Now.ToString("dd/MM/yy hh:mm:ss")}] Notification received");

            // Extract data from the notification
            var notificationData = JsonConvert.DeserializeObject<Dictionary<string, string>>(JsonConvert.SerializeObject(e.Data));
            if(notificationData == null)
            {
                return;
            }
            // Get notification content
            var (body, title) = GetNotificationContent(notificationData);

            if (!string.IsNullOrEmpty(body) && !string.IsNullOrEmpty(title))
            {
                var localise_title = notificationData.ContainsKey("title_zh_cn") ? notificationData["title_zh_cn"] : null;
                var localise_body = notificationData.ContainsKey("body_zh_cn") ? notificationData["body_zh_cn"] : null;

                title = LocalizeNotificationTitle(title, localise_title);
                body = LocalizeNotificationBody(body, localise_body);
            
                await HandleNotificationNavigation(title, body, notificationData);
            
                // Play notification sound
                PlayNotificationSound();
            }
            else
            {
                await dialogService.ShowDialogAsync("Notification Received", $"{e}", "OK");
            }
        }
        catch (Exception ex)
        {
            await Util.HandleError(ex, "OnNotificationReceived");
        }
    }


    private async void OnNotificationOpened(object sender, FirebasePushNotificationResponseEventArgs e)
    {
        try
        {
            string lottery = "";

            var lotteryData = e.Data.FirstOrDefault(x => x.Key == "lottery");

            if (lotteryData.Value != null)
            {
                lottery = lotteryData.Value.ToString();
            }

            Util.LogUserActivity(UserActivityType.APP_NOTIFICATION_TAPPED, lottery,null);

            WeakReferenceMessenger.Default.Send(new PushNotificationReceived(lottery));
        }
        catch (Exception ex)
        {
            await Util.HandleError(ex, "Current_NotificationTapped");
        }
    }

    private async void OnNotificationAction(object sender, FirebasePushNotificationActionEventArgs e)
    {
    }

    async void OnNotificationDeleted(object source, FirebasePushNotificationDataEventArgs e)
    {
        Util.LogUserActivity(UserActivityType.APP_NOTIFICATION_DELETED, JsonConvert.SerializeObject(e.Data),null);
    }
    
    private (string Content, string Title) GetNotificationContent(Dictionary<string, string> notificationData)
    {
        string content = string.Empty;
        string title = string.Empty;

        if (notificationData.ContainsKey("body") && notificationData.ContainsKey("title"))
        {
            content = notificationData["body"];
            title = notificationData["title"];
        }


        return (content, title);
    }

    /// <summary>
    /// Localize notification title
    /// </summary>
    private string LocalizeNotificationTitle(string title, string? localizeTitle = null)
    {

        switch (LocalizationResourceManager.Instance.CurrentCulture.Name.ToLower())
        {
            case "zh-cn":
                return localizeTitle ?? title;
            default:
                return title;
        }
    }

    /// <summary>
    /// Localize notification body
    /// </summary>
    private string LocalizeNotificationBody(string body, string? localizeBody = null)
    {
        switch (LocalizationResourceManager.Instance.CurrentCulture.Name.ToLower())
        {
            case "zh-cn":
                return localizeBody ?? body;
            default:
                return body;
        }
    }
    /// <summary>
    /// Handles navigation based on notification data
    /// </summary>
    private async Task HandleNotificationNavigation(string title, string body, Dictionary<string, string> notificationData)
    {
        string lottery = notificationData.ContainsKey("lottery") ? notificationData["lottery"] : null;

        popResultNotificationPage page = new popResultNotificationPage(title, body, lottery, null);

        // Show the popup page
        await MopupService.Instance.PushAsync(page);
    }
    /// <summary>
    /// Plays the notification sound
    /// </summary>
    private async void PlayNotificationSound()
    {
        try
        {
            audioManager.CreatePlayer(await FileSystem.OpenAppPackageFileAsync("notification.mp3")).Play();
        }
        catch (Exception ex)
        {
            await Util.HandleError(ex, "PlayNotificationSound");
        }
    }

    private async Task LogAccessInfo()
    {

        try
        {
            string? externalIP = null;
            bool do_not_vote = Preferences.Get(PreferencesConstants.ApplicationDoNotVote.ToString(), false);
            bool application_rated = Preferences.Get(PreferencesConstants.ApplicationRated.ToString(), false);
            int application_counter = Preferences.Get(PreferencesConstants.ApplicationRateCounter.ToString(), 0);
            AppSettings = "Do not vote: " + do_not_vote.ToString() + "| Application Rated: " + application_rated.ToString() + "| Rated Counter: " + application_counter.ToString() + "|";
           
            AppInfoDataService.SaveAccessInfo(new App_Access_Info()
            {
                DeviceID = DeviceID,
                AppName = AppInfo.Name,
                AppVersion = AppInfo.VersionString,
                Device = DeviceInfo.Model,
                Manufacturer = DeviceInfo.Manufacturer,
                DeviceName = DeviceInfo.Name,
                Version = DeviceInfo.VersionString,
                Platform = DeviceInfo.Platform.ToString(),
                Idiom = DeviceInfo.Idiom.ToString(),
                DeviceType = DeviceInfo.DeviceType.ToString(),
                IP = externalIP,
                Settings = AppSettings,
                DeviceToken = Token,
                AccessDateTime = DateTime.Now
            });
        }
        catch (Exception ex)
        {
            await Util.HandleError(ex).ConfigureAwait(false);
        }       

    }

    private async Task LogUserActivity(string activityType)
    {
        UserActivityLogger.LogActivity(new UserActivity
        {
            DeviceID = DeviceID,
            AppName = AppInfo.Name,
            AppVersion = AppInfo.VersionString,
            Device = DeviceInfo.Model,
            Manufacturer = DeviceInfo.Manufacturer,
            DeviceName = DeviceInfo.Name,
            Version = DeviceInfo.VersionString,
            Platform = DeviceInfo.Platform.ToString(),
            Idiom = DeviceInfo.Idiom.ToString(),
            DeviceToken = Token,
            ActivityDateTime = DateTime.Now,
            ActivityType = activityType,
            Email = null
        });
    }

    protected override async void OnSleep()
    {
        base.OnSleep();
        await LogUserActivity(UserActivityType.APP_SLEEP);
        await UserActivityLogger.ForceFlushActivitiesAsync();
    }
}
