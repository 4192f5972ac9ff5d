using AuLottery.Maui.ViewModels;

namespace AuLottery.Maui.Views.MainResult;

/// <summary>
/// Represents a content view for displaying the main results of the application.
/// </summary>
public partial class OzLottoContentView
{
    public OzLottoContentView()
    {
        InitializeComponent();
    }

    private void MoreRecordsButton_Clicked(object sender, EventArgs e)
    {
        (BindingContext as MainPageViewModel)?.LoadNextBatchRecordsCommand.Execute("OZLOTTO");
    }
}
