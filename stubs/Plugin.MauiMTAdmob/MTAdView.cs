// Stand-in for the Plugin.MauiMTAdmob package (banner ad view): not the real library.
// It loads no ad and talks to no ad network; a host or a test plays the network through RaiseAdEvent.
using Plugin.MauiMTAdmob.Extra;

namespace Plugin.MauiMTAdmob.Controls;

public class MTAdView : View
{
    public MTAdView()
    {
    }

    public string AdsId { get; set; } = "";

    public event EventHandler? AdsClicked;
    public event EventHandler? AdsClosed;
    public event EventHandler<MTEventArgs>? AdsFailedToLoad;
    public event EventHandler? AdsImpression;
    public event EventHandler? AdsLoaded;
    public event EventHandler? AdsOpened;

    /// <summary>Loads no ad and raises nothing: there is no ad network here. Prints "[Ads] load &lt;AdsId&gt;".</summary>
    public void LoadAd(string? adsId = null)
    {
        if (!string.IsNullOrEmpty(adsId))
            AdsId = adsId;
        Console.WriteLine($"[Ads] load {AdsId}");
    }

    /// <summary>
    /// Host/test entry point: plays the ad network and raises one event by its name
    /// ("AdsClicked", "AdsClosed", "AdsFailedToLoad", "AdsImpression", "AdsLoaded", "AdsOpened").
    /// </summary>
    public void RaiseAdEvent(string eventName)
    {
        switch (eventName)
        {
            case nameof(AdsClicked): AdsClicked?.Invoke(this, EventArgs.Empty); break;
            case nameof(AdsClosed): AdsClosed?.Invoke(this, EventArgs.Empty); break;
            case nameof(AdsFailedToLoad): AdsFailedToLoad?.Invoke(this, new MTEventArgs()); break;
            case nameof(AdsImpression): AdsImpression?.Invoke(this, EventArgs.Empty); break;
            case nameof(AdsLoaded): AdsLoaded?.Invoke(this, EventArgs.Empty); break;
            case nameof(AdsOpened): AdsOpened?.Invoke(this, EventArgs.Empty); break;
            default: throw new ArgumentException($"Unknown ad event '{eventName}'.", nameof(eventName));
        }
    }
}
