/*
 * Checks that starting the game passes through the splash, loading, movie and loading screens, in
 * that order, before the main menu.
 */
using Pongout.Screens;
using Xunit;

namespace Pongout.Tests
{
    public class StartTests
    {
        [Fact]
        public void TheGameStartsThroughSplashIntroAndLoadingToTheMainMenu()
        {
            GameThread.Run(game =>
            {
                Assert.Equal(new[] { typeof(SplashScreen), typeof(LoadingScreen), typeof(MovieScreen), typeof(LoadingScreen), typeof(MainMenuScreen) },
                             GameThread.StartScreens);
            });
        }
    }
}
