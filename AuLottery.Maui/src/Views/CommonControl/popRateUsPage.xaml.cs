/*
 * Popup page that builds its view model from itself and the injected app-rating service.
 */
using Mopups.Pages;
using Plugin.Maui.AppRating;
using AuLottery.Maui.ViewModels;
using AuLottery.Maui.ViewModels.CommonControlVM;

namespace AuLottery.Maui.Views.CommonControl;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class popRateUsPage : PopupPage
{
     popRateUsPageViewModel vm;
    public popRateUsPage(IAppRating appRating)
    {
        InitializeComponent();
        // One view model instance is stored in the field and also set as the binding context.
        BindingContext= vm = new popRateUsPageViewModel(this, appRating);
    }
}
