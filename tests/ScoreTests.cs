/*
 * Checks ScoreManager's static score formula and coin store directly, without starting the game.
 */
using UnityEngine;
using Xunit;


public class ScoreTests
{
    [Fact]
    public void CalculateScoreFollowsItsDocumentedExample()
    {
        // A false first argument gives 10 below 50, 20 at 50 and 30 at 75.
        Assert.Equal(90, ScoreManager.CalculateScore(true, 80, 2));
        Assert.Equal(10, ScoreManager.CalculateScore(false, 49.9f, 0));
        Assert.Equal(20, ScoreManager.CalculateScore(false, 50, 0));
        Assert.Equal(30, ScoreManager.CalculateScore(false, 75, 0));
    }

    [Fact]
    public void SetCoinsAddsToTheSavedCoins()
    {
        // Prefs are reloaded without a file, so the coins start at zero, as the final 15 shows.
        PlayerPrefs.FilePath = null;
        PlayerPrefs.Load();
        ScoreManager.SetCoins(20);
        ScoreManager.SetCoins(-5);
        Assert.Equal(15, ScoreManager.GetCoins());
        Assert.Equal(15, PlayerPrefs.GetInt("coins"));
    }
}
