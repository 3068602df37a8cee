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
}
