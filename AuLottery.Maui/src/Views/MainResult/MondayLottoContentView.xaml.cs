/*
 * Clicking the button here asks the bound page view model to load more MONDAYLOTTO records.
 */
using AuLottery.Maui.ViewModels;

namespace AuLottery.Maui.Views.MainResult;


public partial class MondayLottoContentView : ContentView
{
	public MondayLottoContentView()
	{
		InitializeComponent();
	}

	private void MoreRecordsButton_Clicked(object? sender, EventArgs e)
	{
        // The click does nothing unless the binding context is a MainPageViewModel.
        if (BindingContext is MainPageViewModel vm)
        {
            vm.LoadNextBatchRecordsCommand.Execute("MONDAYLOTTO");
        }
    }
}
