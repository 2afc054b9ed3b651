// Stand-in for the Google Analytics plugin's GoogleAnalyticsV4 component: the session start and
// each screen are logged (no analytics service is reached).
using UnityEngine;

public class GoogleAnalyticsV4 : MonoBehaviour
{
    public void StartSession() => Debug.Log("GoogleAnalytics: session started");
    public void LogScreen(string title) => Debug.Log("GoogleAnalytics: screen " + title);
}
