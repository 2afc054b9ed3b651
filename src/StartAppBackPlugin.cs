/*
 * Loads an ad on start; on Escape, quits the app unless the ad wrapper reports it handled back.
 */
using UnityEngine;

public class StartAppBackPlugin : MonoBehaviour {


	void Start () {
		StartApp.StartAppWrapper.loadAd();
	}
	
	void Update () {
		if (Input.GetKeyUp(KeyCode.Escape)) {
			if (StartApp.StartAppWrapper.onBackPressed(gameObject.name) == false) {
				exit();
			}
			
		}
	}
	
	private void exit() {
		Application.Quit();
	}
}
