// Stand-in for the CommunityToolkit.Maui package (not served here): the base class of the app's LoadingPopup.
using Microsoft.Maui.Controls;

namespace CommunityToolkit.Maui.Views;

/// <summary>A view meant to be shown over a page; its one child is its Content.</summary>
[ContentProperty(nameof(Content))]
public class Popup : ContentView
{
}
