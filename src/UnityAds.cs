/*
 * Holds Inspector-set Unity Ads game IDs per platform and a test-mode flag.
 */
using UnityEngine;


public class UnityAds : MonoBehaviour {

    [SerializeField]
    private string iosGameId;
    [SerializeField]
    private string androidGameId;
    [SerializeField]
    private bool enableTestMode;

    public void StartUnityAds()
    {
    }


}
