/*
 * Drives CurrentLevelCounter, the static level chain: each test starts or changes the chain from a
 * loaded scene, runs the world so the pending load happens, and checks World.Scene with
 * DIFFICULTY, NEXTLEVELNAME or AMOUNTOFLEVELS. A 1.5 s run is what most tests give a load to
 * finish. Other tests check what a generated level holds and how the player moves or leaves
 * through a door.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The level chain and the level scenes it leads through.</summary>
public class ChainTests
{
    [Fact]
    public void ANewGameRunsTheCaveChainAndRepeatsRaiseTheDifficulty()
    {
        World.Load("Cave");
        World.Run(0.5f);
        CurrentLevelCounter.StartNewGame("none");
        var seen = new List<string>();
        for (int i = 0; i < 6; i++)
        {
            // The first pass loads nothing new; later passes ask for the next level.
            if (i > 0) CurrentLevelCounter.LoadNextLevel();
            World.Run(1.5f);
            seen.Add(World.Scene + " " + CurrentLevelCounter.DIFFICULTY);
        }
        // The cave repeats four times with difficulty 1 to 4, and the corridor starts again at 1.
        Assert.Equal(new[] { "CaveIntro 1", "Cave 1", "Cave 2", "Cave 3", "Cave 4", "CaveCorridor 1" }, seen);
    }

    [Fact]
    public void ACaveLevelGeneratesSurfacesDoorsAndDressing()
    {
        World.Load("Cave");
        World.Run(1f);
        Assert.Equal(101, StateSaver.LEVELINDEX);
        SurfaceBrain[] surfaces = Object.FindObjectsOfType<SurfaceBrain>();
        Assert.NotEmpty(surfaces);
        // Every surface must carry a collider, and both Ground and Wall layers must appear.
        Assert.All(surfaces, s => Assert.NotNull(s.GetComponent<Collider2D>()));
        Assert.Contains(surfaces, s => s.gameObject.layer == LayerMask.NameToLayer("Ground"));
        Assert.Contains(surfaces, s => s.gameObject.layer == LayerMask.NameToLayer("Wall"));
        Assert.NotNull(Object.FindObjectOfType<WorldSnakeDoorway>());
        Assert.NotNull(Object.FindObjectOfType<ButtHoleEntry>());
        Assert.NotEmpty(Object.FindObjectsOfType<EnemyBrain>());
    }

    [Fact]
    public void ThePlayerAtTheExitIsSwallowedAndTakenToTheNextLevel()
    {
        World.Load("Cave");
        World.Run(0.5f);
        CurrentLevelCounter.StartNewGame("CHILL YO");
        World.Run(3f, "1.5 space");
        // The player must be controllable before it is put on the door.
        Assert.True(GameControls.player.controllable);
        Vector3 door = Object.FindObjectOfType<WorldSnakeDoorway>().transform.position;
        GameControls.player.transform.position = door;
        // 6 s covers the swallowing and the load.
        World.Run(6f);
        Assert.Equal("CaveIntro", World.Scene);
    }

    [Fact]
    public void RetryStripsSpecialAndStartsTheWorldPastClearedLevelsThroughTheMerchant()
    {
        World.Load("Cave");
        World.Run(0.5f);
        CurrentLevelCounter.DIFFICULTY = 3;
        // The retry drops Special from the name, giving Cave as the next level and 29 levels in
        // the chain, and goes through LimboMerchant first.
        CurrentLevelCounter.RetryWorld("CaveSpecial");
        Assert.Equal("Cave", CurrentLevelCounter.NEXTLEVELNAME);
        Assert.Equal(29, CurrentLevelCounter.AMOUNTOFLEVELS);
        World.Run(1.5f);
        Assert.Equal("LimboMerchant", World.Scene);
    }

    [Fact]
    public void SkipToLevelFindsALevelInTheChainOrRefuses()
    {
        World.Load("Cave");
        World.Run(0.5f);
        CurrentLevelCounter.StartNewGame("CHILL YO");
        // An unknown name returns false; a known one returns true.
        Assert.False(CurrentLevelCounter.SkipToLevel("Nowhere"));
        Assert.True(CurrentLevelCounter.SkipToLevel("CaveBoss"));
        // NEXTLEVELNAME already points past the chosen level: CaveSally is next while CaveBoss is
        // what loads.
        Assert.Equal("CaveSally", CurrentLevelCounter.NEXTLEVELNAME);
        World.Run(1.5f);
        Assert.Equal("CaveBoss", World.Scene);
    }

    [Fact]
    public void GoToDeathEmptiesTheChainForDeadLand()
    {
        World.Load("Cave");
        World.Run(0.5f);
        CurrentLevelCounter.StartNewGame("CHILL YO");
        CurrentLevelCounter.GoToDeath();
        // No levels are left, and the next load is DeadLand.
        Assert.Equal(0, CurrentLevelCounter.AMOUNTOFLEVELS);
        World.Run(1.5f);
        Assert.Equal("DeadLand", World.Scene);
    }

    [Fact]
    public void NewGameFromTheMenuLoadsTheFirstLevelWithThePlayer()
    {
        World.Load("Menu");
        World.Run(3f, "1 return");
        // A fresh save has the skull head (PlayerItemSpawner's default), so the game starts in DeadLand.
        Assert.Equal("DeadLand", World.Scene);
        Assert.True(GameControls.player != null);
    }

    [Fact]
    public void CaveSallyLeadsOnToTheRobotWorld()
    {
        World.Load("Cave");
        World.Run(0.5f);
        CurrentLevelCounter.StartNewGame("CHILL YO");
        CurrentLevelCounter.SkipToLevel("CaveSally");
        World.Run(3f);
        Assert.Equal("CaveSally", World.Scene);
        Assert.NotNull(Object.FindObjectOfType<FriendLand>());
        // After the door, the chain leads past the cave levels to RobotLandsIntro.
        World.Run(2f, "0.5 space");
        GameControls.player.transform.position = Object.FindObjectOfType<WorldSnakeDoorway>().transform.position;
        World.Run(6f);
        Assert.Equal("RobotLandsIntro", World.Scene);
    }

    [Fact]
    public void HellvenIsUnderWaterSoThePlayerSwimsAndJumpsLow()
    {
        World.Load("Hellven");
        World.Run(2f, "1 space");
        // The scene starts with the player in water.
        Assert.True(GameControls.player.plat.swimming.INWATER);
        float y = GameControls.player.transform.position.y;
        World.Run(0.35f, "0 z 0.4");
        // A rise of only 0.3 to 1.4 units over 0.35 s, a low jump.
        Assert.InRange(GameControls.player.transform.position.y - y, 0.3f, 1.4f);
    }

    [Fact]
    public void AWalkRightThroughFartWorldIntroIsSwallowedByItsDoor()
    {
        World.Load("FartWorldIntro");
        World.Run(20f, "1 space", "2 right 18", "3.5 z 0.4", "8 z 0.3");
        // With no level chain the door leads on to DeadLand.
        Assert.Equal("DeadLand", World.Scene);
    }
}
