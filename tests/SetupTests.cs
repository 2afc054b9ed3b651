using System.Linq;
using AssemblyCSharp;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Game;
using static Host;

public class SetupTests
{
    static PlayerSelection Players => Get<PlayerSelection>("Main");
    static TankSelection Tanks => Get<TankSelection>("ChooseTankMenu");

    static void OpenSetup()
    {
        Start();
        Get<MainMenu>("MenuUI").setPvPScene();
        Frames(2);
    }

    [Fact]
    public void PlayersAreCountedSlottedReadiedAndStartTheBattle()
    {
        OpenSetup();
        Players.increment();
        Players.ApplyPlayersNumber();
        Assert.Equal(3, Find("Panel").transform.childCount);
        Assert.Equal("PLAYER #2", Find("Panel/1/Text").GetComponent<Text>().text);
        Assert.Equal(3, GameManager.getInstance.playersList.Count);
        Assert.Equal(1, Player.tanksCount);
        Assert.False(Find("ButtonOK").activeSelf);
        for (int p = 0; p < 3; p++)
        {
            Click("Panel/" + p + "/Button");
            Assert.True(Get<Canvas>("ChooseTankMenu").enabled);
            Assert.Equal(p, PlayerSelection.player);
            Tanks.Apply();
        }
        Assert.True(Find("PlayButton").activeSelf);

        Players.StartGameScene();
        Frames(1);
        Assert.Equal("test", Engine.Scene);
        Assert.Equal(GameManager.GameState.Game, GameManager.getInstance.gameState);
        Assert.Equal(6, GameObject.FindGameObjectsWithTag("spwpoint").Length);
    }

    [Fact]
    public void CancelClearsThePlayersAndBackReturnsToTheMenu()
    {
        OpenSetup();
        Players.ApplyPlayersNumber();
        Click("Panel/0/Button");
        Tanks.Apply();
        Players.Cancel();
        Frames(1);
        Assert.Empty(GameManager.getInstance.playersList);
        Assert.Equal(0, Find("Panel").transform.childCount);
        Assert.True(Find("ButtonOK").activeSelf);
        Assert.False(Find("ButtonCancel").activeSelf);
        Players.BackToMenu();
        Frames(1);
        Assert.Equal("Menu", Engine.Scene);
        Assert.Equal(GameManager.GameState.MainMenu, GameManager.getInstance.gameState);
    }

    [Fact]
    public void TankCountRangeFollowsThePlayerCount()
    {
        OpenSetup();
        for (int i = 0; i < 4; i++) Players.incrementTank();
        Assert.Equal("select_number_4", Sprite("TankCount"));
        Players.increment();
        Assert.Equal("select_number_1", Sprite("TankCount"));
        Players.incrementTank();
        Players.incrementTank();
        Assert.Equal("select_number_2", Sprite("TankCount"));
        Players.increment();
        Players.increment();
        Assert.Equal("select_number_4", Sprite("PlayerCount"));
        Assert.Equal("select_number_2", Sprite("TankCount"));
        Players.incrementTank();
        Players.incrementTank();
        Players.decrement();
        Assert.Equal("select_number_2", Sprite("TankCount"));
        Players.decrementTank();
        Players.decrementTank();
        Assert.Equal("select_number_1", Sprite("TankCount"));
        Players.decrement();
        Assert.Equal("select_number_2", Sprite("PlayerCount"));
        Assert.Equal("select_number_2", Sprite("TankCount"));
        Players.decrementTank();
        Assert.Equal("select_number_2", Sprite("TankCount"));
    }

    [Fact]
    public void ReadyCountNeverPassesThePlayers()
    {
        OpenSetup();
        Players.ApplyPlayersNumber();
        Players.IncRdyPlayers();
        Players.IncRdyPlayers();
        Players.IncRdyPlayers();
        Assert.True(Find("PlayButton").activeSelf);
        Players.DecRdyPlayers();
        Assert.False(Find("PlayButton").activeSelf);
        Players.IncRdyPlayers();
        Assert.True(Find("PlayButton").activeSelf);
    }

    [Fact]
    public void ApplyStoresTheTankAndTakesItsColourUntilCancelled()
    {
        OpenSetup();
        Players.ApplyPlayersNumber();
        Click("Panel/0/Button");
        Click("ColorSelect/Color2");
        Tanks.Apply();
        var gm = GameManager.getInstance;
        Assert.Equal(2, gm.playersList[0].chosenColor);
        Assert.Equal(0, gm.playersList[0].chosenTankModel);
        Assert.False(Get<Button>("ColorSelect/Color2").interactable);
        Assert.False(Find("Panel/0/Button").activeSelf);
        Assert.True(Find("Panel/0/CancelModel").activeSelf);
        Assert.Equal("plate_3_0", Find("Panel/0/4/Plate").GetComponent<Image>().sprite.name);
        Assert.True(Get<Canvas>("Main").enabled);

        Click("Panel/1/Button");
        Click("ColorSelect/Color1");
        Click("ColorSelect/Color2");
        Tanks.Apply();
        Assert.Equal(1, gm.playersList[1].chosenColor);

        Click("Panel/0/CancelModel");
        Frames(1);
        Assert.Equal(4, Find("Panel/0").transform.childCount);
        Assert.True(Get<Button>("ColorSelect/Color2").interactable);
        Assert.False(Find("PlayButton").activeSelf);
    }

    [Fact]
    public void TankCarouselWrapsAndALockedModelDisablesOk()
    {
        OpenSetup();
        Players.ApplyPlayersNumber();
        Click("Panel/0/Button");
        Tanks.ArrowLeft();
        Assert.False(Get<Button>("OkButton").interactable);
        Assert.True(Find("ChooseTankMenu").transform.Cast<Transform>().Last().gameObject.activeSelf);
        Tanks.ArrowRight();
        Assert.True(Get<Button>("OkButton").interactable);
        Tanks.ArrowRight();
        Assert.False(Get<Button>("OkButton").interactable);
        Tanks.Back();
        Assert.False(Get<Canvas>("ChooseTankMenu").enabled);
        Assert.True(Get<Canvas>("Main").enabled);
    }
}
