// Stand-in for the Sharpnado.Tabs.Maui package (not served here): a tab that shows an icon.
using Microsoft.Maui.Controls;

namespace Sharpnado.Tabs;

public class BottomTabItem : TabItem
{
    public static readonly BindableProperty IconImageSourceProperty =
        BindableProperty.Create(nameof(IconImageSource), typeof(ImageSource), typeof(BottomTabItem),
            propertyChanged: (b, o, n) => ((BottomTabItem)b)._icon.Source = (ImageSource?)n);

    private readonly Image _icon = new();

    public BottomTabItem() => Content = _icon;

    public ImageSource? IconImageSource
    {
        get => (ImageSource?)GetValue(IconImageSourceProperty);
        set => SetValue(IconImageSourceProperty, value);
    }
}
