/*
 * Displays a message: the page builds its view model from itself and the given text, then binds to
 * it.
 */
using CommunityToolkit.Maui.Behaviors;

using AuLottery.Maui.ViewModels;

namespace AuLottery.Maui.Views;

public partial class NotificationPage : ContentPage
{
    NotificationPageViewModel? vm;

    public NotificationPage(string message)
    {
        InitializeComponent();
        // The view model gets this page and the message, and the field keeps a reference to it.
        BindingContext = vm = new NotificationPageViewModel(this, message);
    }
}
