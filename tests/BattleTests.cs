using System.Linq;
using AssemblyCSharp;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Battle;
using static Game;
using static Host;

public class BattleTests
{
    static GameManager Gm => GameManager.getInstance;
    /// <summary>
    /// The banner text naming whose turn it is.
    /// </summary>
    static string Turn => Get<Text>("MainUI/PlayerTurn/Title").text;

    [Fact]
    public void SetupPlacesTheMapTanksColoursWindAndWeaponButtons()
    {
        Single(2);
        Assert.NotNull(GameObject.Find("Map(Clone)"));
        var tanks = Gm.playersList.SelectMany(p => p.tanks).ToList();
        // Four tanks stand at four different x positions, each on the x of a spawn point tagged
        // spwpoint.
        Assert.Equal(4, tanks.Select(t => t.transform.position.x).Distinct().Count());
        Assert.All(tanks, t => Assert.Contains(GameObject.FindGameObjectsWithTag("spwpoint"), s => s.transform.position.x == t.transform.position.x));
        Assert.NotNull(Tank(1, 1).GetComponent<EnemyAI>());
        Assert.Equal(1, Tank(1, 1).transform.position.z);
        Assert.Equal("plate_1_1", Tank(0, 1).transform.Find("plate").GetComponent<SpriteRenderer>().sprite.name);
        Assert.Equal("barrel_2_0", Tank(0, 1).transform.Find("canon").GetComponent<SpriteRenderer>().sprite.name);
        Assert.Equal("plate_2_0", Tank(1, 0).transform.Find("plate").GetComponent<SpriteRenderer>().sprite.name);
        Assert.Equal(1, Tank(1, 0).transform.Find("hpBar").GetComponent<health>().parentTankColor);

        // The wind level is the number after the first underscore of the Wind sprite name. Level 3
        // gives power |40 − 30| = 10 and direction −1, level 5 gives 10 and +1, and level 4 gives
        // 0 and +1.
        int level = int.Parse(Sprite("Wind").Split('_')[1]);
        var wind = Tank(0, 0).GetComponentInChildren<Wind>();
        Assert.Equal(level, wind.windLvl);
        Assert.Equal(Mathf.Abs(40 - 10 * level), wind.windPower);
        Assert.Equal(level < 4 ? -1 : 1, wind.windDirection);
        Assert.Equal(0, Tank(1, 0).GetComponentInChildren<Wind>().windPower);
        // Exactly one cloud is loaded: CloudRight1 goes with direction −1 and CloudLeft1 with +1.
        Assert.Single(Engine.Loaded, g => g.name == (level < 4 ? "CloudRight1" : "CloudLeft1"));

        var buttons = Find("WeaponSelectMenu/Panel").transform;
        // There is one button per weapon slot, matching the 14 stock counts stored under
        // "weapons".
        Assert.Equal(14, buttons.childCount);
        // Weapon 1 starts with 5, shown in its second digit. Weapon 0 shows the infinity sign
        // instead of digits.
        Assert.Equal("ammo_digit_5", buttons.GetChild(1).Find("number2").GetComponent<Image>().sprite.name);
        Assert.True(buttons.GetChild(0).Find("inf").GetComponent<Image>().enabled);
    }

    [Fact]
    public void TurnsPassOnTimeOutOnceAndSkipADefeatedPlayer()
    {
        // Three players with two tanks each.
        Local(3, 2);
        Assert.Equal(0, BattleManager.turn);
        Assert.True(Get<CanvasGroup>("MainUI").interactable);
        // 35.2 idle seconds pass the turn exactly once. The banner then shows fully and has faded
        // 3.1 s later.
        Seconds(35.2f);
        Assert.Equal(1, BattleManager.turn);
        Assert.Equal("PLAYER 2 TURN", Turn);
        Assert.Equal(1, Alpha("MainUI/PlayerTurn"));
        Seconds(3.1f);
        Assert.Equal(0, Alpha("MainUI/PlayerTurn"));
        Assert.Same(Tank(1, 0), Active);

        // With the third player's tanks at 0 HP, only two players remain in play two frames later.
        foreach (var tank in Gm.playersList[2].tanks) tank.GetComponent<TankMovement>().HP = 0;
        Frames(2);
        Assert.Equal(2, Manager.tempPlayersList.Count);
        // Each 38.2 s step ends one turn. Turns go 0, 1, 0 with player 2 skipped, and each
        // player's tanks alternate: player 0 plays tank 1, then tank 0.
        Seconds(38.2f);
        Assert.Equal(0, BattleManager.turn);
        Assert.Same(Tank(0, 1), Active);
        Seconds(38.2f);
        Assert.Equal(1, BattleManager.turn);
        Assert.Same(Tank(1, 1), Active);
        Seconds(38.2f);
        Assert.Same(Tank(0, 0), Active);
    }

    [Fact]
    public void CratesStartAfterThreeRoundLengths()
    {
        Local(2, 2);
        // There is no crate at 104 s and one at 106 s. With three round lengths, one round lies
        // between 104/3 ≈ 34.7 s and 106/3 ≈ 35.3 s.
        Seconds(104);
        Assert.DoesNotContain(Engine.Loaded, g => g.name.Contains("_box(Clone)"));
        Seconds(2);
        Assert.Single(Engine.Loaded, g => g.name.Contains("_box(Clone)"));
    }

    [Fact]
    public void ControlsMoveAndTurnTheTankAndItsBarrel()
    {
        Local(2, 2);
        var tank = Active;
        float x = tank.transform.position.x;
        // 30 frames right move 2.5 units and 12 frames left move 1.0, the same 1/12 unit per frame
        // either way.
        Controls.moveRightON();
        Frames(30);
        Controls.moveRightOFF();
        Assert.Equal(x + 2.5f, tank.transform.position.x, 2);
        Controls.moveLeftON();
        Frames(12);
        Controls.moveLeftOFF();
        Assert.Equal(x + 1.5f, tank.transform.position.x, 2);
        // Moving left mirrors the tank (localScale.x = −1) and clears facing.
        Assert.Equal(-1, tank.transform.localScale.x);
        Assert.False(tank.GetComponent<TankMovement>().facing);
        // Touching another tank makes that tank kinematic, and leaving it makes it dynamic again.
        Touch(tank, Tank(1, 0));
        Assert.True(Tank(1, 0).GetComponent<Rigidbody2D>().isKinematic);
        Touch(tank, Tank(1, 0), leave: true);
        Assert.False(Tank(1, 0).GetComponent<Rigidbody2D>().isKinematic);

        // The barrel turns one degree per frame, so 30 frames up read Angle:30.
        Controls.moveUpON();
        Frames(30);
        Controls.moveUpOFF();
        Assert.Equal("Angle:30", Get<Text>("MainUI/Angle").text);
        // 90 frames down from 30° would reach −60° (300°), yet the barrel ends at 330–331°, so its
        // downward turn stops near −30°.
        Controls.moveDownON();
        Frames(90);
        Controls.moveDownOFF();
        Assert.InRange(Mathf.RoundToInt(tank.transform.Find("canon").localEulerAngles.z), 330, 331);
    }

    [Fact]
    public void HeldShotFiresAlongTheBarrelWithGrowingPowerAndEndsTheTurn()
    {
        Single(2);
        // 45 frames up give a 45° barrel, and the shell leaves along it to one decimal place.
        Controls.moveUpON();
        Frames(45);
        Controls.moveUpOFF();
        Controls.shotON();
        // Holding fire lights the first power bar, and releasing fires and clears it.
        Frames(20);
        Assert.True(Find("full/bar1").GetComponent<Image>().enabled);
        Controls.shotOFF();
        Assert.False(Find("full/bar1").GetComponent<Image>().enabled);
        var shell = Newest<Bullet>();
        var weak = shell.GetComponent<Rigidbody2D>().velocity;
        Assert.Equal(45, Mathf.Atan2(weak.y, weak.x) * Mathf.Rad2Deg, 1);
        // Firing hides the turn banner and makes the main UI non-interactable.
        Assert.Equal(0, Alpha("MainUI/PlayerTurn"));
        Assert.False(Get<CanvasGroup>("MainUI").interactable);

        // Two frames after firing the main camera is off. The loop waits up to 700 frames for the
        // shell to be gone.
        Frames(2);
        Assert.False(Get<Camera>("MainCamera").enabled);
        for (int i = 0; i < 700 && shell != null; i++) Frames(1);
        Assert.True(Get<Camera>("SubCamera").enabled);
        // The handover comes between 0.9 and 1.1 s after the shell ends: the turn is still 0 at
        // 0.9 s, and the computer's banner shows at 1.1 s.
        Seconds(0.9f);
        Assert.Equal(0, BattleManager.turn);
        Seconds(0.2f);
        Assert.Equal("COMPUTER TURN", Turn);
        Assert.True(Get<Camera>("MainCamera").enabled);
    }

    [Fact]
    public void ShotPowerIsClampedToOneToSeven()
    {
        Local(2, 2);
        // Speed holds fire for the given frames, waits for the shell to be gone and passes the
        // turn, so each shot starts on a fresh turn.
        float Speed(int frames)
        {
            var shell = Shoot(frames);
            float v = shell.GetComponent<Rigidbody2D>().velocity.magnitude;
            for (int i = 0; i < 700 && shell != null; i++) Frames(1);
            NextTurn();
            return v;
        }
        float weakest = Speed(0);
        float middle = Speed(40);
        float strongest = Speed(300);
        // The speed is 500 × 0.02 × power, so power 1 gives 10 and power 7 gives 70. Zero frames
        // still fire at power 1, and 300 frames stop at 7.
        Assert.Equal(500 * 0.02f * 1, weakest, 1);
        Assert.True(middle > weakest && middle < strongest);
        Assert.Equal(500 * 0.02f * 7, strongest, 1);
    }

    [Fact]
    public void AFastShellThatHitsNothingRestoresTheTimeScale()
    {
        Local(2, 2);
        Time.timeScale = 1.75f;
        Miss();
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void StockDropsExceptUnlimitedAndTheSelectionReturnsToWeaponZero()
    {
        Single(2);
        // Weapon 1 starts at 5. One shot leaves 4, both in the armory and in the saved "weapons"
        // array.
        Click("WeaponSelectMenu/Panel/1");
        Get<WeaponButton>("WeaponSelectMenu").setWeaponImage();
        Assert.Equal("01_Heavy_Shell", Sprite("WeaponImage"));
        Shoot();
        Assert.Equal(4, Gm.playersList[0].armory[1]);
        Assert.Equal(4, PlayerPrefsX.GetIntArray("weapons")[1]);
        // After the shot the selection falls back to weapon 0, and weapon 1's button digit shows
        // 4.
        Assert.Equal("00_Shell", Sprite("WeaponImage"));
        Assert.Equal(0, BattleManager.selectedWeaponIndex);
        Assert.Equal("ammo_digit_4", Find("WeaponSelectMenu/Panel/1/number2").GetComponent<Image>().sprite.name);
        WaitForTurn(0);
        // Weapon 0 stays at 99 after firing; it is the slot shown with the infinity sign.
        Shoot();
        Assert.Equal(99, Gm.playersList[0].armory[0]);
    }

    [Fact]
    public void AmmoDigitsShowLockedTwoDigitsAndInfinity()
    {
        Game.Start();
        // Stock per slot: 99 shows infinity, 12 shows the digits 1 and 2, −1 locks the button and
        // hides its digits, and 0 disables the button.
        PlayerPrefsX.SetIntArray("weapons", new[] { 99, 12, -1, 0, 3, 3, 3, 3, 2, 2, 1, 1, 2, 1 });
        Restart();
        Get<SinglePlayer>("SinglePanel").StartSingleGame();
        Frames(2);
        var buttons = Find("WeaponSelectMenu/Panel").transform;
        Assert.Equal("ammo_digit_1", buttons.GetChild(1).Find("number1").GetComponent<Image>().sprite.name);
        Assert.Equal("ammo_digit_2", buttons.GetChild(1).Find("number2").GetComponent<Image>().sprite.name);
        Assert.False(buttons.GetChild(2).GetComponent<Button>().interactable);
        Assert.False(buttons.GetChild(2).Find("number1").GetComponent<Image>().enabled);
        Assert.False(buttons.GetChild(3).GetComponent<Button>().enabled);
        Assert.True(buttons.GetChild(0).Find("inf").GetComponent<Image>().enabled);
        Assert.False(buttons.GetChild(0).Find("number1").GetComponent<Image>().enabled);

        // Giving player 1 one of weapon 2 unlocks that button once player 1's turn comes, so the
        // row follows the active player's stock.
        Gm.playersList[1].armory[2] = 1;
        Land();
        Frames(1);
        Tap();
        Miss();
        WaitForTurn(1);
        Assert.True(buttons.GetChild(2).GetComponent<Button>().interactable);
    }

    [Fact]
    public void ShellHitDamagesOncePerShotAndShowsTheDamage()
    {
        Single(2);
        var shell = Shoot();
        var enemy = Tank(1, 0);
        // One hit leaves 50 HP, shown as the digits 5 and 0, and plays the hp bar's "test"
        // animation.
        Touch(shell, enemy);
        Assert.Equal(50, enemy.GetComponent<EnemyAI>().HP);
        var digits = enemy.transform.Find("hpBar").GetComponent<health>().digits;
        Assert.Equal("hp_2_5", digits[0].sprite.name);
        Assert.Equal("hp_2_0", digits[1].sprite.name);
        Assert.Equal("test", enemy.transform.Find("hpBar").GetComponentInChildren<Animation>().playing);
        Frames(1);
        // The explosion after the hit reaches the same tank but takes no more HP, and the shot
        // counts once toward shotsTarget.
        Trigger(Newest<ExplonsionCollider>(), enemy.transform.Find("body"));
        Assert.Equal(50, enemy.GetComponent<EnemyAI>().HP);
        Assert.Equal(1, Gm.playersList[0].shotsTarget);
    }

    [Fact]
    public void ExplosionHurtsTheTanksItReaches()
    {
        Local(2, 2);
        var shell = Shoot();
        // A ground hit spawns an explosion dealing 10. It brings Tank(1,1) to 0 HP, shown as 0 0
        // with the third digit empty, yet the shot does not count toward shotsTarget.
        Touch(shell, "Map(Clone)/ground");
        Frames(1);
        var explosion = Newest<ExplonsionCollider>();
        Assert.Equal(10, explosion.GetComponent<ExplonsionCollider>().dmg);
        Trigger(explosion, Tank(1, 1).transform.Find("body"));
        Assert.Equal(0, Tank(1, 1).GetComponent<TankMovement>().HP);
        var digits = Tank(1, 1).transform.Find("hpBar").GetComponent<health>().digits;
        Assert.Equal(new[] { "hp_2_0", "hp_2_0", null }, digits.Take(3).Select(d => d.sprite?.name));
        Assert.Equal(0, Gm.playersList[0].shotsTarget);
    }

    [Fact]
    public void DrowningOnItsOwnTurnPassesTheTurn()
    {
        Local(2, 2);
        Miss();
        WaitForTurn(1);
        var tank = Active;
        // Player 1's active tank falls into the water. It is destroyed, the turn goes back to 0,
        // player 0's second tank plays next, and no exception is logged.
        Trigger(tank.transform.Find("groundDetector"), "Map(Clone)/water");
        Frames(1);
        Assert.True(tank == null);
        Assert.Equal(0, BattleManager.turn);
        WaitForTurn(0);
        Assert.Same(Tank(0, 1), Active);
        Assert.False(Logged("Exception"));
    }

    [Fact]
    public void DrowningWhileAHitIsPendingLeavesTheTurnToTheShot()
    {
        Local(2, 3);
        // With three tanks each, a shot hits Tank(1,0) and Tank(1,1) drowns in the same frame.
        // Player 0 is credited with both, and the turn stays 0 until NextTurn.
        Touch(Shoot(), Tank(1, 0));
        var tank = Tank(1, 1);
        Trigger(tank.transform.Find("groundDetector"), "Map(Clone)/water");
        Frames(1);
        Assert.True(tank == null);
        Assert.Single(Gm.playersList[1].tanks);
        Assert.Equal(2, Gm.playersList[0].tanksDefeated);
        Assert.Equal(0, BattleManager.turn);
        NextTurn();
        Assert.Equal(1, BattleManager.turn);
    }

    [Fact]
    public void DrowningOnTheFirstTurnAfterABattleThatEndedOnAHitPassesTheTurn()
    {
        Local(2, 2);
        var second = Tank(1, 1);
        Touch(Shoot(), Tank(1, 0));
        Frames(1);
        Trigger(Newest<ExplonsionCollider>(), second.transform.Find("body"));
        Frames(2);
        Assert.True(Get<Canvas>("Victory").enabled);
        Manager.LeaveToMultiMenu();
        Frames(2);
        // Counting the exceptions already logged means only those from the second battle fail the
        // test.
        int exceptions = Engine.Log.Count(l => l.Contains("Exception"));
        Local(2, 2, fresh: false);
        // The active tank drowning on the first turn of the second battle passes the turn to
        // player 1.
        Trigger(Active.transform.Find("groundDetector"), "Map(Clone)/water");
        Frames(1);
        Assert.Equal(1, BattleManager.turn);
        WaitForTurn(1);
        Assert.Same(Tank(1, 0), Active);
        Assert.Equal(exceptions, Engine.Log.Count(l => l.Contains("Exception")));
    }

    [Fact]
    public void TheComputersTankDrownsInTheWater()
    {
        Single(2);
        var tank = Tank(1, 0);
        // The computer's tank drowns too, leaving player 1 one tank and logging no exception.
        Trigger(tank.transform.Find("groundDetector"), "Map(Clone)/water");
        Frames(1);
        Assert.True(tank == null);
        Assert.Single(Gm.playersList[1].tanks);
        Assert.False(Logged("Exception"));
    }

    [Fact]
    public void KillsAndLossesAreCountedForTheActivePlayer()
    {
        Local(2, 2);
        // Player 0's kill counts as a defeat for player 0. Later player 1's own shot destroys its
        // last tank: that is a loss for player 1 but no defeat, and one player remains.
        Touch(Shoot(), Tank(1, 0));
        Frames(1);
        Assert.Equal(1, Gm.playersList[0].tanksDefeated);
        Assert.Single(Gm.playersList[1].tanks);
        NextTurn();
        Touch(Shoot(), Tank(1, 0));
        Frames(1);
        Assert.Equal(1, Gm.playersList[1].tanksLost);
        Assert.Equal(0, Gm.playersList[1].tanksDefeated);
        Assert.Single(Manager.tempPlayersList);
    }

    [Fact]
    public void WeaponMenuSelectsAndArmsTheWeapon()
    {
        Local(2, 2);
        Manager.openWeaponSelectMenu();
        Assert.True(Get<Canvas>("WeaponSelectMenu").enabled);
        Click("WeaponSelectMenu/Panel/5");
        Assert.Equal(5, BattleManager.selectedWeaponIndex);
        Get<WeaponButton>("WeaponSelectMenu").setWeaponImage();
        Manager.exitWeaponSelectMenu();
        Assert.False(Get<Canvas>("WeaponSelectMenu").enabled);
        Assert.Equal("05_Propeller", Sprite("WeaponImage"));
        Assert.Equal(5, Active.GetComponentInChildren<Lufa>().ammoIndex);
        Assert.False(Find("powerBackground").activeSelf);
        Assert.NotNull(Active.transform.Find("tools/05_Propeller(Clone)"));

        Click("WeaponSelectMenu/Panel/1");
        Get<WeaponButton>("WeaponSelectMenu").setWeaponImage();
        Frames(1);
        Assert.True(Find("powerBackground").activeSelf);
        Assert.Null(Active.transform.Find("tools/05_Propeller(Clone)"));
        Assert.Equal(1, Active.GetComponentInChildren<Lufa>().ammoIndex);
    }

    [Fact]
    public void LocalVictoryShowsTheWinnerWithoutCoins()
    {
        Local(2, 2);
        // Player 0 fires three times (miss, hit, hit): 2 of 3 gives 67 %. A local game pays no
        // coins, so the count stays at 20.
        Miss();
        WaitForTurn(1);
        Miss();
        WaitForTurn(0);
        Touch(Shoot(), Tank(1, 0));
        WaitForTurn(1);
        Miss();
        WaitForTurn(0);
        Touch(Shoot(), Tank(1, 0));
        Frames(2);
        Assert.True(Get<Canvas>("Victory").enabled);
        Assert.Equal("67 %", Get<Text>("Victory/accTxt").text);
        Assert.Equal("2", Get<Text>("Victory/defTxt").text);
        Assert.Equal("0", Get<Text>("Victory/lostTxt").text);
        Assert.False(Find("Victory/coinTxt").activeSelf);
        Assert.True(Find("Victory/Star0/fill").GetComponent<Image>().enabled);
        Assert.Equal(20, ScoreManager.GetCoins());
    }

    [Fact]
    public void LocalGameLostOnTheShootersOwnTurnShowsTheOtherPlayerAsWinner()
    {
        Local(2, 2);
        var last = Tank(0, 0);
        Touch(Shoot(), Tank(0, 1));
        Frames(1);
        Trigger(Newest<ExplonsionCollider>(), last.transform.Find("body"));
        Frames(2);
        Assert.True(Get<Canvas>("Victory").enabled);
        Assert.Equal("0", Get<Text>("Victory/lostTxt").text);
    }

    [Fact]
    public void VictoryOverTheComputerPaysCoinsAndXpForTheRankWindow()
    {
        Single(2, ShellsOnly);
        // Four hits from four shots give 100 %. The 30-coin reward raises 20 to 50, and the 10 XP
        // waits under newXP until the menu loads and moves it to exp.
        for (int turn = 0; turn < 4; turn++)
        {
            Touch(Shoot(), Tank(1, 0));
            if (turn < 3) WaitForTurn(0);
        }
        Frames(2);
        Assert.True(Get<Canvas>("Victory").enabled);
        Assert.Equal("100 %", Get<Text>("Victory/accTxt").text);
        Assert.Equal("2", Get<Text>("Victory/defTxt").text);
        Assert.Equal("30", Get<Text>("Victory/coinTxt").text);
        Assert.Equal(50, ScoreManager.GetCoins());
        Assert.Equal(10, PlayerPrefs.GetInt("newXP"));
        Manager.LeaveToMultiMenu();
        Frames(2);
        Assert.Equal("Menu", Engine.Scene);
        Assert.Equal(10, PlayerPrefs.GetInt("exp"));
        Assert.Equal("x 50", Get<Text>("Armory/CoinText").text);
    }

    [Fact]
    public void LosingToTheComputerShowsTheDefeat()
    {
        Single(2, ShellsOnly);
        for (int turn = 0; turn < 2; turn++)
        {
            Miss();
            WaitForTurn(1);
            Touch(WaitForShell(), Tank(0, 0));
            if (turn == 0) WaitForTurn(0);
        }
        Frames(2);
        Assert.True(Get<Canvas>("Defeat").enabled);
        Assert.Equal("0", Get<Text>("Defeat/defTxt").text);
        Assert.Equal("2", Get<Text>("Defeat/lostTxt").text);
    }

    [Fact]
    public void PauseStopsTimeAndEscapeAsksBeforeLeaving()
    {
        Local(2, 2);
        Miss();
        WaitForTurn(1);
        // Escape followed by HideExitDialog leaves the main UI usable. Pausing sets the time scale
        // to 0, and leaving to the menu while paused restores 1.
        Key(KeyCode.Escape);
        Manager.HideExitDialog();
        Assert.True(Get<CanvasGroup>("MainUI").interactable);
        Manager.PauseGame();
        Assert.True(Get<Canvas>("PauseMenu").enabled);
        Assert.Equal(0, Time.timeScale);
        Manager.unPauseGame();
        Assert.Equal(1, Time.timeScale);
        Key(KeyCode.Escape);
        Assert.Equal(1, Alpha("QuitGame"));
        Manager.HideExitDialog();
        Assert.Equal(0, Alpha("QuitGame"));
        Manager.Exit();
        Assert.True(Logged("Application.Quit"));
        Manager.PauseGame();
        Manager.LeaveToMultiMenu();
        Frames(1);
        Assert.Equal("Menu", Engine.Scene);
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void CameraFollowsTheActiveTankDragsAndZooms()
    {
        Local(2, 2);
        var camera = Find("MainCamera").transform;
        Seconds(3);
        // The camera's x stays within 1 of the active tank's x, clamped to ±22 (30 − 8).
        Assert.InRange(camera.position.x - Mathf.Clamp(Active.transform.position.x, -30 + 8, 30 - 8), -1.01f, 1.01f);
        var follow = camera.GetComponent<FollowCamera>();
        float x = camera.position.x;
        // A one-finger drag of −10 px moves the camera +1: 0.1 unit per pixel against the finger,
        // clamped to ±22.
        Touches(new UnityEngine.Touch { phase = TouchPhase.Moved, deltaPosition = new Vector2(-10, 0) });
        Assert.True(follow.isTouch);
        Assert.Equal(Mathf.Clamp(x + 1, -22, 22), camera.position.x, 2);
        float size = camera.GetComponent<Camera>().orthographicSize;
        // Two fingers moving toward each other (500 → 550 and 700 → 650) grow the orthographic
        // size.
        Touches(new UnityEngine.Touch { position = new Vector2(500, 400), deltaPosition = new Vector2(50, 0) },
                new UnityEngine.Touch { position = new Vector2(700, 400), deltaPosition = new Vector2(-50, 0) });
        Assert.True(camera.GetComponent<Camera>().orthographicSize > size);
        Touches(new UnityEngine.Touch { position = new Vector2(600, 400), deltaPosition = new Vector2(500, 0) },
                new UnityEngine.Touch { position = new Vector2(700, 400), deltaPosition = new Vector2(-500, 0) });
        Frames(30);
        // Half the view width is taken as 1.6 × the orthographic size. After an extreme pinch and
        // 30 frames, the view still lies within x −30 to 30.
        float half = camera.GetComponent<Camera>().orthographicSize * 1.6f;
        Assert.InRange(camera.position.x - half, -30f, 30f - 2 * half);
    }

    [Fact]
    public void ScoreIsShownOnTheTeamAndSaved()
    {
        Local(2, 2);
        // AddScore updates both the Team text and the "Score" key in PlayerPrefs.
        int before = ScoreManager.GetScore();
        ScoreManager.AddScore(5);
        Assert.Equal("Score: " + (before + 5), Get<Text>("Team").text);
        Assert.Equal(before + 5, ScoreManager.GetScore());
        Assert.Equal(before + 5, PlayerPrefs.GetInt("Score"));
    }
}
