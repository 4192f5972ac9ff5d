// Stand-in for the CommunityToolkit.Maui package (not served here): the tint of an image button's icon.
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace CommunityToolkit.Maui.Behaviors;

/// <summary>Holds the tint colour of the view it is attached to. Nothing is drawn here, so nothing is tinted.</summary>
public class IconTintColorBehavior : Behavior<View>
{
    public static readonly BindableProperty TintColorProperty =
        BindableProperty.Create(nameof(TintColor), typeof(Color), typeof(IconTintColorBehavior));

    public Color? TintColor
    {
        get => (Color?)GetValue(TintColorProperty);
        set => SetValue(TintColorProperty, value);
    }
}
