using Xunit;

namespace Cafe.Tests
{
    public class StartTests
    {
        [Fact]
        public void StartShowsTheSplashThenTheMainMenu()
        {
            using (Play play = new Play(1, 0))
            {
                Assert.True(play.Screen<SplashScreen>().isVisible);
                Assert.NotNull(play.Control("DUG_logo"));
                play.Do("frames 30");
                Assert.Contains("Playtomic: Initialize 1 cafe-guid", play.Output);
                Assert.Contains("LegoAPI: checkLogIn(0) signed in: False", play.Output);
                Assert.True(play.Screen<MainMenu>().isVisible);
                Assert.False(play.Screen<SplashScreen>().isVisible);
                Assert.NotNull(play.Control("DUG_btnPlay"));
                Assert.DoesNotContain("Error", play.Output);
            }
        }
    }
}
