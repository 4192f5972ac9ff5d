/*
 * Code-behind whose button handler asks the bound main-page view model to load the next batch of
 * Saturday Lotto records.
 */
using AuLottery.Maui.Services;
using CommunityToolkit.Maui.Converters;
using AuLottery.Maui.ViewModels;
namespace AuLottery.Maui.Views.MainResult;

public partial class SaturdayLottoContentView : ContentView
{
	public SaturdayLottoContentView()
	{
		InitializeComponent();
	}

    
    private void MoreRecordsButton_Clicked(object sender, EventArgs e)
    {
        // Clicks do nothing unless the binding context is a MainPageViewModel.
        if (this.BindingContext is MainPageViewModel viewModel)
        {
            viewModel.LoadNextBatchRecordsCommand.Execute("SATURDAYLOTTO");
        }
    }
}
