/*
 * Wraps a single GoogleAnalyticsV4 component: getInstance finds one in the scene or creates a
 * persistent one, and the log methods send screen names through it. The static SetLog maps game
 * states to screen names and logs nothing for MainMenu or SelectTank.
 */
using UnityEngine;

public class GoogleAnalytics : MonoBehaviour {

	protected GoogleAnalytics() {}
	private static GoogleAnalyticsV4 instance = null;
	
	public static GoogleAnalyticsV4 getInstance
	{
		get
		{
			if (instance == null)
			{
				instance = FindObjectOfType<GoogleAnalyticsV4>();
				
				if (instance == null)
				{
					GameObject go = new GameObject("GoogleAnalytics");
					DontDestroyOnLoad(go);
					instance = go.AddComponent<GoogleAnalyticsV4>();
				}
			}
			return instance;
		}
		
		private set { }
	}

	/// <summary>
	/// This uses the cached field directly, so getInstance must have been read first.
	/// </summary>
	public void StartAnalytics(){
		instance.StartSession();
	}

	public void SetLog(string name){
		instance.LogScreen (name);
	}
	public static void SetLog(GameManager.GameState state){

			if(state == GameManager.GameState.Single){
				instance.LogScreen("Single Game");
			}else if (state == GameManager.GameState.Game) {
				instance.LogScreen("Multi Game");
			}else if (state == GameManager.GameState.Online) {
				instance.LogScreen("Online Game");
			}
	}

}
