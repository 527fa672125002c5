/*
 * Tests that drive the menu, credits and pause screens with timed key presses and check the
 * resulting scene, static flags, shown texts and saved settings. Each test starts from World.Load.
 * Passing keepSave: true reloads the scene over the existing save, so a setting that survives that
 * reload was written to the save. Each key string opens with its press time in seconds, and those
 * times fall inside the run length passed to World.Run.
 */
using UnityEngine;
using Xunit;

/// <summary>The menus, driven by keys as a player drives them.</summary>
public class MenuTests
{
    /// <summary>
    /// Up from the first menu entry wraps to the last one, so a single confirm must raise
    /// Engine.quitRequested.
    /// </summary>
    [Fact]
    public void UpWrapsToQuitAndConfirmQuits()
    {
        World.Load("Menu");
        // Up lands at 0.5 s and return at 1 s, leaving a second for the quit request to be set.
        World.Run(2f, "0.5 up", "1 return");
        Assert.True(Engine.quitRequested);
    }

    /// <summary>
    /// One left press lowers master volume by 0.1, and the label rounds the new value to a whole
    /// percent.
    /// </summary>
    [Fact]
    public void AVolumeStepIsSavedAndComesBackOnTheNextStart()
    {
        World.Load("Menu");
        float before = GameSettings.SETTINGS.master;
        // Down and return open the options, and left then steps the first option, master volume.
        World.Run(3f, "0.5 down", "1 return", "2 left");
        Assert.Equal(before - 0.1f, GameSettings.SETTINGS.master, 3);
        // For example, a starting value of 0.8 becomes 0.7, and RoundToInt(70) gives "master
        // volume : 70%".
        Assert.Contains("master volume : " + Mathf.RoundToInt((before - 0.1f) * 100) + "%", World.Texts());
        // Reloading with keepSave tests that the stepped volume persists in the save, not just in
        // the loaded settings.
        World.Load("Menu", keepSave: true);
        Assert.Equal(before - 0.1f, GameSettings.SETTINGS.master, 3);
    }

    /// <summary>
    /// The two downs reach the showcase entry, and the first return opens it.
    /// </summary>
    [Fact]
    public void TheShowcaseToggleIsSaved()
    {
        World.Load("Menu");
        World.Run(3f, "0.5 down", "0.8 down", "1.2 return", "2 return");
        // The second return turns SHOWCASING on, and the label switches to the random-level text.
        Assert.True(GameSettings.SHOWCASING);
        Assert.Contains("Start on random level", World.Texts());
        World.Load("Menu", keepSave: true);
        Assert.True(GameSettings.SHOWCASING);
    }

    /// <summary>
    /// Without Steam, the highscore list reports that it cannot load, while the sort switch still
    /// cycles.
    /// </summary>
    [Fact]
    public void HighscoresWithoutSteamSayTheyCannotLoadAndTheSortSwitchCycles()
    {
        World.Load("Menu");
        World.Run(4f, "0.5 down", "0.8 down", "1.1 down", "1.5 return");
        Assert.Equal("Highscores", World.Scene);
        // One return on the sort switch moves it to the friend-list view.
        World.Run(2f, "1 return");
        Assert.Contains("displaying : friendlist", World.Texts());
        Assert.Contains("something wrong", World.Texts());
    }

    [Fact]
    public void CancelLeavesTheCreditsForTheMenu()
    {
        // The credits must show their closing text within half a second before escape is pressed.
        World.Load("Credits");
        World.Run(0.5f);
        Assert.Contains("thank you for playing", World.Texts());
        World.Run(3f, "0.5 escape");
        Assert.Equal("Menu", World.Scene);
    }

    [Fact]
    public void CancelPausesALevelAndResumeUnpausesIt()
    {
        // Space at 1.5 s lets the player out before escape pauses the level at 2.5 s.
        World.Load("Cave");
        World.Run(3f, "1.5 space", "2.5 escape");
        Assert.True(GameControls.PAUSED);
        // Pausing must stop game time, and resuming must set the time scale back to 1.
        Assert.Equal(0f, Time.timeScale);
        World.Run(1f, "0.2 return");
        Assert.False(GameControls.PAUSED);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void ExitToMenuFromThePauseMenuLoadsTheMenu()
    {
        World.Load("Cave");
        World.Run(3f, "1.5 space", "2.5 escape");
        // Three downs from the resume entry reach exit-to-menu.
        World.Run(2f, "0.2 down", "0.5 down", "0.8 down", "1.1 return");
        Assert.Equal("Menu", World.Scene);
        // Leaving the level must clear the static player reference as well as change scene.
        Assert.True(GameControls.player == null);
    }

    [Fact]
    public void ThePauseMenusOptionsChangeTheVolumeAndEscapeGoesBackThenResumes()
    {
        World.Load("Cave");
        float before = GameSettings.SETTINGS.master;
        World.Run(3f, "1.5 space", "2.5 escape");
        // In the pause menu, the second entry opens options, and left lowers master volume. The
        // first escape only leaves options, so the game must still be paused.
        World.Run(2f, "0.2 down", "0.5 return", "1 left", "1.5 escape");
        Assert.True(GameControls.PAUSED);
        Assert.Contains("master volume : " + Mathf.RoundToInt((before - 0.1f) * 100) + "%", World.Texts());
        // A second escape, with the pause menu on top, resumes the level.
        World.Run(1f, "0.2 escape");
        Assert.False(GameControls.PAUSED);
        World.Load("Menu", keepSave: true);
        Assert.Equal(before - 0.1f, GameSettings.SETTINGS.master, 3);
    }

    [Fact]
    public void TheLanguageResolutionAndFullScreenChosenComeBackOnTheNextStart()
    {
        World.Load("Menu");
        // This sequence opens the options and walks down to language, resolution and fullscreen,
        // changing each with return, so that the reload can prove all three persist.
        World.Run(6f, "0.5 down", "1 return", "1.5 down", "1.8 down", "2.1 down", "2.4 down", "2.7 down", "3 return",
            "3.5 down", "3.8 down", "4.1 return", "4.6 return", "5 down", "5.3 return");
        Assert.Contains("language : Deutsch", World.Texts());
        World.Load("Menu", keepSave: true);
        // The half-second run gives the reloaded menu time to draw its labels before they are
        // read.
        World.Run(0.5f);
        Assert.Contains("language : Deutsch", World.Texts());
        Assert.Contains("resolution : 1280x720", World.Texts());
        Assert.Contains("fullscreen : off", World.Texts());
    }

    [Fact]
    public void TheLanguageButtonCyclesTheLanguages()
    {
        World.Load("Menu");
        // The language is a static setting, so the test sets a known start here and restores
        // English at the end to avoid leaking into later tests.
        Language.SwitchLanguage(LanguageCode.NL);
        World.Run(5f, "0.5 down", "1 return", "2 down", "2.3 down", "2.6 down", "2.9 down", "3.2 down", "3.6 return", "4.2 return");
        // Starting from NL, the two returns on the language entry must leave ES selected.
        Assert.Equal(LanguageCode.ES, Language.CurrentLanguage());
        Language.SwitchLanguage(LanguageCode.EN);
    }

    [Fact]
    public void TheTitleGridFillsEveryCellWithAnIconAfterItsWait()
    {
        World.Load("Menu");
        // The grid is fetched before any time runs, so the later counts are taken on the same
        // object.
        IconGrid grid = Object.FindObjectOfType<IconGrid>();
        World.Run(1f);
        // No cell holds an icon after one second, because each cell waits before filling.
        Assert.Empty(grid.GetComponentsInChildren<FlickeringColor>());
        World.Run(6f);
        // The expected count is every cell of the grid, for example (2·3+1)·2·4 = 56 when the
        // height is 3 and the width is 4.
        Assert.Equal((2 * grid.height + 1) * 2 * grid.width, grid.GetComponentsInChildren<FlickeringColor>().Length);
    }
}
