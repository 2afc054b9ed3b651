/*
 * Drives the main menu, options, armory, rank window and single-player setup through the Game and
 * Host helpers, then checks the screen, PlayerPrefs and the engine log. Each test calls Start
 * first. Restart reloads the menu but keeps saved PlayerPrefs, so a value written just before it
 * shows how the menu reads saved state at launch. Frames advances the simulated loop so animations
 * and scene loads can finish before the asserts run.
 */
using System.Linq;
using AssemblyCSharp;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Game;
using static Host;

public class MenuTests
{
    /// <summary>
    /// Looked up by object name on every access, so after Restart each use finds the component in
    /// the reloaded scene.
    /// </summary>
    static MainMenu Menu => Get<MainMenu>("MenuUI");
    static Armory Armory => Get<Armory>("Armory");

    [Fact]
    public void PanelsSlideAndTheMenuFadesOutAndBack()
    {
        Start();
        Menu.OpenOptionsPanel();
        // Seventy frames let the slide animation and the menu fade finish before the alpha and
        // interactable checks.
        Frames(70);
        Assert.Equal("slideInOptions", Get<Animator>("MenuUI/Options").playing);
        Assert.True(Alpha("MenuPanel") <= 0);
        Assert.False(Get<CanvasGroup>("MenuPanel").interactable);
        Assert.Equal("background_nologo", Sprite("MenuUI/Background"));
        Menu.CloseOptionsPanel();
        Frames(70);
        Assert.Equal("slideOutOptions", Get<Animator>("MenuUI/Options").playing);
        Assert.True(Get<CanvasGroup>("MenuPanel").interactable);
        Assert.Equal("background_logo", Sprite("MenuUI/Background"));
        // The single panel is closed after only twenty frames, part way through its slide; the
        // fade back must still end with the menu fully opaque and interactive.
        Menu.OpenSinglePanel();
        Frames(20);
        Menu.CloseSinglePanel();
        Frames(70);
        Assert.True(Alpha("MenuPanel") >= 1);
        Assert.True(Get<CanvasGroup>("MenuPanel").interactable);

        // No frames pass here: opening the online panel from the multi panel starts the multi
        // panel's slide-out at once, and closing it starts the slide back in.
        Menu.OpenMultiPanel();
        Menu.OpenOnlinePanel();
        Assert.Equal("slideOut", Get<Animator>("MultiPanel").playing);
        Assert.Equal("slideIn", Get<Animator>("OnlinePanel").playing);
        Menu.CloseOnlinePanel();
        Assert.Equal("slideIn", Get<Animator>("MultiPanel").playing);

        // Rate and ExitApp only leave log entries here, so the asserts match the logged market URL
        // prefix and the quit call.
        Menu.Rate();
        Menu.ExitApp();
        Assert.True(Logged("Application.OpenURL market://"));
        Assert.True(Logged("Application.Quit"));
    }

    [Fact]
    public void MenuMusicPlaysAtStartOnlyWhenSwitchedOn()
    {
        Start();
        Assert.False(Get<AudioSource>("MenuUI").isPlaying);
        // Music is off by default; writing 1 and restarting shows that the menu reads the switch
        // at start.
        PlayerPrefs.SetFloat("music", 1);
        Restart();
        Assert.True(Get<AudioSource>("MenuUI").isPlaying);
    }

    [Fact]
    public void ClosedNewsStaysClosedAtTheNextStart()
    {
        Start();
        Assert.True(Find("News").activeSelf);
        Menu.CloseNews();
        Assert.False(Find("News").activeSelf);
        // The closed state is saved, so the news panel stays hidden after Restart.
        Restart();
        Assert.False(Find("News").activeSelf);
    }

    [Fact]
    public void FacebookRewardIsGivenOnce()
    {
        Start();
        // Two calls still pay the reward once: 20 starting coins plus one reward give 30, and the
        // armory coin label follows.
        Menu.Facebook();
        Menu.Facebook();
        Assert.Equal(30, ScoreManager.GetCoins());
        Assert.Equal("x 30", Get<Text>("Armory/CoinText").text);
        Assert.True(Logged("Application.OpenURL https://www.facebook.com/"));
    }

    [Fact]
    public void OptionsAreAppliedSavedAndRestoredAtStart()
    {
        Start();
        var options = Get<Options>("Options");
        // The volume slider runs from 0 to 100 and maps to listener volume 0 to 1, so 50 gives
        // 0.5.
        options.volume.value = 50;
        Assert.Equal(0.5f, AudioListener.volume);
        // The music switch starts and stops the menu audio at once and swaps its handle sprite
        // between on and off.
        options.music.value = 1;
        Assert.True(Get<AudioSource>("MenuUI").isPlaying);
        Assert.Equal("button_on", options.musicHandler.sprite.name);
        options.music.value = 0;
        Assert.False(Get<AudioSource>("MenuUI").isPlaying);
        Assert.Equal("button_off", options.musicHandler.sprite.name);
        options.vibes.value = 1;
        Assert.Equal("button_on", options.vibesHandler.sprite.name);
        options.effects.value = 1;
        Assert.Equal("button_on", options.effectsHandler.sprite.name);
        // Selecting the third toggle and pressing OK saves its index, 2, under togs; after Restart
        // the same toggle is on again.
        options.togs[2].isOn = true;
        options.OK();

        Restart();
        options = Get<Options>("Options");
        Assert.Equal(50, options.volume.value);
        Assert.Equal(1, options.vibes.value);
        Assert.Equal(1, options.effects.value);
        Assert.True(options.togs[2].isOn);
        Assert.Equal(2, PlayerPrefs.GetInt("togs"));
    }

    [Fact]
    public void ArmoryShowsTheStockAndSellsWeapons()
    {
        Start();
        // A fresh start holds 20 coins and fourteen weapon buttons; the first shows the unlimited
        // mark and the second a two-digit stock of 05.
        Assert.Equal(20, ScoreManager.GetCoins());
        var buttons = Find("Armory/Panel").transform;
        Assert.Equal(14, buttons.childCount);
        Assert.True(buttons.GetChild(0).Find("inf").GetComponent<Image>().enabled);
        Assert.Equal("ammo_digit_0", buttons.GetChild(1).Find("number1").GetComponent<Image>().sprite.name);
        Assert.Equal("ammo_digit_5", buttons.GetChild(1).Find("number2").GetComponent<Image>().sprite.name);

        // Weapon 3 opens at count 1 with a price of 2; two right arrows give count 3 and a price
        // of 6. Buying takes 6 of the 20 coins, leaving 14. It adds the 3 to the saved stock,
        // which then reads 6, updates the button digit, closes the panel and logs the purchase.
        Click("Armory/Panel/3");
        Assert.Equal(1, Alpha("Armory/Weapon"));
        Assert.Equal("x 2", Get<Text>("Armory/Weapon/Text").text);
        Assert.Equal("usage_03_Granade", Sprite("Usage"));
        Armory.ArrowRight();
        Armory.ArrowRight();
        Assert.Equal("x 6", Get<Text>("Armory/Weapon/Text").text);
        Assert.Equal("select_number_3", Sprite("Armory/Weapon/Number"));
        Armory.BuyWeapon();
        Assert.Equal(14, ScoreManager.GetCoins());
        Assert.Equal(6, PlayerPrefsX.GetIntArray("weapons")[3]);
        Assert.Equal("ammo_digit_6", buttons.GetChild(3).Find("number2").GetComponent<Image>().sprite.name);
        Assert.Equal(0, Alpha("Armory/Weapon"));
        Assert.True(Logged("Analytics.CustomEvent Armory {Buy Weapon: 03_Granade: 3}"));

        // Enabling the armory hides the menu canvas, and disabling it brings the menu back.
        Armory.Enable();
        Assert.True(Get<Canvas>("Armory").enabled);
        Assert.False(Get<Canvas>("MenuUI").enabled);
        Armory.Disable();
        Assert.True(Get<Canvas>("MenuUI").enabled);
    }

    [Fact]
    public void ArmoryCountStaysWithinOneToNine()
    {
        Start();
        Click("Armory/Panel/1");
        // ArrowLeft at count 1 stays at 1, and twelve ArrowRight presses stop at 9, so the count
        // is clamped rather than wrapped.
        Armory.ArrowLeft();
        Assert.Equal("x 1", Get<Text>("Armory/Weapon/Text").text);
        for (int i = 0; i < 12; i++) Armory.ArrowRight();
        Assert.Equal("x 9", Get<Text>("Armory/Weapon/Text").text);
        Assert.Equal("select_number_9", Sprite("Armory/Weapon/Number"));
    }

    [Fact]
    public void ArmoryRefusesAPurchaseBeyondTheCoins()
    {
        Start();
        Click("Armory/Panel/13");
        // Four right arrows give count 5 of weapon 13. That costs more than 20 coins, so the
        // coins, the stock of 1 and the open panel stay unchanged.
        for (int i = 0; i < 4; i++) Armory.ArrowRight();
        Armory.BuyWeapon();
        Assert.Equal(20, ScoreManager.GetCoins());
        Assert.Equal(1, PlayerPrefsX.GetIntArray("weapons")[13]);
        Assert.Equal(1, Alpha("Armory/Weapon"));
    }

    [Fact]
    public void UnlimitedWeaponCannotBeBoughtAndLockedOneIsDisabled()
    {
        Start();
        // Weapon 0 is unlimited, so its Buy button is disabled while its panel is open and enabled
        // again once the panel is hidden.
        Click("Armory/Panel/0");
        Assert.False(Get<Button>("Armory/Weapon/Buy").interactable);
        Armory.HideWeaponPanel();
        Assert.True(Get<Button>("Armory/Weapon/Buy").interactable);

        var stock = PlayerPrefsX.GetIntArray("weapons");
        // A stock of -1 marks weapon 9 as locked; after Restart its button is not interactable.
        stock[9] = -1;
        PlayerPrefsX.SetIntArray("weapons", stock);
        Restart();
        Assert.False(Find("Armory/Panel/9").GetComponent<Button>().interactable);
    }

    [Fact]
    public void ShorterSavedStockIsMigratedToTheWeaponTable()
    {
        Start();
        // A saved stock of 13 entries with length 13 gets one extra entry of 1 for the fourteenth
        // weapon at start; the saved counts and the coins are kept.
        PlayerPrefsX.SetIntArray("weapons", new[] { 99, 7, 3, 3, 3, 3, 3, 3, 2, 2, 1, 1, 2 });
        PlayerPrefs.SetInt("weaponsLength", 13);
        Restart();
        Assert.Equal(new[] { 99, 7, 3, 3, 3, 3, 3, 3, 2, 2, 1, 1, 2, 1 }, PlayerPrefsX.GetIntArray("weapons"));
        Assert.Equal(14, PlayerPrefs.GetInt("weaponsLength"));
        Assert.Equal(20, ScoreManager.GetCoins());
    }

    [Fact]
    public void BattleXpRaisesTheRankOnceAndTheRewardIsAccepted()
    {
        Start();
        // With 60 battle XP at rank 0 the 50 needed is met, so the rank becomes 1, exp and newXP
        // are cleared and the new-rank popup shows. Accepting it pays 100 coins, taking 20 to 120.
        PlayerPrefs.SetInt("newXP", 60);
        Restart();
        var ranks = Get<RankHandler>("RankWindow");
        Assert.Equal(1, PlayerPrefs.GetInt("rank"));
        Assert.Equal(0, PlayerPrefs.GetInt("exp"));
        Assert.Equal(0, PlayerPrefs.GetInt("newXP"));
        Assert.Equal(1, Alpha("RankWindow/NewRank"));
        Assert.Equal("rank_01", Find("RankWindow/Panel1/1/0").GetComponent<Image>().sprite.name);
        Assert.Equal("rank_locked", Find("RankWindow/Panel1/2/0").GetComponent<Image>().sprite.name);
        ranks.AcceptNewRank();
        Assert.Equal(0, Alpha("RankWindow/NewRank"));
        Assert.Equal(120, ScoreManager.GetCoins());
        Assert.Equal("x 120", Get<Text>("Armory/CoinText").text);
        Assert.Equal("rank_01", Sprite("RankButton"));

        // The rank window has pages: Next shows page 2 of 2, the first ExitOrBack returns to page
        // 1 and the second closes the window.
        Armory.ShowRankPanel();
        Assert.Equal(1, Alpha("RankWindow"));
        ranks.Next();
        Assert.Equal("2 | 2", ranks.text.text);
        Assert.Equal(1, Alpha("RankWindow/Panel2"));
        ranks.ExitOrBack();
        Assert.Equal("1 | 2", ranks.text.text);
        Assert.Equal(1, Alpha("RankWindow"));
        ranks.ExitOrBack();
        Assert.Equal(0, Alpha("RankWindow"));
    }

    [Fact]
    public void RankNeedsFiftyPlusTenPerRankAndRisesOneAtATime()
    {
        Start();
        // Worked steps: 49 XP stays at rank 0 with 49 stored. Adding 500 reaches only rank 1, with
        // exp reset to 0. Rank 1 needs 60, so 59 keeps rank 1 and one more point makes rank 2. At
        // rank 35 the rank no longer rises, and no exception is logged.
        PlayerPrefs.SetInt("newXP", 49);
        Restart();
        Assert.Equal(0, PlayerPrefs.GetInt("rank"));
        Assert.Equal(49, PlayerPrefs.GetInt("exp"));
        PlayerPrefs.SetInt("newXP", 500);
        Restart();
        Assert.Equal(1, PlayerPrefs.GetInt("rank"));
        Assert.Equal(0, PlayerPrefs.GetInt("exp"));
        PlayerPrefs.SetInt("newXP", 59);
        Restart();
        Assert.Equal(1, PlayerPrefs.GetInt("rank"));
        PlayerPrefs.SetInt("newXP", 1);
        Restart();
        Assert.Equal(2, PlayerPrefs.GetInt("rank"));
        PlayerPrefs.SetInt("rank", 35);
        PlayerPrefs.SetInt("newXP", 500);
        Restart();
        Assert.Equal(35, PlayerPrefs.GetInt("rank"));
        Assert.False(Logged("Exception"));
    }

    [Fact]
    public void SinglePlayerSetupStartsAGameAgainstTheComputer()
    {
        Start();
        Menu.OpenSinglePanel();
        var single = Get<SinglePlayer>("SinglePanel");
        // Arrow left from tank 0 wraps to tank 4, which disables Play and turns it grey; arrow
        // right wraps back to 0 and enables it.
        single.ArrowLeftTank();
        Assert.True(MainMenu.tankPrefabs[4].activeSelf);
        Assert.False(Get<Button>("SinglePanel/Play").interactable);
        Assert.Equal(Color.gray, Get<Image>("SinglePanel/Play").color);
        single.ArrowRightTank();
        Assert.True(MainMenu.tankPrefabs[0].activeSelf);
        Assert.True(Get<Button>("SinglePanel/Play").interactable);
        // Colour 3 swaps the shown tank's plate and barrel sprites.
        Click("SinglePanel/Colors/Color3");
        Assert.Equal("plate_4_0", MainMenu.tankPrefabs[0].transform.Find("Plate").GetComponent<Image>().sprite.name);
        Assert.Equal("barrel_2_3", MainMenu.tankPrefabs[0].transform.Find("Barrel").GetComponent<Image>().sprite.name);

        // Three right arrows pick number 4 with map variant 1, and MapRight twice shows variant 2.
        // Moving back to number 3 resets the variant to 1, and one MapRight then picks map 3
        // variant 2.
        single.ArrowRight();
        single.ArrowRight();
        single.ArrowRight();
        Assert.Equal("select_number_4", Sprite("SinglePanel/Number"));
        Assert.Equal("map_4_1", Sprite("SinglePanel/Map/Preview"));
        single.MapRight();
        single.MapRight();
        Assert.Equal("map_4_2", Sprite("SinglePanel/Map/Preview"));
        single.ArrowLeft();
        Assert.Equal("map_3_1", Sprite("SinglePanel/Map/Preview"));
        single.MapRight();
        // The started game has two players, the user in colour 3 and the computer in colour 0,
        // with a tank count of 3, matching the chosen number.
        single.StartSingleGame();
        var gm = GameManager.getInstance;
        Assert.Equal(GameManager.GameState.Single, gm.gameState);
        Assert.Equal(2, gm.playersList.Count);
        Assert.Equal(3, Player.tanksCount);
        Assert.Equal(3, gm.playersList[0].chosenColor);
        Assert.Equal(0, gm.playersList[1].chosenColor);
        Frames(1);
        Assert.Equal("test", Engine.Scene);
        // The private map field is read by reflection to check that the chosen prefab was passed
        // to the game manager.
        Assert.Same(Resources.Load("maps/3/map_3_2", typeof(GameObject)), gm.GetType().GetField("map",
            System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(gm));
    }

    [Fact]
    public void OnlinePanelSignsInAndTheCarouselGuardsQuickGame()
    {
        Start();
        // On the online panel, tank 0 allows Quick and Invite and shows no connecting notice. Tank
        // 1 disables Quick and shows the disabled background. Two left arrows go from 1 to 0 and
        // wrap to 4, which is still disabled. Reopening the panel enables Quick again.
        Menu.OpenMultiPanel();
        Menu.OpenOnlinePanel();
        Frames(1);
        Assert.True(Get<Button>("Quick").interactable);
        Assert.True(Get<Button>("Invite").interactable);
        Assert.False(Find("Connecting").activeSelf);
        Assert.True(MainMenu.tankPrefabs[0].activeSelf);
        Menu.ArrowRight();
        Assert.True(MainMenu.tankPrefabs[1].activeSelf);
        Assert.False(Get<Button>("Quick").interactable);
        Assert.Equal("tank_model_disabled", Sprite("OnlinePanel/Backgrn"));
        Menu.ArrowLeft();
        Menu.ArrowLeft();
        Assert.Equal(4, MainMenu.chosenTank);
        Assert.False(Get<Button>("Quick").interactable);
        Menu.CloseOnlinePanel();
        Menu.OpenOnlinePanel();
        Assert.True(Get<Button>("Quick").interactable);
        Click("Achievments");
        Assert.True(Logged("PlayGames: achievements UI"));
    }

    [Fact]
    public void PvPButtonOpensTheLocalGameSetup()
    {
        Start();
        // The local game button loads the TankSelect scene, which contains the Main object.
        Menu.setPvPScene();
        Frames(1);
        Assert.Equal("TankSelect", Engine.Scene);
        Assert.NotNull(Find("Main"));
    }
}
