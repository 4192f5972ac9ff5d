// Stand-in for the Mopups package (not served here): the type of PopupPage.Animation.
namespace Mopups.Interfaces;

/// <summary>An enter/leave animation of a popup. The stand-in plays none, so it has no members.</summary>
public interface IPopupAnimation
{
}
