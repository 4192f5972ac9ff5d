// Stand-in for the Sharpnado.Tabs.Maui package (not served here): the layout choices of a TabHostView.
namespace Sharpnado.Tabs;

public enum OrientationType
{
    Horizontal,
    Vertical,
}

public enum TabType
{
    Fixed,
    Scrollable,
}
