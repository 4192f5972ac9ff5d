/*
 * Sets up a page with no navigation bar whose bindings come from a view model built around the
 * page.
 */
using AuLottery.Maui.Services;
using AuLottery.Maui.ViewModels;
using Microsoft.Maui.Controls;
using SkiaSharp.Extended.UI.Controls;

namespace AuLottery.Maui.Views;

public partial class UpdatePage : ContentPage
{
    private UpdatePageViewModel vm;
    public UpdatePage()
    {
        InitializeComponent();
        NavigationPage.SetHasNavigationBar(this, false);
        // The view model is given this page, and the same instance is both stored in vm and used
        // as BindingContext.
        BindingContext = vm = new UpdatePageViewModel(this);
    }
}
