/*
 * Starts the game and counts engine log lines to check that each outside service is started once
 * and reacts as expected.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static Game;
using static Host;

public class ServiceTests
{
    /// <summary>
    /// Counts log lines that contain the text anywhere in the line.
    /// </summary>
    static int Count(string text) => Engine.Log.Count(l => l.Contains(text));

    [Fact]
    public void FacebookInitialisesActivatesTheAppAndOpensTheInvite()
    {
        Start();
        Assert.Equal(1, Count("FB.Init"));
        Assert.Equal(1, Count("FB.ActivateApp"));
        Assert.Equal(1, Count("FB.Mobile.AppInvite https://fb.me/"));
    }

    [Fact]
    public void InterstitialLoadsAndShowsOnceAndStartAppStarts()
    {
        Start();
        Assert.Equal(1, Count("StartApp.init"));
        var ads = Get<InterstitialAdFB>("InterstitialAdFB");
        // Loading the interstitial also shows it, logging one shown line; a later ShowInterstitial
        // call adds no second showing.
        ads.LoadInterstitial();
        Assert.Equal(1, Count("Interstitial ad loaded."));
        Assert.Equal(1, Engine.Log.Count(l => l.StartsWith("AudienceNetwork") && l.EndsWith(" shown")));
        Assert.Equal(1, Count("Interstitial ad is showing."));
        ads.ShowInterstitial();
        Assert.Equal(1, Count("Interstitial ad is showing."));
    }

    [Fact]
    public void BackKeyGoesToStartAppAndQuitsWhenNotTaken()
    {
        Start();
        Assert.Equal(1, Count("StartApp.loadAd"));
        // Escape, when the ad layer does not take it, ends in one quit call.
        Key(KeyCode.Escape);
        Assert.Equal(1, Count("Application.Quit"));
    }

    [Fact]
    public void AnalyticsStartsTheSessionAndLogsScreensByNameAndState()
    {
        Start();
        var tracker = GoogleAnalytics.getInstance;
        Assert.Same(tracker, Object.FindObjectOfType<GoogleAnalyticsV4>());
        var analytics = Get<GoogleAnalytics>("Analytics");
        analytics.StartAnalytics();
        analytics.SetLog("Armory");
        // Single, Game and Online are logged as Single Game, Multi Game and Online Game. MainMenu
        // adds no line, so there are five lines including the session start.
        GoogleAnalytics.SetLog(GameManager.GameState.Single);
        GoogleAnalytics.SetLog(GameManager.GameState.Game);
        GoogleAnalytics.SetLog(GameManager.GameState.Online);
        GoogleAnalytics.SetLog(GameManager.GameState.MainMenu);
        Assert.Equal(new[] { "GoogleAnalytics: session started", "GoogleAnalytics: screen Armory", "GoogleAnalytics: screen Single Game",
                             "GoogleAnalytics: screen Multi Game", "GoogleAnalytics: screen Online Game" },
                     Engine.Log.Where(l => l.StartsWith("GoogleAnalytics")));
        // The tracker from getInstance is still alive after the scene load to TankSelect.
        Get<MainMenu>("MenuUI").setPvPScene();
        Frames(1);
        Assert.True(tracker != null);
    }
}
