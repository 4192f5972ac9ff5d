/*
 * Code-behind for the settings page. The constructor builds a SettingPageViewModel from the
 * push-notification services, binds it, and then loads the settings and the subscribed topics.
 * Leaving the page runs the view model's disappearing command. The lottery checkbox and switch
 * handlers stop the user from turning off the last selected lottery. The push-notification switch
 * and the region picker pass their new values to view model commands.
 */
using AuLottery.Maui.ViewModels.SettingVM;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace AuLottery.Maui.Views.Settings;

public partial class SettingPage : ContentPage
{
    SettingPageViewModel vm;
    public SettingPage(Plugin.FirebasePushNotifications.IFirebasePushNotification firebasePushNotification,
        Plugin.FirebasePushNotifications.INotificationChannels notificationChannels,
        Plugin.FirebasePushNotifications.INotificationPermissions notificationPermissions)
    {
        InitializeComponent();

        // vm is assigned here, after InitializeComponent, so it must be set before the two
        // commands below run.
        BindingContext = vm = new SettingPageViewModel(this, firebasePushNotification, notificationChannels, notificationPermissions);

        vm.LoadSettingCommand.Execute(null);
        vm.GetSubscribedTopicsCommand.Execute(null);
    }

    protected override void OnDisappearing()
    {
        base.OnDisappearing();
        vm.DisappearingEventCommand.Execute(null);
    }

    async void LotteryCheckBox_CheckedChanged(object sender, CheckedChangedEventArgs e)
    {
        // The guard triggers only when the control is being turned off and every lottery flag on
        // the view model reads false.
        if (!e.Value && !vm.Ozlotto && !vm.Powerball
            && (!vm.Saturdaylotto && !vm.Saturdayxlotto && !vm.Saturdaygoldlotto && !vm.Tattslotto)
            && !vm.Setforlife && (!vm.Millionairemedley && !vm.Weekdaywindfall)
            && !vm.Super66 && !vm.Cash3 && !vm.Mondaylotto && !vm.Wednesdaylotto && !vm.Lottostrike)
        {
            // After the snackbar, the control is re-checked. That raises the event again with
            // e.Value true, so the guard fails and the handler does not loop.
            await Services.Util.CallSnackBar(AuLottery.Maui.Resources.Languages.AppResources.SelectOneLottery);
            ((CheckBox)sender).IsChecked = true;
        }   
    }

    async void Switch_Toggled(object sender, ToggledEventArgs e)
    {
        if (!e.Value && !vm.Ozlotto && !vm.Powerball
            && !vm.Saturdaylotto && !vm.Saturdayxlotto && !vm.Saturdaygoldlotto && !vm.Tattslotto
            && !vm.Setforlife && !vm.Millionairemedley && !vm.Weekdaywindfall
            && !vm.Super66 && !vm.Cash3 && !vm.Mondaylotto && !vm.Wednesdaylotto && !vm.Lottostrike)
        {
            await Services.Util.CallSnackBar(AuLottery.Maui.Resources.Languages.AppResources.SelectOneLottery);
            ((Switch)sender).IsToggled = true;
        }
    }

    void Switch_PushNotification_Toggled(object sender, ToggledEventArgs e)
    {
        // vm is only set after InitializeComponent returns, so this check skips any event raised
        // before then.
        if (vm != null)
        {
            vm.UpdatePushNotificationCommand.Execute(e.Value);    
        }
    }
    void Picker_SelectedIndexChanged(object sender, EventArgs e)
    {
        if (vm != null)
        {
            Picker picker = sender as Picker;

            // The selected item's string form is passed as the region.
            vm.UpdateRegionCommand.Execute(picker.SelectedItem.ToString());
        }
    }
}
