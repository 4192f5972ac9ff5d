// Stand-in for the Mopups package (not served here): the app's entry to the popup stack.
using Mopups.Interfaces;

namespace Mopups.Services;

public static class MopupService
{
    public static IPopupNavigation Instance { get; } = new PopupNavigation();
}
