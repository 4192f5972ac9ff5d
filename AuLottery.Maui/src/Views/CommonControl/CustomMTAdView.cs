/*
 * Banner ad view that fixes its ad unit to the main banner id and reports ad lifecycle events
 * through Util logging helpers, tagging each with that id. The constructor sets the id before
 * subscribing every handler, and a failed load starts another load request.
 */
using AuLottery.Maui.Services;
using Plugin.MauiMTAdmob.Controls;
using Plugin.MauiMTAdmob.Extra;
using System;

namespace AuLottery.Maui.Views.CommonControl;

public class CustomMTAdView : MTAdView
{
    public CustomMTAdView()
    {
        AdsId = Ads_Constants.MAIN_Banner;
        AdsLoaded += myAds_AdsLoaded;
        AdsFailedToLoad += myAds_AdsFailedToLoad;
        AdsClicked += myAds_AdsClicked;
        AdsClosed += myAds_AdsClosed;
        AdsOpened += myAds_AdsOpened;
        AdsImpression += myAds_AdsImpression;
    }
    private void myAds_AdsClicked(object sender, EventArgs e)
    {
        Util.LogAdsClick(AdsId);
    }

    private void myAds_AdsClosed(object sender, EventArgs e)
    {
        Util.LogAdsClose(AdsId);
    }

    private void myAds_AdsFailedToLoad(object sender, MTEventArgs e)
    {
        // Requests a new ad at once, with no delay or retry limit.
        LoadAd();
    }
    private void myAds_AdsLoaded(object sender, EventArgs e)
    {
        Util.LogAdsOpen(AdsId);

    }
    private void myAds_AdsOpened(object sender, EventArgs e)
    {
        Util.LogAdsOpen(AdsId);
    }
    private void myAds_AdsImpression(object sender, EventArgs e)
    {
        Util.LogAdsImpression(AdsId);
    }
}
