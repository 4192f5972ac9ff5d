/*
 * Code-behind for a view whose button asks the page's view model to load more CASH3 records.
 */
using System;
using AuLottery.Maui.ViewModels;

namespace AuLottery.Maui.Views.MainResult;

public partial class Cash3ContentView : ContentView
{
    public Cash3ContentView()
    {
        InitializeComponent();
    }

    private void MoreRecordsButton_Clicked(object sender, EventArgs e)
    {
        // Clicks do nothing unless the inherited binding context is a MainPageViewModel.
        if (BindingContext is MainPageViewModel viewModel)
            viewModel.LoadNextBatchRecordsCommand.Execute("CASH3");
    }
}
