/*
 * A CommunityToolkit popup with no logic of its own; its content comes from XAML.
 */
using CommunityToolkit.Maui.Core;
using Microsoft.Maui.Dispatching;
using CommunityToolkit.Maui.Views;
using AuLottery.Maui.Services;

namespace AuLottery.Maui.Views;

public partial class LoadingPopup : Popup
{
    public LoadingPopup()
    {
        // Builds the XAML-declared content; without this call the popup would show nothing.
        InitializeComponent();
    }
}
