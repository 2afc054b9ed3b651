// Stand-in for the Facebook SDK (Facebook.Unity): Init initialises and calls back, ActivateApp and
// the app invite log (the invite calls back), and log-in answers that the user is not logged in.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();
    public delegate void HideUnityDelegate(bool isUnityShown);
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public interface IResult
    {
        bool Cancelled { get; }
    }
    public interface ILoginResult : IResult { }
    public interface IAppInviteResult : IResult { }

    class Result : ILoginResult, IAppInviteResult
    {
        public bool Cancelled { get; set; }
    }

    public class AccessToken
    {
        public static AccessToken CurrentAccessToken => null;
        public string UserId { get; }
        public IEnumerable<string> Permissions { get; }
    }

    public static class FB
    {
        public static bool IsInitialized { get; private set; }
        public static bool IsLoggedIn => false;

        public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity = null)
        {
            IsInitialized = true;
            Debug.Log("FB.Init");
            onInitComplete?.Invoke();
        }

        public static void ActivateApp() => Debug.Log("FB.ActivateApp");

        /// <summary>
        /// Answers at once with a cancelled result and shows no log-in dialog, unlike the real SDK,
        /// which asks the user and reports what they chose.
        /// </summary>
        public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback) =>
            callback?.Invoke(new Result { Cancelled = true });

        public static class Mobile
        {
            public static void AppInvite(Uri appLinkUrl, Uri previewImageUrl = null, FacebookDelegate<IAppInviteResult> callback = null)
            {
                Debug.Log("FB.Mobile.AppInvite " + appLinkUrl);
                callback?.Invoke(new Result());
            }
        }
    }
}
