/*
 * Checks that SceneTransition.To swaps the scene only once its fade has run.
 */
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
        // After 0.2 s the fade is still running and Menu is still loaded; within 1.2 s Splash has
        // taken over.
        Assert.Equal("Menu", World.Scene);
        World.Run(1f);
        Assert.Equal("Splash", World.Scene);
    }
}
