// Stand-in for the AdMob plug-in, an ad service that is not rebuilt: it prints the ads that it would
// show and answers each load on a later frame of the engine stand-in. Unit ids are read as on Android,
// and an empty one fails to load.
using System;
using UnityEngine;

namespace Prime31
{
    public enum AdMobBanner
    {
        SmartBanner
    }

    public enum AdMobLocation
    {
        TopCenter
    }

    public static class AdMob
    {
        public static event Action receivedAdEvent;
        public static event Action<string> failedToReceiveAdEvent;
        public static event Action interstitialReceivedAdEvent;
        public static event Action<string> interstitialFailedToReceiveAdEvent;
        internal static bool interstitialReady;

        public static void createBanner(string iosUnitId, string androidUnitId, AdMobBanner bannerType, AdMobLocation location)
        {
            Console.WriteLine("AdMob: banner shown at " + location);
            Host.later.Enqueue(() =>
            {
                if (string.IsNullOrEmpty(androidUnitId)) { failedToReceiveAdEvent?.Invoke("No banner unit id"); }
                else { receivedAdEvent?.Invoke(); }
            });
        }

        public static void destroyBanner()
        {
            Console.WriteLine("AdMob: banner removed");
        }

        public static void requestInterstital(string androidUnitId, string iosUnitId)
        {
            Host.later.Enqueue(() =>
            {
                if (string.IsNullOrEmpty(androidUnitId)) { interstitialFailedToReceiveAdEvent?.Invoke("No interstitial unit id"); return; }
                interstitialReady = true;
                interstitialReceivedAdEvent?.Invoke();
            });
        }

        public static bool isInterstitalReady() => interstitialReady;

        public static void displayInterstital()
        {
            interstitialReady = false;
            Console.WriteLine("AdMob: interstitial shown");
        }
    }
}
