/*
 * Loads an Audience Network interstitial ad and shows it as soon as it finishes loading; the
 * StartApp SDK is started when this object starts. A load failure is passed to StartUnityAds. The
 * ad is disposed when it is replaced or when this object is destroyed.
 */
using AudienceNetwork;
using UnityEngine;
using UnityEngine.SceneManagement;
using StartApp;


public class InterstitialAdFB : MonoBehaviour
{
	[Header("FAN")]
	private InterstitialAd interstitialAd;
	private bool isLoaded;
	[SerializeField] private string placementID;

    [SerializeField][Header("UNITY")]
    private string iosGameId;
    [SerializeField]
    private string androidGameId;
    [SerializeField]
    private bool enableTestMode;

    void Start()
	{
        StartApp();
    }

	public void LoadInterstitial()
	{
		// An earlier ad is disposed before it is replaced.
		if (interstitialAd != null)
			interstitialAd.Dispose();
		interstitialAd = new InterstitialAd(placementID);
		// Ties the ad's callbacks to this GameObject.
		interstitialAd.Register(gameObject);
		Debug.Log("Interstitial ad created.");

		interstitialAd.InterstitialAdDidLoad = delegate () {
			Debug.Log("Interstitial ad loaded.");
			// Setting isLoaded before the call is what lets ShowInterstitial show it; the flag
			// clears once shown, so each loaded ad shows once.
			isLoaded = true;
            ShowInterstitial();
        };

		interstitialAd.InterstitialAdDidFailWithError = delegate (string error) {
            Debug.Log("Interstitial ad failed to load with error: " + error);
            StartUnityAds();            
        };

		interstitialAd.InterstitialAdWillLogImpression = delegate () {
			Debug.Log("Interstitial ad logged impression.");
		};

		interstitialAd.InterstitialAdDidClick = delegate () {
			Debug.Log("Interstitial ad clicked.");
		};

		interstitialAd.LoadAd();
    }

	public void ShowInterstitial()
	{
		if (isLoaded) 
		{
			interstitialAd.Show();
			Debug.Log("Interstitial ad is showing.");
			isLoaded = false;
        } 
	}

	void OnDestroy()
	{
		// Guarded because LoadInterstitial may never have run.
		if (interstitialAd != null) 
		{
			interstitialAd.Dispose();
		}

		Debug.Log("InterstitialAdTest was destroyed!");
	}

    private void StartUnityAds()
    {
    }

    public void StartApp()
    {
        
        StartAppWrapper.init();
        
    }


    private void OnGUI() {
		
	}

}
