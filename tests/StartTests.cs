/*
 * Checks that a cold start reaches the main menu, and that each listed scene opens from that menu,
 * by checking the active scene's name and that nothing logged an exception or error.
 */
using UnityEngine.SceneManagement;
using Xunit;

public class StartTests : TestBase
{
    [Fact]
    public void TheGameStartsThroughSplashAndSignInToTheMainMenu()
    {
        StartTo("MainMenu");

        Assert.Contains("Canvas/Menu/Play/Label: \"Play\"", Host.Screen());
        AssertNoErrors();
    }

    [Theory]
    [InlineData("Game")]
    [InlineData("Shop")]
    [InlineData("Character")]
    [InlineData("PriledexAdsTest")]
    [InlineData("PriledexIdentityTest")]
    [InlineData("Benchmark03")]
    public void EverySceneOpensFromTheMenuWithoutAnError(string scene)
    {
        StartTo("MainMenu");

        Host.Execute("scene " + scene);
        Host.Execute("wait 2");

        // The active scene's name must equal the InlineData string exactly.
        Assert.Equal(scene, SceneManager.GetActiveScene().name);
        AssertNoErrors();
    }
}
