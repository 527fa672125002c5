/*
 * Checks that key presses on the splash screen lead to the menu scene with MainMenuStuff present.
 */
using Xunit;

public class StartTests
{
    [Fact]
    public void TheSplashLeadsToTheMenuAfterKeys()
    {
        World.Load("Splash");
        World.Run(15f, "3 space 0.1", "5 space 0.1", "7 space 0.1");
        Assert.Equal("menu", World.Scene);
        Assert.NotNull(UnityEngine.Object.FindObjectOfType<MainMenuStuff>());
    }
}
