/*
 * Popup page that passes the draw dates and lottery type to its view model, binds it, runs its
 * setup command at once, and closes all popups when its button is clicked.
 */
using AuLottery.Maui.Models;
using AuLottery.Maui.ViewModels.CommonControlVM;
using Mopups.Services;
namespace AuLottery.Maui.Views.CommonControl;

public partial class popDrawSelectionPage : Mopups.Pages.PopupPage
{
    popDrawSelectionPageViewModel vm;
    public popDrawSelectionPage(List<DateOnly> dateTimes, string lotteryType)
    {
        InitializeComponent();
        BindingContext = vm = new popDrawSelectionPageViewModel(this, dateTimes, lotteryType);
        // Runs after BindingContext is set, so the bound controls show the prepared dates.
        vm.SetupDrawDateCommand.Execute(null);
    }

    private void Button_Clicked(object sender, EventArgs e)
    {
        Services.Util.CloseAllPopup();
    }
}
