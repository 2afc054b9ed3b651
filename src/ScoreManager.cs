/*
 * Keeps the score in a static field mirrored to PlayerPrefs, and reads and adds to the coin
 * balance stored there.
 */
using UnityEngine;
using UnityEngine.UI;

public static class ScoreManager {
    public static int score = 0;

    public static void AddScore(int sc) {
        score += sc;
        SetScore();
        GameObject.Find("Team").GetComponent<Text>().text = "Score: "+score;
    }

    public static void SetScore() {
        PlayerPrefs.SetInt("Score", score);
    }

    public static int GetScore() {
        // Overwrites the in-memory score with the saved one, or 0 if none was saved.
        score = PlayerPrefs.GetInt("Score");
        return score;
    }

    /// <summary>
    /// Adds c to the saved balance; a negative c lowers it.
    /// </summary>
    public static void SetCoins(int c) {
        int act = GetCoins();
        act += c;
        PlayerPrefs.SetInt("coins", act);
        Debug.Log("coins: "+(act-c)+" c:"+c+" = "+GetCoins());
    }

    public static int GetCoins() {
        return PlayerPrefs.GetInt("coins");
    }

    /// <summary>
    /// Example: a winner with 80 accuracy who destroyed 3 tanks gets 50 + 30 + 15 = 95.
    /// </summary>
    public static int CalculateScore(bool winner, float acc, int tanksDestroyed) {
        int sc = 0;

        if(winner) sc += 50; //wygrana

        if (acc < 50) sc += 10; //skuteczność strzałów
        else if (acc >= 50 && acc < 75) sc += 20;
        else sc += 30;

        sc += tanksDestroyed * 5; //ilość zniszczonych czołgów

        return sc;
    }
}
