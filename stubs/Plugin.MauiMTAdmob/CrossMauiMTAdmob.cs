// Stand-in for the Plugin.MauiMTAdmob package (ad settings): not the real library.
// It only keeps the settings the app gives it; no ad network reads them.
namespace Plugin.MauiMTAdmob;

public static class CrossMauiMTAdmob
{
    public static MauiMTAdmobSettings Current { get; } = new();
}

public class MauiMTAdmobSettings
{
    public bool UserPersonalizedAds { get; set; }
    public bool ComplyWithFamilyPolicies { get; set; }
    public bool UseRestrictedDataProcessing { get; set; }
}
