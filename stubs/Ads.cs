// Stand-ins for the ad networks (no ad service is rebuilt here): Facebook Audience Network
// (AudienceNetwork: an interstitial loads at once and calls InterstitialAdDidLoad; Show logs) and
// StartApp (init and loadAd log; onBackPressed never takes the back press).
using System;
using UnityEngine;

namespace AudienceNetwork
{
    public delegate void FBInterstitialAdBridgeCallback();
    public delegate void FBInterstitialAdBridgeErrorCallback(string error);

    public class InterstitialAd : IDisposable
    {
        readonly string placementId;
        public FBInterstitialAdBridgeCallback InterstitialAdDidLoad, InterstitialAdWillLogImpression, InterstitialAdDidClick;
        public FBInterstitialAdBridgeErrorCallback InterstitialAdDidFailWithError;

        public InterstitialAd(string placementId) { this.placementId = placementId; }
        public void Register(GameObject gameObject) { }

        public void LoadAd()
        {
            Debug.Log("AudienceNetwork: interstitial " + placementId + " loaded");
            InterstitialAdDidLoad?.Invoke();
        }

        public bool Show()
        {
            Debug.Log("AudienceNetwork: interstitial " + placementId + " shown");
            InterstitialAdWillLogImpression?.Invoke();
            return true;
        }

        public void Dispose() { }
    }
}

namespace StartApp
{
    public static class StartAppWrapper
    {
        public static void init() => Debug.Log("StartApp.init");
        public static void loadAd() => Debug.Log("StartApp.loadAd");
        public static bool onBackPressed(string gameObjectName) => false;
    }
}
