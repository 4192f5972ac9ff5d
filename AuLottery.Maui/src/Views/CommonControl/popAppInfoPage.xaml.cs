/*
 * Popup page whose view model, given this page and the rating service, fetches a token as soon as
 * the popup is built and handles closing.
 */
using AuLottery.Maui.ViewModels.AppInfoViewModel;
using Mopups.Pages;
using Plugin.Maui.AppRating;

namespace AuLottery.Maui.Views.CommonControl;

public partial class popAppInfoPage : PopupPage
{
    readonly InfoPageViewModel vm;
    public popAppInfoPage(IAppRating appRating)
    {
        InitializeComponent();
        BindingContext = vm = new InfoPageViewModel(this, appRating);
        // Runs once per popup instance, after the binding context is set.
        vm.GetTokenCommand.Execute(null);
    }

    private void OnCloseButtonTapped(object sender, TappedEventArgs e)
    {
        vm.ClosePopupCommand.Execute(null);
    }
}
