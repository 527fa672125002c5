/*
 * Kills the player in a cave with a single p.Hurt and follows what comes after: the gear drop, the
 * grey time-stopped screen, the rune-paid retry or its refusal, the score menu and its options,
 * the saved local highscore, DeadLand's head choice and the ankh's one revival. Runes, retries and
 * scores are set straight on StateSaver before the death, and menus are worked with timed key
 * presses.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Death and after: the death sequence, the rune-paid retry, the score view with the local
/// highscore, DeadLand's head tree and the ankh.</summary>
public class DeathTests
{
    /// <summary>
    /// Read fresh on each use, so it follows the player that a load puts in place.
    /// </summary>
    static Player p { get { return GameControls.player; } }

    [Fact]
    public void AHitAtOneHealthKillsDropsTheGearGoesGreyAndOpensTheScore()
    {
        World.Cave();
        // A gun first, so the death can be seen to drop it.
        World.Give<CarryItem>(PlayerItemSpawner.GetLockedGun(0));
        Assert.True(p.HASGUN);
        p.Hurt(Vector2.right);
        Assert.True(p.life.DEAD);
        Assert.False(p.HASGUN);
        Assert.True(LevelSettings.SETTINGS.blackAndWhite);
        // Time stops at the death and runs again after 3 s.
        Assert.Equal(0f, Time.timeScale);
        World.Run(3f);
        Assert.Equal(1f, Time.timeScale);
        // No runes: the continue step is skipped.
        Assert.True(ScoreMenu.ScoreShowing);
    }

    [Fact]
    public void JumpPaysTheRetryCostInRunesAndRetriesThroughTheMerchant()
    {
        World.Cave();
        // One rune more than the cost, so a paid retry leaves exactly 1.
        StateSaver.RUNECOUNT = StateSaver.RETRYCOST + 1;
        p.Hurt(Vector2.right);
        World.Run(8f, "3 space", "3.3 space", "3.6 space", "3.9 space", "4.2 space", "4.5 space");
        Assert.Equal("LimboMerchant", World.Scene);
        Assert.Equal("Cave", CurrentLevelCounter.NEXTLEVELNAME);
        // Worked: 7 runes less the cost of 6 leaves 1, and the cost then rises to 9.
        Assert.Equal(1, StateSaver.RUNECOUNT);
        Assert.Equal(1, StateSaver.RETRIES);
        // Each retry costs three runes more.
        Assert.Equal(9, StateSaver.RETRYCOST);
    }

    [Fact]
    public void ShootTwiceGivesUpTheRetryAndShowsTheScore()
    {
        World.Cave();
        StateSaver.RUNECOUNT = 8;
        p.Hurt(Vector2.right);
        // Two x presses give up; the 8 runes stay and no retry is counted.
        World.Run(6f, "3 x", "3.3 x");
        Assert.True(ScoreMenu.ScoreShowing);
        Assert.Equal("Cave", World.Scene);
        Assert.Equal(8, StateSaver.RUNECOUNT);
        Assert.Equal(0, StateSaver.RETRIES);
    }

    [Fact]
    public void JumpingWithTooFewRunesSpendsThemThenBurstsTheSkull()
    {
        World.Cave();
        StateSaver.RUNECOUNT = 2;
        p.Hurt(Vector2.right);
        // With 2 runes, fewer than the cost, the jumps spend them to 0 and the score shows with
        // the scene unchanged.
        World.Run(6.5f, "3 space", "3.3 space", "3.6 space", "3.9 space", "4.2 space", "4.5 space");
        Assert.True(ScoreMenu.ScoreShowing);
        Assert.Equal("Cave", World.Scene);
        Assert.Equal(0, StateSaver.RUNECOUNT);
    }

    [Fact]
    public void TheScoreIsShownAndABetterOneIsSavedAsTheLocalHighscore()
    {
        World.Cave();
        // A saved highscore of 100 under a score of 250, so the end must replace it.
        ES2.Save(new LeaderboardEntry { score = 100 }, StateSaver.HIGHSCOREFILE);
        StateSaver.inst.score = 250;
        p.Hurt(Vector2.right);
        World.Run(3f);
        Assert.Contains("score : 250", World.Texts());
        Assert.Contains("new highscore", World.Texts());
        Assert.Equal(250, ES2.Load<LeaderboardEntry>(StateSaver.HIGHSCOREFILE).score);
    }

    [Fact]
    public void ALowerScoreKeepsTheSavedHighscore()
    {
        World.Load("Cave");
        ES2.Save(new LeaderboardEntry { score = 300, kills = 7 }, StateSaver.HIGHSCOREFILE);
        // 299 against 300 returns false and leaves the whole saved entry, kills 7 included.
        Assert.False(StateSaver.CompareAndSaveLocalHighscore(new LeaderboardEntry { score = 299 }));
        Assert.Equal(7, ES2.Load<LeaderboardEntry>(StateSaver.HIGHSCOREFILE).kills);
    }

    [Fact]
    public void RestartFromTheScoreStartsANewGameWithTheStartItems()
    {
        World.Cave();
        p.Hurt(Vector2.right);
        // One down then return picks restart; in the next test two downs pick exit.
        World.Run(4.5f, "3 down", "3.3 return");
        Assert.Equal("CaveIntro", World.Scene);
        Assert.False(p.life.DEAD);
        string[] items = Object.FindObjectsOfType<CarryItem>().Select(c => c.name).ToArray();
        // The new game brings the start items back.
        Assert.Contains("skullhead(Clone)", items);
        Assert.Contains("rifle", items);
    }

    [Fact]
    public void ExitFromTheScoreGoesToTheMenu()
    {
        World.Cave();
        p.Hurt(Vector2.right);
        World.Run(4.5f, "3 down", "3.3 down", "3.6 return");
        Assert.Equal("Menu", World.Scene);
    }

    [Fact]
    public void TheLastScoreLeadsToTheCredits()
    {
        World.Load("LastScoreScreen");
        World.Run(1f);
        // With no score set the last screen shows 0; return leads to the credits.
        Assert.Contains("final score : 0", World.Texts());
        World.Run(3f, "0.2 return");
        Assert.Equal("Credits", World.Scene);
    }

    [Fact]
    public void InDeadLandReloadStartsTheChoiceTheStickSelectsAndDeathBringsTheHead()
    {
        World.Load("Menu");
        // A saved teddyhead flag, kept through the load by keepSave, makes a second head in the
        // choice.
        ES2.Save(true, "teddyhead");
        World.Load("DeadLand", keepSave: true);
        DeathHeadPicking picker = Object.FindObjectOfType<DeathHeadPicking>();
        World.Run(5f, "4 right 0.3");
        Assert.Equal(2, picker.heads.Count);
        // c starts the choice and takes control from the player.
        World.Run(0.5f, "0.1 c");
        Assert.False(p.controllable);
        PlayerHead first = picker.heads[picker.cur].head;
        // Right moves the selection to another head.
        World.Run(2f, "0.1 right 1.2");
        PlayerHead chosen = picker.heads[picker.cur].head;
        Assert.NotEqual(first, chosen);
        // Space confirms, and within 8 s the player wears the chosen head.
        World.Run(8f, "0.1 space");
        Assert.Equal(chosen, p.head);
    }

    [Fact]
    public void DeadLandsSnakeStartsANewGameInTheCave()
    {
        World.Load("DeadLand");
        World.Run(5f);
        // The door in DeadLand starts a new game: CaveIntro loads and Cave is next.
        p.transform.position = Object.FindObjectOfType<WorldSnakeDoorway>().transform.position;
        World.Run(3f);
        Assert.Equal("CaveIntro", World.Scene);
        Assert.Equal("Cave", CurrentLevelCounter.NEXTLEVELNAME);
    }

    [Fact]
    public void TheAnkhRevivesOnceAndIsUsedUp()
    {
        World.Cave();
        World.Give<CarryItem>(PlayerItemSpawner.GetLockedBackpack(5));
        Assert.True(Player.ANKHED);
        p.Hurt(Vector2.right);
        Assert.True(p.life.DEAD);
        // 2.5 s after the death the player lives again, no score is shown and the ankh backpack is
        // gone.
        World.Run(2.5f);
        Assert.False(p.life.DEAD);
        Assert.False(ScoreMenu.ScoreShowing);
        Assert.DoesNotContain(Object.FindObjectsOfType<Backpack>(), b => b.mType == Backpack.Type.ankh);
        World.Run(1f);
        // A second death, with the ankh used up, stays final and opens the score.
        p.Hurt(Vector2.right);
        World.Run(3f);
        Assert.True(p.life.DEAD);
        Assert.True(ScoreMenu.ScoreShowing);
    }
}
