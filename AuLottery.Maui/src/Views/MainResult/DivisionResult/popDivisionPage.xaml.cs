/*
 * Shows a popup of lottery division results. The constructor hands the given game data and the
 * page itself to a DivisionViewModel, binds it, and starts loading. A button hands closing to
 * Util.CloseAllPopup.
 */
using Mopups.Pages;
using Mopups.Services;
using Mopups.Animations;
using AuLottery.Maui.ViewModels;
using AuLottery.Maui.Services;

namespace AuLottery.Maui.Views.MainResult.DivisionResult;

public partial class popDivisionPage : PopupPage
{
    // Declaration
    DivisionViewModel vm;

    public popDivisionPage(object lotteryGameData)
    {
        // Initiate XAML component
        InitializeComponent();

        // setup BindingContext
        BindingContext = vm = new DivisionViewModel(this, lotteryGameData);

        // NULL       
        if (vm != null)
        {
            // Loading is triggered from the constructor, so it begins before the popup is
            // displayed.
            vm.LoadDivisionDataCommand.Execute(null);
        }
    }

    // Closes current popup page
    private async void Button_Clicked(object sender, EventArgs e)
    {
        // Closing goes through Util.CloseAllPopup rather than this page alone.
        await Util.CloseAllPopup();
    }
}
