// Stand-in for the Mopups package (not served here): the base class of the app's popup pages.
using Microsoft.Maui.Controls;
using Mopups.Interfaces;

namespace Mopups.Pages;

/// <summary>A page shown over the window's page by <see cref="Services.MopupService"/>.</summary>
public class PopupPage : ContentPage
{
    public static readonly BindableProperty AnimationProperty =
        BindableProperty.Create(nameof(Animation), typeof(IPopupAnimation), typeof(PopupPage));

    /// <summary>How the popup would enter and leave; kept, never played.</summary>
    public IPopupAnimation? Animation
    {
        get => (IPopupAnimation?)GetValue(AnimationProperty);
        set => SetValue(AnimationProperty, value);
    }
}
