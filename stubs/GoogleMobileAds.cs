// Stand-in for Google Mobile Ads (AdMob): an ad service that never has an ad here; every request fails to load.
using System;

namespace GoogleMobileAds.Api
{
    public enum AdSize
    {
        SmartBanner
    }

    public enum AdPosition
    {
        Bottom
    }

    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build()
            {
                return new AdRequest();
            }
        }
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
    }

#pragma warning disable 67
    public class Ad
    {
        public event EventHandler<EventArgs> AdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> AdFailedToLoad;
        public event EventHandler<EventArgs> AdOpened;
        public event EventHandler<EventArgs> AdClosing;
        public event EventHandler<EventArgs> AdClosed;
        public event EventHandler<EventArgs> AdLeftApplication;

        public void LoadAd(AdRequest request)
        {
            // Each load raises AdFailedToLoad at once inside LoadAd, and AdLoaded never fires,
            // unlike the real SDK, which loads asynchronously and can succeed.
            if (AdFailedToLoad != null) AdFailedToLoad(this, new AdFailedToLoadEventArgs());
        }

        public void Show()
        {
        }
    }
#pragma warning restore 67

    public class BannerView : Ad
    {
        public BannerView(string adUnitId, AdSize adSize, AdPosition position)
        {
        }

        public void Hide()
        {
        }
    }

    public class InterstitialAd : Ad
    {
        public InterstitialAd(string adUnitId)
        {
        }

        public bool IsLoaded()
        {
            return false;
        }

        public void Destroy()
        {
        }
    }
}
