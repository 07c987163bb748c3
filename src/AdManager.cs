/*
 * Shows an optional banner and manages interstitial ads through the AdMob plugin. On start it
 * creates the banner if enabled and asks for an interstitial. DisplayInterstitial runs a coroutine
 * that shows a loaded interstitial and, one second later, asks for the next. The requesting flag
 * allows only one request at a time: it is cleared after a display or a failed load, and a failure
 * retries at once.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Prime31;
using ALRORIOTools;

public class AdManager : ALRORIOSingleton<AdManager>
{

    public bool InterstitialOnStartup = false;
    public bool bannerEnabled = false;
    public string androidBannerUnitId;
    public string iosBannerUnitId;
    public AdMobBanner bannerType;
    public AdMobLocation bannerLocation = AdMobLocation.TopCenter;

    public bool interstitialEnabled = true;
    public string androidInterstitialUnitId;
    public string iosInterstitialUnitId;
    /// <summary>
    /// Read by callers through IsInterstitialOnFailed and IsInterstitialOnWin; this class does not
    /// act on these two flags itself.
    /// </summary>
    public bool InterstitialOnFailed = true;
    public bool InterstitialOnWin = true;

    int InterstitialShowCount = 1;

    /// <summary>
    /// True while an interstitial request is outstanding, so that request() does not issue a second
    /// call.
    /// </summary>
    bool requesting;
    /// <summary>
    /// Lets ShowBanner and HideBanner act only on a real change, so repeated calls neither stack
    /// banners nor destroy one twice.
    /// </summary>
    bool bannerShown;

    void Start()
    {
        ShowBanner();
        request();
    }

    public void ShowBanner()
    {
        if (bannerEnabled && !bannerShown)
        {
            bannerShown = true;
            AdMob.createBanner(iosBannerUnitId, androidBannerUnitId, bannerType, bannerLocation);
        }
    }

    public void HideBanner()
    {
        if (bannerEnabled && bannerShown)
        {
            bannerShown = false;
            AdMob.destroyBanner();
        }
    }

    public void DisplayInterstitial()
    {
        if (interstitialEnabled)
        {
            StartCoroutine(ShowInterstitial());
        }
    }

    void request()
    {
        if (!requesting && interstitialEnabled)
        {
            requesting = true;
            AdMob.requestInterstital(androidInterstitialUnitId, iosInterstitialUnitId);
        }
    }

    /// <summary>
    /// If no interstitial is ready, nothing is shown and requesting stays true, so the request()
    /// below does nothing.
    /// </summary>
    IEnumerator ShowInterstitial()
    {
        if (AdMob.isInterstitalReady())
        {
            InterstitialShowCount += 1;
            AdMob.displayInterstital();
            requesting = false;
        }

        // WaitForSeconds runs in scaled time, so while Time.timeScale is 0 the next request waits
        // until time resumes.
        yield return new WaitForSeconds(1);

        request();
    }

    /// <summary>
    /// Handlers subscribe under the same flags that OnDisable checks, so both flags must stay
    /// unchanged between enable and disable for the handlers to be removed.
    /// </summary>
    void OnEnable()
    {
        // Listen to all impression-related events
        if (bannerEnabled)
        {
            AdMob.receivedAdEvent += receivedAdEvent;
            AdMob.failedToReceiveAdEvent += failedToReceiveAdEvent;
        }

        if (interstitialEnabled)
        {
            AdMob.interstitialReceivedAdEvent += interstitialReceivedAdEvent;
            AdMob.interstitialFailedToReceiveAdEvent += interstitialFailedToReceiveAdEvent;
        }
    }

    void OnDisable()
    {
        if (bannerEnabled)
        {
            AdMob.receivedAdEvent -= receivedAdEvent;
            AdMob.failedToReceiveAdEvent -= failedToReceiveAdEvent;
        }

        if (interstitialEnabled)
        {
            AdMob.interstitialReceivedAdEvent -= interstitialReceivedAdEvent;
            AdMob.interstitialFailedToReceiveAdEvent -= interstitialFailedToReceiveAdEvent;
        }
    }

    void receivedAdEvent()
    {
    }

    void failedToReceiveAdEvent(string error)
    {
    }

    void interstitialReceivedAdEvent()
    {
    }

    /// <summary>
    /// A failed load clears the flag and requests again straight away.
    /// </summary>
    void interstitialFailedToReceiveAdEvent(string error)
    {
        requesting = false;
        request();
    }

    public bool IsInterstitialOnWin()
    {
        return InterstitialOnWin;
    }

    public bool IsInterstitialOnFailed()
    {
        return InterstitialOnFailed;
    }
}
