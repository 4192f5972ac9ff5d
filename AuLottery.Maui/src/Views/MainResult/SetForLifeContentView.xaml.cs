using AuLottery.Maui.ViewModels;

namespace AuLottery.Maui.Views.MainResult;


/// <summary>
/// Interaction logic for SetForLifeContentView.xaml
/// </summary>
public partial class SetForLifeContentView : ContentView
{
    /// <summary>
    /// Initializes a new instance of the <see cref="SetForLifeContentView"/> class.
    /// </summary>
    public SetForLifeContentView()
    {
        InitializeComponent();
    }

    private void MoreRecordsButton_Clicked(object sender, EventArgs e)
    {
        if (BindingContext is MainPageViewModel mainPageViewModel)
        {
            mainPageViewModel.LoadNextBatchRecordsCommand.Execute("SETFORLIFE");
        }
    }
}
