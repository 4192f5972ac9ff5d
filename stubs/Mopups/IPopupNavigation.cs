// Stand-in for the Mopups package (not served here): what MopupService.Instance offers.
using Mopups.Pages;

namespace Mopups.Interfaces;

/// <summary>The stack of open popups, bottom first.</summary>
public interface IPopupNavigation
{
    IReadOnlyList<PopupPage> PopupStack { get; }

    /// <summary>Shows <paramref name="page"/> over the window's page and everything pushed before it.</summary>
    Task PushAsync(PopupPage page, bool animate = true);

    /// <summary>Closes the top popup; does nothing when none is open.</summary>
    Task PopAsync(bool animate = true);

    /// <summary>Closes every open popup, top first.</summary>
    Task PopAllAsync(bool animate = true);

    /// <summary>Closes <paramref name="page"/> wherever it is in the stack; does nothing when it is not open.</summary>
    Task RemovePageAsync(PopupPage page, bool animate = true);
}
