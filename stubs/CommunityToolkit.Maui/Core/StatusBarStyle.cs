// Stand-in for the CommunityToolkit.Maui.Core package (not served here): the colour of the status bar's text and icons.
namespace CommunityToolkit.Maui.Core;

public enum StatusBarStyle
{
    Default,
    LightContent,
    DarkContent,
}
