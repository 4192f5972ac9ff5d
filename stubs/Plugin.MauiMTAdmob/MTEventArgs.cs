// Stand-in for the Plugin.MauiMTAdmob package (ad event arguments): not the real library.
namespace Plugin.MauiMTAdmob.Extra;

public class MTEventArgs : EventArgs
{
}
