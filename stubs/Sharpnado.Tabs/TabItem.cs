// Stand-in for the Sharpnado.Tabs.Maui package (not served here): one tab of a TabHostView.
using Microsoft.Maui.Controls;

namespace Sharpnado.Tabs;

public class TabItem : ContentView
{
}
