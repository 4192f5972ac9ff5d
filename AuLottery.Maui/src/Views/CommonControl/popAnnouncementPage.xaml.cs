/*
 * Shows one announcement as a Mopups popup: the constructor builds a view model from it and binds
 * the page to it, and two tap handlers forward to that view model's close and dismiss commands.
 */
using Mopups.Pages;
using Microsoft.Maui.Controls;
using AuLottery.Maui.ViewModels.AnnouncementViewModel;
using AuLottery.Maui.Models;
using Mopups.Enums;
using Mopups.Animations;

namespace AuLottery.Maui.Views.CommonControl;

public partial class popAnnouncementPage : PopupPage
{
    /// <summary>
    /// Kept in a field so the tap handlers reach the same instance that serves as BindingContext.
    /// </summary>
    private readonly AnnouncementPageViewModel vm;

    public popAnnouncementPage(App_Announcement announcement)
    {
        InitializeComponent();

        BindingContext = vm = new AnnouncementPageViewModel(announcement);
    }

    private void OnCloseButtonTapped(object sender, TappedEventArgs e)
    {
        // Null is passed because the tap supplies no command parameter.
        vm.ClosePopupCommand.Execute(null);
    }

    private void OnDismissButtonTapped(object sender, TappedEventArgs e)
    {
        vm.DismissAndCloseCommand.Execute(null);
    }
}
