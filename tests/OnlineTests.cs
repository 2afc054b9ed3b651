/*
 * Plays online matches against a simulated opponent. Seat picks this device's seat, Receive
 * injects opponent messages as a letter followed by fields, and Sent returns the messages this
 * device has sent. Disconnect and Pause simulate a lost peer and the app being paused. Matchmake
 * and Match build the shared setup, ending either right after quick game or at the first turn, and
 * each test then checks the message text and the game state it leads to. Seat 0 chooses and sends
 * the map and spawns; seat 1 receives them.
 */
using System;
using System.Linq;
using AssemblyCSharp;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Battle;
using static Game;
using static Host;

public class OnlineTests
{
    static GameManager Gm => GameManager.getInstance;
    static MultiplayerManager Mm => MultiplayerManager.getInstance;
    /// <summary>
    /// Formats a float the way float fields appear in messages: each of its bytes, in BitConverter
    /// order, as a space and a decimal number.
    /// </summary>
    static string Bytes(float f) => string.Concat(BitConverter.GetBytes(f).Select(b => " " + b));

    /// <summary>From the menu (of a fresh start, or the one the game is in): online panel, quick game,
    /// the room in the given seat.</summary>
    static void Matchmake(int seat, bool fresh = true)
    {
        // With fresh set to false, the running game is reused, so a test can play a second match
        // after leaving the first.
        if (fresh) Start();
        Seat(seat);
        var menu = Get<MainMenu>("MenuUI");
        menu.OpenMultiPanel();
        menu.OpenOnlinePanel();
        Frames(1);
        menu.StartQuickGame();
        Frames(2);
    }

    /// <summary>A match up to the first turn: the opponent's map, spawns and ready (seat 1), landings,
    /// the opponent's landing and the countdown.</summary>
    static void Match(int seat, bool fresh = true)
    {
        Matchmake(seat, fresh);
        // Seat 1 does not choose the map or spawns, so the opponent's map and spawn messages must
        // arrive before its ready.
        if (seat == 1)
        {
            Receive('L', 1);
            Receive('S', 3, 0, 2, 1);
        }
        Receive('R', 0);
        Frames(2);
        Land();
        Frames(1);
        // Both seats get the opponent's G R, seat 1 also gets G T, and the 3.2 seconds cover the
        // countdown to the first turn.
        Receive('G', 'R');
        if (seat == 1) Receive('G', 'T');
        Seconds(3.2f);
    }

    [Fact]
    public void QuickGameSendsMapSpawnsAndReadyThenTheOpponentsReadyStartsTheBattle()
    {
        Matchmake(0);
        Assert.Equal(1, Alpha("LoadingPanel"));
        Assert.Equal(0, Alpha("OnlinePanel"));
        var sent = Sent();
        // Seat 0 sends map, spawns, ready and P in that order. The spawn message lists the four
        // spawn points in some order, and tank t of player p stands at point spawns[p * 2 + t].
        Assert.Equal(new[] { 'L', 'S', 'R', 'P' }, sent.Select(m => m[0]));
        var spawns = sent[1].Split(' ').Skip(1).Select(int.Parse).ToList();
        Assert.Equal(new[] { 0, 1, 2, 3 }, spawns.OrderBy(i => i));
        Assert.Equal("R 0", sent[2]);
        Assert.Equal("P 73", sent[3]);

        // The opponent's ready hides the loading panel and loads the battle scene.
        Receive('R', 0);
        Assert.Equal(0, Alpha("LoadingPanel"));
        Frames(2);
        Assert.Equal("test", Engine.Scene);
        Assert.Equal(GameManager.GameState.Online, Gm.gameState);
        Assert.Equal(1, Gm.playersList[1].chosenColor);
        for (int p = 0; p < 2; p++)
            for (int t = 0; t < 2; t++)
                Assert.Equal(GameObject.FindGameObjectsWithTag("spwpoint")[spawns[p * 2 + t]].transform.position.x, Tank(p, t).transform.position.x);
        // The last message sent is the wind, and the play achievement has counted one match.
        Assert.StartsWith("W ", Sent().Last());
        Assert.Equal(1, PlayGamesPlatform.Instance.Achievements["ACHIEVEMENT_ID_PLAY_01"]);
    }

    [Fact]
    public void InvitationInSeatOneTakesTheMapAndSpawnsItReceives()
    {
        Start();
        Seat(1);
        Get<MainMenu>("MenuUI").OpenOnlinePanel();
        Frames(1);
        Get<MainMenu>("MenuUI").StartInvitationGame();
        Frames(2);
        // An invited player in seat 1 sends only ready and P and takes the map and spawns from the
        // opponent. Spawns 3 0 2 1 put tank(0,0) at point 3 and tank(1,1) at point spawns[3],
        // which is 1.
        Assert.Equal(new[] { "R 0", "P 73" }, Sent());
        Receive('L', 1);
        Receive('S', 3, 0, 2, 1);
        Receive('R', 0);
        Frames(2);
        Assert.Equal("test", Engine.Scene);
        Assert.Equal("Map", Resources.Load("maps/2/map_2_2", typeof(GameObject)).name);
        var points = GameObject.FindGameObjectsWithTag("spwpoint");
        Assert.Equal(points[3].transform.position.x, Tank(0, 0).transform.position.x);
        Assert.Equal(points[1].transform.position.x, Tank(1, 1).transform.position.x);
        // Wind 2 shows the wind_2 sprite and sets the tank's wind direction to -1.
        Receive('W', 2);
        Assert.Equal("wind_2", Sprite("Wind"));
        Assert.Equal(-1, Tank(0, 0).GetComponentInChildren<Wind>().windDirection);
    }

    [Fact]
    public void ReadyTimerAndStartAreExchanged()
    {
        Matchmake(0);
        Receive('R', 0);
        Frames(2);
        Land();
        Frames(1);
        // Landing sends G 82, the opponent's G R is answered with G 84, and the tap that starts
        // the turn sends G 71, hides the turn banner and enables the controls.
        Assert.Equal("G 82", Sent().Last());
        Receive('G', 'R');
        Frames(1);
        Assert.Equal("G 84", Sent().Last());
        Tap();
        Assert.Equal("G 71", Sent().Last());
        Assert.Equal(0, Alpha("MainUI/PlayerTurn"));
        Assert.True(Get<CanvasGroup>("MainUI").interactable);
    }

    [Fact]
    public void ThisPlayersMovesBarrelAndShotAreSent()
    {
        Match(0);
        Assert.Equal(0, BattleManager.turn);
        // From x = -3.46, a short left move ends near -3.5 and is sent as V 2 1, with the next
        // field 1 for left of zero, then 3.5 as float bytes. While a move is held, V messages keep
        // going out.
        Active.transform.position = new Vector3(-3.46f, 0, 0);
        Controls.moveLeftON();
        Controls.moveLeftOFF();
        Assert.Equal("V 2 1 1" + Bytes(3.5f), Sent().Last());
        Controls.moveRightON();
        Frames(15);
        Assert.Equal('V', Sent().Last()[0]);
        Controls.moveRightOFF();

        // A barrel press released at once sends nothing. Holding up for 12 frames sends B 12 1,
        // and holding down for 3 frames sends B 3 2: frame count, then direction.
        int count = Sent().Count;
        Controls.moveUpON();
        Controls.moveUpOFF();
        Assert.Equal(count, Sent().Count);
        Controls.moveUpON();
        Frames(12);
        Controls.moveUpOFF();
        Assert.Equal("B 12 1", Sent().Last());
        Controls.moveDownON();
        Frames(3);
        Controls.moveDownOFF();
        Assert.Equal("B 3 2", Sent().Last());

        // The shot is sent as H with weapon 0 and the shot power as float bytes.
        Shoot(10);
        Assert.Equal("H 0" + Bytes(Active.GetComponentInChildren<Lufa>().getPowerShot()), Sent().Last());
    }

    [Fact]
    public void OpponentsMovesBarrelAndShotAreReplayedOnItsTank()
    {
        Match(1);
        var tank = Tank(0, 0);
        Assert.Same(tank, Active);
        // The target is rounded to one decimal, as move messages carry it. H 0 with power 3 fires
        // only after the queued move and barrel turn have been replayed, so no bullet exists right
        // after it arrives. The shell's speed is 500 * 3 * 0.02 = 30, and the canon ends at 10
        // degrees.
        float target = (float)Math.Round(tank.transform.position.x + 2, 1);
        ReceiveMove(target);
        Receive('B', 10, 1);
        Receive('H', 0, 3f);
        Assert.Null(Newest<Bullet>());
        var shell = WaitForShell();
        Assert.Equal(10, Mathf.RoundToInt(tank.transform.Find("canon").localEulerAngles.z));
        Assert.Equal(500 * 3 * 0.02f, shell.GetComponent<Rigidbody2D>().velocity.magnitude, 1);
        Seconds(0.5f);
        Assert.Equal(target, tank.transform.position.x, 0);
        Assert.Empty(Mm.moves);
    }

    /// <summary>The opponent's move to x (to the right of 0 or not).</summary>
    static void ReceiveMove(float x) => Receive('V', 1, x < 0 ? 1 : 0, 1, Math.Abs(x));

    [Fact]
    public void OpponentsShotWaitsForAllItsQueuedMovesAndFiresOnce()
    {
        Match(1);
        var tank = Tank(0, 0);
        // Two queued moves, then a barrel turn, then a shot: the shell appears only after both
        // moves have drained, the tank ends at the last target, and 30 more frames still count a
        // single shot.
        float last = (float)Math.Round(tank.transform.position.x + 2, 1);
        ReceiveMove((float)Math.Round(tank.transform.position.x + 1, 1));
        ReceiveMove(last);
        Receive('B', 3, 1);
        Receive('H', 0, 3f);
        Assert.NotNull(WaitForShell());
        Assert.Empty(Mm.moves);
        Assert.Empty(Mm.bMoves);
        Assert.Equal(last, tank.transform.position.x, 1);
        Frames(30);
        Assert.Equal(1, Gm.playersList[0].shotsCount);
    }

    [Fact]
    public void OpponentsShotSurvivesChainedBarrelMoves()
    {
        Match(1);
        var canon = Tank(0, 0).transform.Find("canon");
        // Barrel 6 up, then 2 down, leaves the canon at 4 degrees after the shot.
        Receive('B', 6, 1);
        Receive('B', 2, 2);
        Receive('H', 0, 3f);
        Assert.NotNull(WaitForShell());
        Assert.Equal(4, Mathf.RoundToInt(canon.localEulerAngles.z));
    }

    [Fact]
    public void ShortOrUnknownMessagesAreIgnored()
    {
        Match(1);
        // Empty, unknown and too-short messages add no exception log lines, queue no moves and
        // fire nothing.
        int logged = Engine.Log.Count(l => l.StartsWith("Exception"));
        Receive();
        Receive('Z', 1, 2);
        Receive('V', 1, 0);
        Receive('B', 4);
        Receive('H', 0, 1);
        Receive('W');
        Receive('U', 0, 0);
        Frames(1);
        Assert.Equal(logged, Engine.Log.Count(l => l.StartsWith("Exception")));
        Assert.Empty(Mm.moves);
        Assert.Empty(Mm.bMoves);
        Assert.Null(Newest<Bullet>());
    }

    [Fact]
    public void CratesAimTimeOverAndPingComeOverTheNetwork()
    {
        Match(1);
        // Places a crate with sprite 3 at power-up spawn point 1, shifted 1.5 to the right.
        Receive('U', 1, 1, 3, 1.5f);
        var crate = Engine.Loaded.Single(g => g.name == "ammo_box(Clone)");
        Assert.Equal(3, crate.GetComponent<PowerUp>().numberOfSprite);
        Assert.Equal(Manager.powerUpSpawns[1].transform.position.x + 1.5f, crate.transform.position.x, 3);
        Receive('A', 3.25f);
        Assert.Equal(3.25f, Mm.aimPos.x);
        Receive('T');
        Assert.True(Active.GetComponent<TankMovement>().lastMove);
        Assert.True(FindObjectOfTimer().timeEnd);
        Receive('P', 'I');
        Assert.Equal("P 79", Sent().Last());
        Receive('P', 'O');
        Assert.True(Logged("Ping: "));
    }

    [Fact]
    public void ArtilleryAimIsSentBeforeTheShotAndTheRocketsFallAtTheMarker()
    {
        Match(0);
        // Weapon 11 shows an aim marker, and its x is sent as A. A touch at screen point (800,
        // 400) moves the marker and sends the new x before the H 11 shot. After 1.3 seconds four
        // rockets are falling, the leftmost 1.6 left of the marker.
        Choose(11);
        var aim = Find("Aim(Clone)");
        Assert.Equal("A" + Bytes(aim.transform.position.x), Sent().Last());
        Touches(new UnityEngine.Touch { position = new Vector2(640 + 160, 400), phase = TouchPhase.Began });
        float x = aim.transform.position.x;
        Assert.Equal("A" + Bytes(x), Sent().Last());
        Shoot();
        Assert.StartsWith("H 11 ", Sent().Last());
        Seconds(1.3f);
        var rockets = Engine.Loaded.Where(g => g.name == "Rocket(Clone)").Select(r => r.transform.position.x).ToList();
        Assert.Equal(4, rockets.Count);
        Assert.Equal(x - 1.6f, rockets.Min(), 1);
    }

    [Fact]
    public void AShotHeldPastTheTimeOutIsReleasedAndSentAtPointEightSeconds()
    {
        Match(0);
        // Holding the shot button for 34.5 seconds goes past the turn's time; the held shot is
        // sent once and counted once, and 15 seconds after release the turn passes to player 1.
        Press("MainUI/ShotBtn");
        Seconds(34.5f);
        Assert.Single(Sent(), m => m[0] == 'H');
        Assert.Equal(1, Gm.playersList[0].shotsCount);
        Release("MainUI/ShotBtn");
        Seconds(15);
        Assert.Equal(1, BattleManager.turn);
    }

    static Timer FindObjectOfTimer() => UnityEngine.Object.FindObjectOfType<Timer>();

    [Fact]
    public void SurrenderThenDisconnectionLeadsToVictoryWithWinAchievements()
    {
        Match(0);
        // The opponent's X before it drops turns the drop into a win. The dialog stops time, and
        // OK shows the victory screen, sets both win achievements and leaves 20 coins plus the
        // shown reward.
        Receive('X');
        Disconnect();
        Assert.Equal(1, Alpha("DcGame"));
        Assert.Equal("Your Opponent has left the game !", Get<Text>("DcGame/Message").text);
        Assert.Equal(0, Time.timeScale);
        Click("DcGame/OK");
        Assert.True(Get<Canvas>("Victory").enabled);
        Assert.Equal(100, PlayGamesPlatform.Instance.Achievements["ACHIEVEMENT_ID_WIN_01"]);
        Assert.Equal(1, PlayGamesPlatform.Instance.Achievements["ACHIEVEMENT_ID_WIN_05"]);
        Assert.Equal(20 + int.Parse(Get<Text>("Victory/coinTxt").text), ScoreManager.GetCoins());
    }

    [Fact]
    public void ASurrenderCountsForItsOwnMatchOnlyAndAchievementsAddUp()
    {
        Match(0);
        Receive('X');
        Disconnect();
        Click("DcGame/OK");
        Assert.True(Get<Canvas>("Victory").enabled);
        int coins = ScoreManager.GetCoins();
        // The second match runs in the same game with no X before the drop, so there is no victory
        // and no coins, and the play achievement adds up to 2.
        Manager.LeaveToMultiMenu();
        Frames(3);
        Match(0, fresh: false);
        Disconnect();
        Click("DcGame/OK");
        Assert.False(Get<Canvas>("Victory").enabled);
        Assert.Equal(coins, ScoreManager.GetCoins());
        Assert.Equal(2, PlayGamesPlatform.Instance.Achievements["ACHIEVEMENT_ID_PLAY_01"]);
    }

    [Fact]
    public void LeavingSendsTheSurrenderAndReturnsToTheMenu()
    {
        Match(0);
        // When this device drops, OK sends X, sets the time scale back to 1 and returns to the
        // menu scene within 3 frames.
        Disconnect();
        Assert.Equal(1, Alpha("DcGame"));
        Click("DcGame/OK");
        Assert.Equal("X", Sent().Last());
        Frames(3);
        Assert.Equal("Menu", Engine.Scene);
        Assert.Equal(1, Time.timeScale);
        Assert.Equal(0, Alpha("LoadingPanel"));
    }

    [Fact]
    public void TheOpponentLeavingBeforeTheBattleIsNoFault()
    {
        Matchmake(0);
        // A drop during matchmaking returns to the menu without logging any exception.
        Disconnect();
        Frames(2);
        Assert.False(Logged("Exception"));
        Assert.Equal("Menu", Engine.Scene);
    }

    [Fact]
    public void PauseAndResumeShowTheSurrenderDialog()
    {
        Match(1);
        // The in-game pause keeps time running online. An app pause stops time, and resuming
        // starts it again and shows the dialog saying this player left.
        Manager.PauseGame();
        Assert.Equal(1, Time.timeScale);
        Pause(true);
        Assert.Equal(0, Time.timeScale);
        Pause(false);
        Assert.Equal(1, Time.timeScale);
        Assert.Equal("Sorry, but you left the game !", Get<Text>("DcGame/Message").text);
        Assert.Equal(1, Alpha("DcGame"));
    }
}
