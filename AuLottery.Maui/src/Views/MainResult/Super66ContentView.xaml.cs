/*
 * Code-behind for a content view whose button asks the page view model to load more SUPER66
 * records.
 */
namespace AuLottery.Maui.Views.MainResult;

public partial class Super66ContentView : ContentView
{
	public Super66ContentView()
	{
		InitializeComponent();
	}

	void MoreRecordsButton_Clicked(object sender, EventArgs e)
	{
		// Does nothing unless the binding context is a MainPageViewModel, so clicks elsewhere are
		// ignored.
		if (BindingContext is ViewModels.MainPageViewModel viewModel)
			viewModel.LoadNextBatchRecordsCommand.Execute("SUPER66");
	}
}
