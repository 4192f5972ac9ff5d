/*
 * Shows a popup with a title and message. The close button dismisses it, while the go-to button
 * dismisses it and then, if a target page was given, logs the tap and broadcasts that page name as
 * a received push notification for another part of the app to handle.
 */
using AuLottery.Maui.Models;
using AuLottery.Maui.Services;
using AULottery.NET8.Common.Models;
using CommunityToolkit.Mvvm.Messaging;
using Mopups.Pages;
using Mopups.Services;

namespace AuLottery.Maui.Views.CommonControl;

public partial class popResultNotificationPage : PopupPage
{
	public string NavigatePage { get; set; }

	public string NavigatePageDetails { get; set; }

	public popResultNotificationPage(string title, string message, string navigatePage, string navigatePageDetails = null)
	{
		InitializeComponent();
		lblTitle.Text = title;
		lblMessage.Text = message;
		NavigatePage = navigatePage;
		NavigatePageDetails = navigatePageDetails;
	}

	private void ImageButton_Clicked(object sender, EventArgs e)
	{
		// The pop is not awaited, so the handler returns before the popup closes.
		MopupService.Instance.PopAsync(true).ConfigureAwait(false);
	}

	private async void GoToButton_Clicked(object sender, EventArgs e)
	{
		await MopupService.Instance.PopAsync(true).ConfigureAwait(false);
		// The 500 ms pause runs after the pop finishes, so the message is sent only once the popup
		// is gone.
		await Task.Delay(500);
		string page = NavigatePage;
		// With a null or empty target, the popup just closes: nothing is logged or sent.
		if (string.IsNullOrEmpty(page))
		{
			return;
		}
		Util.LogUserActivity(AULottery.NET8.Common.Models.ActivityModel.UserActivityType.APP_NOTIFICATION_TAPPED, page, null);
		WeakReferenceMessenger.Default.Send<Models.PushNotificationModel.PushNotificationReceived>(new Models.PushNotificationModel.PushNotificationReceived(page));
	}
}
