/*
 * Hosts an injected view model as binding context and hands it this page.
 */
namespace AuLottery.Maui.Views.FirstLaunch;

public partial class FirstLaunchMainPage : ContentPage
{
	public FirstLaunchMainPage(ViewModels.FirstLaunchVM.FirstLaunchMainPageViewModel vm)
	{
		InitializeComponent();
		BindingContext = vm;
		vm.Page = this;
	}
}
