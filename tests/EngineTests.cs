using UnityEngine;
using Xunit;

/// <summary>The engine stand-in running the game's own classes.</summary>
public class EngineTests
{
    [Fact]
    public void SceneTransitionLoadsTheSceneOnlyAfterItsFade()
    {
        World.Load("Menu");
        World.Run(0.5f);
        SceneTransition.To("Splash");
        World.Run(0.2f);
        Assert.Equal("Menu", World.Scene);
        World.Run(1f);
        Assert.Equal("Splash", World.Scene);
    }

    [Fact]
    public void SavedSettingsComeBackInAFreshLoad()
    {
        World.Load("Menu");
        GameSettings first = GameSettings.SETTINGS;
        first.music = 0.4f;
        first.screenshake = false;
        first.SaveSettings();
        World.Load("Menu", keepSave: true);
        Assert.NotSame(first, GameSettings.SETTINGS);
        Assert.Equal(0.4f, GameSettings.SETTINGS.music);
        Assert.False(GameSettings.SETTINGS.screenshake);
    }

    [Fact]
    public void KillsWithinTheWindowBuildTheComboUntilItRunsOut()
    {
        World.Load("Menu");
        GameControls.god.ResumeGame();
        StateSaver.AddKill(null, 10);
        World.Run(4f);
        StateSaver.AddKill(null, 10);
        Assert.Equal(2, StateSaver.COMBO.CURRENT);
        World.Run(5.5f);
        Assert.Equal(0, StateSaver.COMBO.CURRENT);
    }
}
