/*
 * Backs a settings screen where the user picks a region, chooses which lottery games they follow
 * and turns push notifications on or off, with each choice stored in MAUI Preferences. The
 * constructor reads each of the fourteen game toggles from Preferences and also keeps a copy of
 * its starting value. When DisappearingEvent runs, only the toggles that differ from those copies
 * are written back, and an "UpdateControl" flag is raised. The toggles, the region and the push
 * switch all feed ExecuteRegisterTagCommand, which turns them into Firebase topic tags to
 * subscribe or drop, checked against the SubscribedTopics array that is rebuilt from the plugin
 * after each change. A shared IsBusy flag and a loading popup stop navigation, back and the push
 * switch from overlapping.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using System.Collections.Generic;
using AuLottery.Maui.Services;
using AuLottery.Maui.Models;

using AuLottery.Maui.Resources.Languages;
using AuLottery.Maui.Platforms.Notifications;
using AuLottery.Maui.Models.PushNotificationModel;
using AuLottery.Maui.Helper.LotteryMappingHelper;

using Plugin.FirebasePushNotifications.Platforms.Channels;
using Plugin.FirebasePushNotifications;

using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.ComponentModel;

#pragma warning disable CA1822 // Mark members as static
namespace AuLottery.Maui.ViewModels.SettingVM
{
    public partial class SettingPageViewModel : BaseVM
    {        
        public ObservableCollection<Language> Languages { get; set;} 
        /// <summary>
        /// Built on first read and cached in getSubscribedTopicsCommand, so every binding gets the
        /// same AsyncRelayCommand instance. It runs GetSubscribedTopicsAsync, which fills the
        /// SubscribedTopics array that ExecuteRegisterTagCommand compares against.
        /// </summary>
        public ICommand GetSubscribedTopicsCommand => getSubscribedTopicsCommand ?? (getSubscribedTopicsCommand = new AsyncRelayCommand(GetSubscribedTopicsAsync));        
        public ICommand BackCommand { get; }
        public ICommand NavigatePageCommand { get; }
        /// <summary>
        /// SetProperty raises a change notification each time UpdateSubscribedTopics swaps in a
        /// fresh array. The array is only ever replaced, not edited in place, so a loop already
        /// walking the old array is not disturbed.
        /// </summary>
        public SubscribedTopicViewModel[] SubscribedTopics {
            get => subscribedTopics;
            private set => SetProperty(ref subscribedTopics, value);
        }                
        /// <summary>
        /// Unlike SubscribedTopics, this setter and the one for Channels write the field directly
        /// and raise no property change, so a binding sees a new value only when it reads the
        /// property again.
        /// </summary>
        public NotificationCategoryViewModel[] NotificationCategories { get => notificationCategories; private set => notificationCategories = value; }
        public string[] Channels { get => channels; private set => channels = value; }
        /// <summary>
        /// Read from the platform on each access rather than stored.
        /// </summary>
        public string version => Microsoft.Maui.ApplicationModel.AppInfo.VersionString;
        /// <summary>
        /// The toolkit generates a public property from each [ObservableProperty] field with its
        /// first letter capitalized (isDebug becomes IsDebug, ozlotto becomes Ozlotto), and that
        /// property raises change notifications. The code below assigns through those properties so
        /// the bound switches update.
        /// </summary>
        [ObservableProperty]
        private bool isDebug;
        readonly Page Page;
        /// <summary>
        /// Starting values read from Preferences once, in the constructor. DisappearingEvent
        /// compares each live toggle with its copy here to decide which preferences to write.
        /// Nothing else updates these copies, so every comparison is against the state when the
        /// view model was built.
        /// </summary>
        bool ozlotto_initial, saturdaylotto_initial, saturdayxlotto_initial, saturdaygoldlotto_initial, tattslotto_initial, millionairemedley_initial, weekdaywindfall_initial, 
            powerball_initial, setforlife_initial, super66_initial, cash3_initial, lottostrike_initial, mondaylotto_initial, wednesdaylotto_initial;
        [ObservableProperty]
        private bool ozlotto;
        [ObservableProperty]
        private bool saturdaylotto;
        [ObservableProperty]
        private bool saturdayxlotto;
        [ObservableProperty]
        private bool saturdaygoldlotto;
        [ObservableProperty]
        private bool tattslotto;

        [ObservableProperty]
        private bool millionairemedley;

        [ObservableProperty]
        private bool weekdaywindfall;

        [ObservableProperty]
        private bool powerball;

        [ObservableProperty]
        private bool setforlife;

        [ObservableProperty]
        private bool super66;

        [ObservableProperty]
        private bool cash3;

        [ObservableProperty]
        private bool lottostrike;
        
        [ObservableProperty]
        private bool mondaylotto;

        [ObservableProperty]
        private bool wednesdaylotto;        
                
        /// <summary>
        /// Mirrors the push switch. It defaults to on when nothing is stored, and DisappearingEvent
        /// re-syncs topics only while it is true.
        /// </summary>
        [ObservableProperty]
        private bool pushNotification;
        
        /// <summary>
        /// Loaded once in the constructor. UpdateRegion stores a new region in Preferences without
        /// assigning this property.
        /// </summary>
        [ObservableProperty]       
        private string selectedRegion;

        [ObservableProperty]        
        private string mySubsTopics;

        readonly INotificationPermissions notificationPermissions;                
        readonly IFirebasePushNotification firebasePushNotification;        
        readonly INotificationChannels notificationChannels;
        /// <summary>
        /// Backing fields for the two lazily built commands; each stays null until its command
        /// property is first read.
        /// </summary>
        AsyncRelayCommand unsubscribeAllTopicsCommand;
        AsyncRelayCommand getSubscribedTopicsCommand;
        SubscribedTopicViewModel[] subscribedTopics;
        NotificationCategoryViewModel[] notificationCategories;
        string[] channels;

        /// <summary>
        /// Keeps the page for alerts and the three notification services, wires the two hand-built
        /// commands, then loads each game toggle, the push switch and the region from Preferences.
        /// </summary>
        public SettingPageViewModel(Page page, 
            IFirebasePushNotification firebasePushNotification, 
            INotificationChannels notificationChannels,
            INotificationPermissions notificationPermissions)
        {
            Page = page;                        
            this.firebasePushNotification = firebasePushNotification;            
            this.notificationChannels = notificationChannels;
            this.notificationPermissions = notificationPermissions;

            Title = AppResources.Setting;

            BackCommand = new Command(async () => { await ExecuteBackCommand(); });
            // The binding's parameter is the navigation target. It is passed on as an object and
            // turned into a string inside ExecuteNavigatePageCommand.
            NavigatePageCommand = new Command<object>(async (sender) =>
            {
                ExecuteNavigatePageCommand(sender);
            });
          
            // In each chained assignment the _initial copy is set first, and the same value then
            // flows into the observable property. Both start equal, so a page left untouched
            // writes nothing back in DisappearingEvent. A game with no stored value starts off.
            Saturdaylotto = this.saturdaylotto_initial = Preferences.Get(PreferencesConstants.SATURDAYLOTTO.ToString(), false);
            Saturdayxlotto = this.saturdayxlotto_initial = Preferences.Get(PreferencesConstants.SATURDAYXLOTTO.ToString(), false);
            Saturdaygoldlotto = this.saturdaygoldlotto_initial = Preferences.Get(PreferencesConstants.SATURDAYGOLDLOTTO.ToString(), false);
            Tattslotto = this.tattslotto_initial = Preferences.Get(PreferencesConstants.TATTSLOTTO.ToString(), false);
            Millionairemedley = this.millionairemedley_initial = Preferences.Get(PreferencesConstants.MILLIONAIREMEDLEY.ToString(), false);
            Weekdaywindfall = this.weekdaywindfall_initial = Preferences.Get(PreferencesConstants.WEEKDAYWINDFALL.ToString(), false);
            Ozlotto = this.ozlotto_initial = Preferences.Get(PreferencesConstants.OZLOTTO.ToString(), false);
            Powerball = this.powerball_initial = Preferences.Get(PreferencesConstants.POWERBALL.ToString(), false);
            Setforlife = this.setforlife_initial = Preferences.Get(PreferencesConstants.SETFORLIFE.ToString(), false);
            Cash3 = this.cash3_initial = Preferences.Get(PreferencesConstants.CASH3.ToString(), false);
            Super66 = this.super66_initial = Preferences.Get(PreferencesConstants.SUPER66.ToString(), false);
            Lottostrike = this.lottostrike_initial = Preferences.Get(PreferencesConstants.LOTTOSTRIKE.ToString(), false);
            Mondaylotto = this.mondaylotto_initial = Preferences.Get(PreferencesConstants.MONDAYLOTTO.ToString(), false);
            Wednesdaylotto = this.wednesdaylotto_initial = Preferences.Get(PreferencesConstants.WEDNESDAYLOTTO.ToString(), false);
            // Push defaults to on when the key has never been stored, the same default that
            // UpdatePushNotification reads.
            PushNotification = Preferences.Get(PreferencesConstants.PushNotification.ToString(), true);

            // The same default region string appears in UpdateRegion. The two must stay equal, or
            // the first region change would be compared against a different value from the one
            // shown here.
            SelectedRegion = Preferences.Get(PreferencesConstants.SelectedRegion.ToString(), "New South Wales & ACT");            

            // Always starts false. Nothing else in this class sets it.
            IsDebug = false;            
        }
                

        /// <summary>
        /// Wraps UpdateSubscribedTopics so that a failure reading the plugin's topics is reported
        /// through Util.HandleError instead of escaping the command.
        /// </summary>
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
       
        /// <summary>
        /// Runs as async void from NavigatePageCommand, so every exception is caught inside to keep
        /// it from escaping. A null sender or a busy view model returns before the popup opens, so
        /// the finally block never closes a popup this call did not open.
        /// </summary>
        private async void ExecuteNavigatePageCommand(object sender)
        {
            if (sender == null)
            {
                return;
            }
            if (IsBusy)
            {
                return;
            }

            // IsBusy is set before the first await, so a second tap that arrives while the popup
            // is opening already sees the flag and returns.
            IsBusy = true;
            await Util.OpenLoadingPopup();
            try
            {
                await Util.NavigatePage(sender.ToString());                
            }
            catch (System.Net.WebException)
            {                
                // A missing connection is shown as an alert on the stored page. The return still
                // passes through finally, so IsBusy is cleared and the popups are closed.
                await Page.DisplayAlert("Internet connection", "There is no internet", "Ok");
                return;
            }
            catch (Exception e)
            {
                // Any other failure is handed to Util.HandleError without a method name.
                await Util.HandleError(e, null).ConfigureAwait(false);
            }
            finally
            {
                // Cleared on every exit path so that back navigation and later taps are not left
                // blocked.
                IsBusy = false;
                await Util.CloseAllPopup();
            }
        }

        /// <summary>
        /// Refuses to go back while IsBusy is set, for example during a page navigation or a
        /// push-notification change. Otherwise it pops one level off the Shell navigation stack.
        /// </summary>
        private async Task ExecuteBackCommand()
        {
            if (IsBusy)
            {
                return;
            }
            
            await Shell.Current.GoToAsync("..");
        }

       
        /// <summary>
        /// The toolkit generates LoadSettingCommand from this method. It re-reads the game toggles
        /// so the switches match what is stored at that moment. Only the observable properties are
        /// refreshed, not the _initial copies, so DisappearingEvent still compares against the
        /// constructor values.
        /// </summary>
        [RelayCommand]
        public async Task LoadSetting()
        {
            try
            {                 
                SelectedLotteryCompany();
            }
            catch (Exception e)
            {
                await Util.HandleError(e, "LoadSetting");
            }
        }
        /// <summary>
        /// Uses the same fourteen keys and defaults as the constructor but leaves the _initial
        /// copies alone.
        /// </summary>
        private void SelectedLotteryCompany()
        {
            Saturdaylotto = Preferences.Get(PreferencesConstants.SATURDAYLOTTO.ToString(), false);
            Saturdayxlotto = Preferences.Get(PreferencesConstants.SATURDAYXLOTTO.ToString(), false);
            Saturdaygoldlotto = Preferences.Get(PreferencesConstants.SATURDAYGOLDLOTTO.ToString(), false);
            Tattslotto = Preferences.Get(PreferencesConstants.TATTSLOTTO.ToString(), false);
            Millionairemedley = Preferences.Get(PreferencesConstants.MILLIONAIREMEDLEY.ToString(), false);
            Weekdaywindfall = Preferences.Get(PreferencesConstants.WEEKDAYWINDFALL.ToString(), false);
            Ozlotto = Preferences.Get(PreferencesConstants.OZLOTTO.ToString(), false);
            Powerball = Preferences.Get(PreferencesConstants.POWERBALL.ToString(), false);
            Setforlife = Preferences.Get(PreferencesConstants.SETFORLIFE.ToString(), false);
            Cash3 = Preferences.Get(PreferencesConstants.CASH3.ToString(), false);
            Super66 = Preferences.Get(PreferencesConstants.SUPER66.ToString(), false);
            Lottostrike = Preferences.Get(PreferencesConstants.LOTTOSTRIKE.ToString(), false);
            Mondaylotto = Preferences.Get(PreferencesConstants.MONDAYLOTTO.ToString(), false);
            Wednesdaylotto = Preferences.Get(PreferencesConstants.WEDNESDAYLOTTO.ToString(), false);
        }

        /// <summary>
        /// Does nothing when the region is null, empty or equal to the stored region, which
        /// defaults to the same string as the constructor. Otherwise it resets the game preferences
        /// through Util, stores the new region, and then turns games on. Three games are turned on
        /// for every region; the others only when App.SelectedRegionLottery holds an entry with the
        /// matching Id. Mondaylotto and Wednesdaylotto are not touched here.
        /// </summary>
        [RelayCommand]
        private async Task UpdateRegion(string region)
        {
            if (!string.IsNullOrEmpty(region))
            {                
                if (region != Preferences.Get(PreferencesConstants.SelectedRegion.ToString(), "New South Wales & ACT"))
                {                    
                    // Runs before any of the writes below, so the values written after it are the
                    // ones left in Preferences.
                    await Util.ResetAllLotteryGamePreferences();

                    Preferences.Set(PreferencesConstants.SelectedRegion.ToString(), region);

                    // Oz Lotto, Powerball and Set for Life are switched on for every region, in
                    // both the property and Preferences. The _initial copies are not updated.
                    // Example: if Ozlotto started false, leaving the page makes DisappearingEvent
                    // see true against false, write OZLOTTO again and set UpdateControl, which
                    // triggers the topic re-sync.
                    Ozlotto = true;
                    Powerball = true;
                    Setforlife = true;
                    Preferences.Set(PreferencesConstants.OZLOTTO.ToString(), true);
                    Preferences.Set(PreferencesConstants.POWERBALL.ToString(), true);
                    Preferences.Set(PreferencesConstants.SETFORLIFE.ToString(), true);

                    //Saturday Lotto
                    if (App.SelectedRegionLottery.FirstOrDefault(x => x.Id == "SATURDAYLOTTO") is not null)
                    {
                        Saturdaylotto = true;
                        Preferences.Set(PreferencesConstants.SATURDAYLOTTO.ToString(), true);
                    }
                    else
                    {                        
                        // When the region has no such game, only the property is cleared;
                        // Preferences keeps whatever the reset left. Example: a list holding Ids
                        // "SATURDAYLOTTO" and "CASH3" turns those two on and stores true for them,
                        // while Saturday X Lotto, Gold Lotto, Tatts Lotto and the other checked
                        // games show off.
                        Saturdaylotto = false;
                    }

                    //Saturday X Lotto
                    if (App.SelectedRegionLottery.FirstOrDefault(x => x.Id == "SATURDAYXLOTTO") is not null)
                    {
                        Saturdayxlotto = true;
                        Preferences.Set(PreferencesConstants.SATURDAYXLOTTO.ToString(), true);
                    }
                    else
                    {
                        Saturdayxlotto = false;
                    }

                    //Saturday Gold Lotto
                    if (App.SelectedRegionLottery.FirstOrDefault(x => x.Id == "SATURDAYGOLDLOTTO") is not null)
                    {
                        Saturdaygoldlotto = true;
                        Preferences.Set(PreferencesConstants.SATURDAYGOLDLOTTO.ToString(), true);
                    }
                    else
                    {
                        Saturdaygoldlotto = false;
                    }

                    //Tatts Lotto
                    if (App.SelectedRegionLottery.FirstOrDefault(x => x.Id == "TATTSLOTTO") is not null)
                    {
                        Tattslotto = true;
                        Preferences.Set(PreferencesConstants.TATTSLOTTO.ToString(), true);
                    }
                    else
                    {
                        Tattslotto = false;
                    }

                    //Weekday Windfall
                    if (App.SelectedRegionLottery.FirstOrDefault(x => x.Id == "WEEKDAYWINDFALL") is not null)
                    {
                        Weekdaywindfall = true;
                        Preferences.Set(PreferencesConstants.WEEKDAYWINDFALL.ToString(), true);
                    }
                    else
                    {
                        Weekdaywindfall = false;
                    }

                    //Millionaire Medley
                    if (App.SelectedRegionLottery.FirstOrDefault(x => x.Id == "MILLIONAIREMEDLEY") is not null)
                    {
                        Millionairemedley = true;
                        Preferences.Set(PreferencesConstants.MILLIONAIREMEDLEY.ToString(), true);
                    }
                    else
                    {
                        Millionairemedley = false;
                    }

                    //Cash 3
                    if (App.SelectedRegionLottery.FirstOrDefault(x => x.Id == "CASH3") is not null)
                    {
                        Cash3 = true;
                        Preferences.Set(PreferencesConstants.CASH3.ToString(), true);
                    }
                    else
                    {
                        Cash3 = false;
                    }

                    //Super 66
                    if (App.SelectedRegionLottery.FirstOrDefault(x => x.Id == "SUPER66") is not null)
                    {
                        Super66 = true;
                        Preferences.Set(PreferencesConstants.SUPER66.ToString(), true);
                    }
                    else
                    {
                        Super66 = false;
                    }

                    //Lotto Strike
                    if (App.SelectedRegionLottery.FirstOrDefault(x => x.Id == "LOTTOSTRIKE") is not null)
                    {
                        Lottostrike = true;
                        Preferences.Set(PreferencesConstants.LOTTOSTRIKE.ToString(), true);
                    }
                    else
                    {
                        Lottostrike = false;
                    }
                }
            }
        }

        /// <summary>
        /// Generated as DisappearingEventCommand. It writes back only the toggles that changed
        /// since construction. Example: Powerball started true and the user turned it off, so
        /// POWERBALL is stored false and UpdateControl is set true. Toggles that match their copies
        /// cause no writes.
        /// </summary>
        [RelayCommand]        
        private async Task DisappearingEvent()
        {
            try
            {                                
                if (ozlotto_initial != Ozlotto)
                {
                    Preferences.Set(PreferencesConstants.OZLOTTO.ToString(), Ozlotto);
                    Preferences.Set("UpdateControl", true);
                }
                if (saturdaylotto_initial != Saturdaylotto)
                {
                    Preferences.Set(PreferencesConstants.SATURDAYLOTTO.ToString(), Saturdaylotto);
                    Preferences.Set("UpdateControl", true);
                }
                if (saturdayxlotto_initial != Saturdayxlotto)
                {
                    Preferences.Set(PreferencesConstants.SATURDAYXLOTTO.ToString(), Saturdayxlotto);
                    Preferences.Set("UpdateControl", true);
                }
                if (saturdaygoldlotto_initial != Saturdaygoldlotto)
                {
                    Preferences.Set(PreferencesConstants.SATURDAYGOLDLOTTO.ToString(), Saturdaygoldlotto);
                    Preferences.Set("UpdateControl", true);
                }
                if (tattslotto_initial != Tattslotto)
                {
                    Preferences.Set(PreferencesConstants.TATTSLOTTO.ToString(), Tattslotto);
                    Preferences.Set("UpdateControl", true);
                }
                if (millionairemedley_initial != Millionairemedley)
                {
                    Preferences.Set(PreferencesConstants.MILLIONAIREMEDLEY.ToString(), Millionairemedley);
                    Preferences.Set("UpdateControl", true);
                }
                if (weekdaywindfall_initial != Weekdaywindfall)
                {
                    Preferences.Set(PreferencesConstants.WEEKDAYWINDFALL.ToString(), Weekdaywindfall);
                    Preferences.Set("UpdateControl", true);
                }
                if (powerball_initial != Powerball)
                {
                    Preferences.Set(PreferencesConstants.POWERBALL.ToString(), Powerball);
                    Preferences.Set("UpdateControl", true);
                }
                if (setforlife_initial != Setforlife)
                {
                    Preferences.Set(PreferencesConstants.SETFORLIFE.ToString(), Setforlife);
                    Preferences.Set("UpdateControl", true);
                }
                if (super66_initial != Super66)
                {
                    Preferences.Set(PreferencesConstants.SUPER66.ToString(), Super66);
                    Preferences.Set("UpdateControl", true);
                }
                if (cash3_initial != Cash3)
                {
                    Preferences.Set(PreferencesConstants.CASH3.ToString(), Cash3);
                    Preferences.Set("UpdateControl", true);
                }
                if (lottostrike_initial != Lottostrike)
                {
                    Preferences.Set(PreferencesConstants.LOTTOSTRIKE.ToString(), Lottostrike);
                    Preferences.Set("UpdateControl", true);
                }
                if (mondaylotto_initial != Mondaylotto)
                {
                    Preferences.Set(PreferencesConstants.MONDAYLOTTO.ToString(), Mondaylotto);
                    Preferences.Set("UpdateControl", true);
                }
                if (wednesdaylotto_initial != Wednesdaylotto)
                {
                    Preferences.Set(PreferencesConstants.WEDNESDAYLOTTO.ToString(), Wednesdaylotto);
                    Preferences.Set("UpdateControl", true);
                }
                                                
                // "UpdateControl" reads as true when the key has never been stored. So topics are
                // re-synced when push is on and that flag is set.
                if (PushNotification && Preferences.Get("UpdateControl", true))
                {                    
                    await ExecuteRegisterTagCommand();
                }                           
            }
            catch (Exception ex)
            {
                // Failures are reported under the name LeavingPageEvent rather than this method's
                // name.
                await Util.HandleError(ex, "LeavingPageEvent");
            }
        }

        /// <summary>
        /// Builds two lists from the current toggles and region: tags that should be subscribed and
        /// tags to drop. It then brings the plugin in line by subscribing to each wanted tag it
        /// does not yet report, and unsubscribing from each reported tag that is in the drop list.
        /// Subscribed tags that appear in neither list are left untouched.
        /// </summary>
        private async Task ExecuteRegisterTagCommand()
        {
            // topic holds the tags wanted now. topicToBeRemoved holds tags to drop, and it matters
            // only for tags that are currently subscribed.
            List<string> topic = new();
            List<string> topicToBeRemoved = new();

            #region Register notification Tag
            //General
            topic.Add(NotificationConstants.TAG_GENERAL);

            //OzLotto
            if (Ozlotto)
            {
                // Oz Lotto depends only on its toggle, as do Powerball and Set for Life further
                // down. The general tag is always wanted.
                topic.Add(NotificationConstants.TAG_OZLOTTO);
            }
            else
            {
                topicToBeRemoved.Add(NotificationConstants.TAG_OZLOTTO);
            }
            //Saturday Lotto            
            if (LotteryInitializer.LotteryExistInTheRegion(App.SelectedRegion, "SaturdayLotto"))
            {
                // A game that LotteryInitializer reports as absent from App.SelectedRegion goes to
                // the drop list whatever its toggle says. Example: Saturdaylotto is true but the
                // region lacks "SaturdayLotto", so TAG_SATURDAYLOTTO is dropped, not subscribed.
                if (Saturdaylotto)
                {
                    topic.Add(NotificationConstants.TAG_SATURDAYLOTTO);
                }
                else
                {
                    topicToBeRemoved.Add(NotificationConstants.TAG_SATURDAYLOTTO);
                }
            }
            else
            {
                topicToBeRemoved.Add(NotificationConstants.TAG_SATURDAYLOTTO);
            }
            //Saturday X Lotto
            if (LotteryInitializer.LotteryExistInTheRegion(App.SelectedRegion, "SaturdayXLotto"))
            {
                if (Saturdayxlotto)
                {
                    topic.Add(NotificationConstants.TAG_SATURDAYXLOTTO);
                }
                else
                {
                    topicToBeRemoved.Add(NotificationConstants.TAG_SATURDAYXLOTTO);
                }
            }
            else
            {
                topicToBeRemoved.Add(NotificationConstants.TAG_SATURDAYXLOTTO);
            }
            //Saturday Gold Lotto
            if (LotteryInitializer.LotteryExistInTheRegion(App.SelectedRegion, "SaturdayGoldLotto"))
            {
                if (Saturdaygoldlotto)
                {
                    topic.Add(NotificationConstants.TAG_SATURDAYGOLDLOTTO);
                }
                else
                {
                    topicToBeRemoved.Add(NotificationConstants.TAG_SATURDAYGOLDLOTTO);
                }
            }
            else
            {
                topicToBeRemoved.Add(NotificationConstants.TAG_SATURDAYGOLDLOTTO);
            }
            //Tatts Lotto
            if (LotteryInitializer.LotteryExistInTheRegion(App.SelectedRegion, "TattsLotto"))
            {
                if (Tattslotto)
                {
                    topic.Add(NotificationConstants.TAG_TATTSLOTTO);
                }
                else
                {
                    topicToBeRemoved.Add(NotificationConstants.TAG_TATTSLOTTO);
                }
            }
            else
            {
                topicToBeRemoved.Add(NotificationConstants.TAG_TATTSLOTTO);
            }
            //Millionaire Medley
            if (LotteryInitializer.LotteryExistInTheRegion(App.SelectedRegion, "MillionaireMedley"))
            {
                if (Millionairemedley)
                {
                    topic.Add(NotificationConstants.TAG_MILLIONAIREMEDLEY);
                }
                else
                {
                    topicToBeRemoved.Add(NotificationConstants.TAG_MILLIONAIREMEDLEY);
                }
            }
            else
            {
                topicToBeRemoved.Add(NotificationConstants.TAG_MILLIONAIREMEDLEY);
            }
            //Weekday Windfall
            if (LotteryInitializer.LotteryExistInTheRegion(App.SelectedRegion, "WeekdayWindfall"))
            {
                if (Weekdaywindfall)
                {
                    topic.Add(NotificationConstants.TAG_WEEKDAYWINDFALL);
                }
                else
                {
                    topicToBeRemoved.Add(NotificationConstants.TAG_WEEKDAYWINDFALL);
                }
            }
            else
            {
                topicToBeRemoved.Add(NotificationConstants.TAG_WEEKDAYWINDFALL);
            }
            //Powerball
            if (Powerball)
            {
                topic.Add(NotificationConstants.TAG_POWERBALL);
            }
            else
            {
                topicToBeRemoved.Add(NotificationConstants.TAG_POWERBALL);
            }
            //SetForLife
            if (Setforlife)
            {
                topic.Add(NotificationConstants.TAG_SETFORLIFE);
            }
            else
            {
                topicToBeRemoved.Add(NotificationConstants.TAG_SETFORLIFE);
            }
            //Lottostrike
            if (Lottostrike)
            {
                topic.Add(NotificationConstants.TAG_LOTTOSTRIKE);
            }
            else
            {
                topicToBeRemoved.Add(NotificationConstants.TAG_LOTTOSTRIKE);
            }
            //Super 66
            if (LotteryInitializer.LotteryExistInTheRegion(App.SelectedRegion, "Super66"))
            {
                if (Super66)
                {
                    topic.Add(NotificationConstants.TAG_SUPER66);
                }
                else
                {
                    topicToBeRemoved.Add(NotificationConstants.TAG_SUPER66);
                }
            }
            else
            {
                topicToBeRemoved.Add(NotificationConstants.TAG_SUPER66);
            }
            //Cash 3
            if (LotteryInitializer.LotteryExistInTheRegion(App.SelectedRegion, "Cash3"))
            {
                if (Cash3)
                {
                    topic.Add(NotificationConstants.TAG_CASH3);
                }
                else
                {
                    topicToBeRemoved.Add(NotificationConstants.TAG_CASH3);
                }
            }
            else
            {
                topicToBeRemoved.Add(NotificationConstants.TAG_CASH3);
            }
            //Lotto Strike
            if (LotteryInitializer.LotteryExistInTheRegion(App.SelectedRegion, "LottoStrike"))
            {
                if (Lottostrike)
                {
                    topic.Add(NotificationConstants.TAG_LOTTOSTRIKE);
                }
                else
                {
                    topicToBeRemoved.Add(NotificationConstants.TAG_LOTTOSTRIKE);
                }
            }
            else
            {
                topicToBeRemoved.Add(NotificationConstants.TAG_LOTTOSTRIKE);
            }
            #endregion

            #region Subscribe and Unsubscribe the Topic

            //Subscribe the new topic
            foreach (var item in topic)
            {                
                // Expects SubscribedTopics to have been filled by UpdateSubscribedTopics
                // beforehand. A tag is subscribed only if the plugin does not already report it.
                // Each subscribe refreshes SubscribedTopics, so the next pass looks up the newest
                // array.
                if (SubscribedTopics.FirstOrDefault(x => x.Topic == item) is null)
                {
                    await SubscribeToTopicAsync(item);
                }
            }

            // foreach reads the SubscribedTopics property once and walks that array, so the fresh
            // arrays assigned by UnsubscribeFromTopicAsync do not disturb the loop. Example: the
            // plugin reports the general tag and TAG_CASH3 while Cash3 is off, so only TAG_CASH3
            // is unsubscribed.
            foreach (SubscribedTopicViewModel t in SubscribedTopics)
            {
                if (topicToBeRemoved.Contains(t.Topic))
                {
                    await UnsubscribeFromTopicAsync(t.Topic);
                }
            }

            #endregion
        }

        /// <summary>
        /// The plugin call is made without await; the method is async only to await
        /// Util.HandleError. The subscribed list is rebuilt right after, so later lookups see the
        /// new topic.
        /// </summary>
        async Task SubscribeToTopicAsync(string topic)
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

        /// <summary>
        /// Also passed to each SubscribedTopicViewModel in UpdateSubscribedTopics, so unsubscribing
        /// from a single row goes through the same call and list refresh.
        /// </summary>
        async Task UnsubscribeFromTopicAsync(string topic)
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

        /// <summary>
        /// Lazily built and cached the same way as GetSubscribedTopicsCommand.
        /// </summary>
        public ICommand UnsubscribeAllTopicsCommand => unsubscribeAllTopicsCommand ?? (unsubscribeAllTopicsCommand = new AsyncRelayCommand(UnsubscribeAllTopicsAsync));
        /// <summary>
        /// Drops all topics in one plugin call and then refreshes the array. The push-off path in
        /// UpdatePushNotification uses it as well as the command.
        /// </summary>
        async Task UnsubscribeAllTopicsAsync()
        {            
            try
            {
                firebasePushNotification.UnsubscribeAllTopics();                
                UpdateSubscribedTopics();                
            }
            catch (Exception ex)
            {
                await Util.HandleError(ex, "UnsubscribeAllTopicsAsync");
            }
        }

        /// <summary>
        /// Replaces the whole array with one view model per topic the plugin reports, each given
        /// UnsubscribeFromTopicAsync. Assigning through the property raises the change
        /// notification, and an empty plugin list yields an empty array.
        /// </summary>
        void UpdateSubscribedTopics()
        {            
            SubscribedTopics = firebasePushNotification.SubscribedTopics.Select(t => new SubscribedTopicViewModel(t, UnsubscribeFromTopicAsync)).ToArray();            
        }

        /// <summary>
        /// Registers every channel from NotificationChannel.GetAll with the platform service, then
        /// reads back into Channels the ids of the channels the service holds. A failure in either
        /// step goes to Util.HandleError and leaves Channels as it was.
        /// </summary>
        async Task CreateNotificationChannelsAsync()
        {
            try
            {
                var channels = NotificationChannel.GetAll().ToArray();                                
                notificationChannels.CreateChannels(channels);
                UpdateNotificationChannels();                
            }
            catch (Exception ex)
            {
                await Util.HandleError(ex, "CreateNotificationChannelsAsync");                
            }
        }

        void UpdateNotificationChannels()
        {            
            Channels = notificationChannels.Channels.Select(c => c.ChannelId).ToArray();            
        }

        /// <summary>
        /// Generated as UpdatePushNotificationCommand and called with the switch's new value. When
        /// the value equals the stored preference, the method returns early, but finally still
        /// closes the popup and clears IsBusy. Example: stored true and toggle false shows the
        /// confirmation dialog; stored true and toggle true does nothing.
        /// </summary>
        [RelayCommand]        
        private async Task UpdatePushNotification(bool pushNotificationToggle)
        {
            if (IsBusy)
            {
                return;
            }
            IsBusy = true;
            await Util.OpenLoadingPopup();

            try
            {
                bool current_notif_pref = Preferences.Get(PreferencesConstants.PushNotification.ToString(), true);
                if (pushNotificationToggle == current_notif_pref)
                {
                    return;
                }
                if (pushNotificationToggle)
                {
                    // Turning on registers the device, pauses two seconds, creates channels, syncs
                    // the topic tags and refreshes the list. Only then is true stored, so an
                    // exception in any earlier step skips the store and the preference keeps
                    // saying off.
                    await firebasePushNotification.RegisterForPushNotificationsAsync();
                    await Task.Delay(2000);
                    await CreateNotificationChannelsAsync();
                    await ExecuteRegisterTagCommand();                    
                    UpdateSubscribedTopics();

                    PushNotification = true;
                    Preferences.Set(PreferencesConstants.PushNotification.ToString(), true);                    
                }
                else
                {
                    // Turning off asks first, through Application.Current.MainPage rather than the
                    // stored Page.
                    bool confirmed = await Application.Current.MainPage.DisplayAlert("Disable Push Notification", "Are you sure you want to disable push notifications?", "Yes", "No");
                    if (confirmed)
                    {
                        await firebasePushNotification.UnregisterForPushNotificationsAsync();                        
                        // Runs after unregistering. If the plugin then reports no token, the
                        // stored device token is cleared before all topics are dropped.
                        UpdateToken();                        
                        await UnsubscribeAllTopicsAsync();

                        // Stored false only after unregistering. An exception from unregistering
                        // jumps to the catch and leaves the preference on.
                        Preferences.Set(PreferencesConstants.PushNotification.ToString(), false);                        
                    }
                    else
                    {                        
                        // Declining turns the switch back on and repeats the enable steps. It
                        // loads the subscribed topics before ExecuteRegisterTagCommand compares
                        // against them, and then stores true.
                        PushNotification = true;
                        await firebasePushNotification.RegisterForPushNotificationsAsync();
                        await CreateNotificationChannelsAsync();
                        await GetSubscribedTopicsAsync();
                        await ExecuteRegisterTagCommand();

                        Preferences.Set(PreferencesConstants.PushNotification.ToString(), true);                        
                    }
                }
            }
            catch (Exception e)
            {
                await Util.HandleError(e, "PushNotification");
            }
            finally
            {
                IsBusy = false;
                // Closes only the loading popup, whereas page navigation closes all popups.
                await Util.CloseLoadingPopup();
            }
        }

        /// <summary>
        /// Acts only when the plugin has no token; if a token is present, the stored value is left
        /// as it is.
        /// </summary>
        void UpdateToken()
        {
            if (firebasePushNotification.Token == null)
            {
                Preferences.Set(PreferencesConstants.DeviceToken.ToString(), "");
            }
        }

        /// <summary>
        /// Clears the data cache through DataService, then executes the log controller's
        /// GoToLogsPageCommand with no parameter.
        /// </summary>
        [RelayCommand]
        private async Task LaunchLog()
        {
            await DataService.ClearCache();
            App.MYLogController.GoToLogsPageCommand.Execute(null);
        }
    }
}
