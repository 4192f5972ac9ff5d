/*
 * Code-behind whose button asks the bound main page view model to load another batch of records.
 */
using AuLottery.Maui.ViewModels;

namespace AuLottery.Maui.Views.MainResult;

public partial class MillionaireMedleyContentView : ContentView
{
	public MillionaireMedleyContentView()
	{
		InitializeComponent();
	}

    private void MoreRecordsButton_Clicked(object sender, EventArgs e)
    {
        // If the binding context is not a MainPageViewModel, the click does nothing.
        if (BindingContext is MainPageViewModel viewModel)
        {
            viewModel.LoadNextBatchRecordsCommand.Execute("MILLIONAIREMEDLEY");
        }
    }
}
