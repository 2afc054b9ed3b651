/*
 * Connects to the Facebook SDK on Awake. Once FB.Init reports success, InitCallback activates the
 * app and opens an app invite.
 */
using UnityEngine;
using Facebook.Unity;
using System;


public class FacebookManager : MonoBehaviour
{
	/// <summary>
	/// Read permissions requested by LoginFB; after a login, AuthCallback logs the user id and each
	/// granted permission.
	/// </summary>
	readonly string[] perms ={ "public_profile","email","user_friends" };

	// Use this for initialization
	void Awake()
	{
        InitFB();

    }
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// FB SECTION
	/// </summary>
	private void InitFB()
	{
		FB.Init(InitCallback, OnHideUnity);
	}
	private void InitCallback()
	{
		// Init can call back without succeeding, so IsInitialized is checked before any other FB
		// call.
		if (FB.IsInitialized)
		{
			FB.ActivateApp();
			InviteFB();
		}
		else
		{
			Debug.Log("Failed to Initialize the Facebook SDK");
		}
	}

	/// <summary>
	/// Passed to FB.Init as the hide-Unity callback; it only logs whether the game is visible.
	/// </summary>
	private void OnHideUnity(bool isGameShown)
	{
		Debug.Log("Is game showing? " + isGameShown);
	}
	void LoginFB()
	{
		FB.LogInWithReadPermissions(perms, AuthCallback);
	}
	private void AuthCallback(ILoginResult result)
	{
		if (FB.IsLoggedIn)
		{
			var aToken = Facebook.Unity.AccessToken.CurrentAccessToken;
			Debug.Log(aToken.UserId);
			foreach (string perm in aToken.Permissions)
			{
				Debug.Log(perm);
			}

		}
		else
		{
			Debug.Log("User cancelled login");
		}
	}
	void InviteFB()
	{
		Uri appLinkUrl = new Uri("https://fb.me/YOUR_APP_LINK_ID");
		FB.Mobile.AppInvite(appLinkUrl, callback: InviteFBCallback);
	}
	void InviteFBCallback(IAppInviteResult result) { Debug.Log("Failed to Initialize the Facebook SDK"); }
}
