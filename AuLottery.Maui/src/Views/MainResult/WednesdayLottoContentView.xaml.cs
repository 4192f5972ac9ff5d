/*
 * Code-behind for a content view whose button asks the page's view model to load more records for
 * WEDNESDAYLOTTO.
 */
using AuLottery.Maui.ViewModels;

namespace AuLottery.Maui.Views.MainResult;

public partial class WednesdayLottoContentView : ContentView
{
    public WednesdayLottoContentView()
    {
        InitializeComponent();
    }

    private void MoreRecordsButton_Clicked(object sender, EventArgs e)
    {
        // If BindingContext is not a MainPageViewModel, the cast gives null and the click does
        // nothing.
        var contentViewModel = BindingContext as MainPageViewModel;
        contentViewModel?.LoadNextBatchRecordsCommand.Execute(@"WEDNESDAYLOTTO");
    }
}
