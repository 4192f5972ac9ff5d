/*
 * Code-behind for a view whose button asks the page's view model to load more Powerball records.
 */
namespace AuLottery.Maui.Views.MainResult
{
    public partial class PowerballContentView : global::Microsoft.Maui.Controls.ContentView
    {
        public PowerballContentView()
        {
            InitializeComponent();
        }

        private void MoreRecordsButton_Clicked(object sender, global::System.EventArgs e)
        {
            // If the binding context is not a MainPageViewModel, the click does nothing.
            if (BindingContext is global::AuLottery.Maui.ViewModels.MainPageViewModel vm)
            {
                vm.LoadNextBatchRecordsCommand.Execute("POWERBALL");
            }
        }
    }
}
