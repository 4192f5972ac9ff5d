#if ANDROID
using Android.Content;
using Plugin.Maui.AppRating.Platforms.Android;
#endif
using AuLottery.Maui.Services;
using Plugin.MauiMTAdmob.Controls;
using System;
using System.Threading.Tasks;

namespace AuLottery.Maui.Views.DetailResult;

public abstract class BaseDetailPage : ContentPage
{
    public MTAdView MyAds
    {
        get;set;
    }
    public string AdsId
    {
        get;set;
    }
    protected void myAds_AdsLoaded(object sender, EventArgs e)
    {
        
        if (App.ShowingAds)

        {
            MyAds.IsVisible = false;
            MyAds.IsVisible = true;
        }
        else
        {
            MyAds.IsVisible = false;
        }
    }
    protected async void myAds_AdsFailedToLoad(object sender, EventArgs e)
    {
        await Task.Delay(5000);
        MyAds.LoadAd();
    }
    protected void myAds_AdsClicked(object sender, EventArgs e)
    {
        Util.LogAdsClick(AdsId);
    }
    protected void myAds_AdsImpression(object sender, EventArgs e)
    { 
        Util.LogAdsImpression(AdsId);
    }


    protected void myAds_AdsOpened(object sender, EventArgs e)
    {
        Util.LogAdsOpen(AdsId);
    }

    protected void myAds_AdsClosed(object sender, EventArgs e)
    {
        Util.LogAdsClose(AdsId);
    }
}
