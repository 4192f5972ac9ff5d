namespace AuLottery.Maui.Views.FirstLaunch;

using AuLottery.Maui.ViewModels.FirstLaunchVM;

public partial class FirstLaunchEnableNotificationPage : ContentPage
{
    /// <summary>
    /// Initializes a new instance of the <see cref="FirstLaunchEnableNotificationPage"/> class.
    /// </summary>
    /// <param name="vm">The vm.</param>
    public FirstLaunchEnableNotificationPage(FirstLaunchEnableNotificationPageViewModel vm)
	{
		this.InitializeComponent();
        this.BindingContext = vm;
    }
}
