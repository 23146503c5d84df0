/*
 * Covers the sign-in prompt that the main menu's Play button opens. Declining with exit starts the
 * day unsigned, with the HUD and the start sound. Confirming signs in, logs the login check, loads
 * the cafe save and the friendship list, and starts the day once both replies have been handled.
 */
using Xunit;

namespace Cafe.Tests
{
    public class SignInTests
    {
        [Fact]
        public void PlayAsksToSignInAndNoStartsTheDay()
        {
            using (Play play = new Play())
            {
                play.Click("DUG_btnPlay");
                play.Do("frames 20");
                Assert.True(play.Screen<LoginConfirmScreen>().isVisible);
                Assert.NotNull(play.Control("DUG_popUpText"));
                play.Click("DUG_btnExit");
                play.Do("frames 20");
                Assert.False(play.Screen<LoginConfirmScreen>().isVisible);
                Assert.True(play.Screen<InGameHUD>().isVisible);
                Assert.True(play.Facade<GameControllerFacade>().isGameRunning);
                Assert.False(LegoAPI.Instance.IsSignedIn);
                Assert.Contains("SFX: game_start", play.Output);
            }
        }

        [Fact]
        public void YesSignsInLoadsTheSaveThenStartsTheDay()
        {
            using (Play play = new Play())
            {
                play.Click("DUG_btnPlay");
                play.Do("frames 20");
                play.Click("DUG_btnConfirm");
                play.Do("frames 20");
                Assert.True(LegoAPI.Instance.IsSignedIn);
                Assert.Contains("LegoAPI: checkLogIn(1) signed in: True", play.Output);
                Assert.Contains("LegoAPI: LoadCafeGame", play.Output);
                Assert.Contains("LegoAPI: GetFriendshipList", play.Output);
                // By the time the HUD is visible, no friends callback is pending and loading has
                // finished.
                Assert.False(play.Facade<FriendsWebServiceFacade>().WaitingForCallback);
                Assert.True(play.Facade<FriendsGameSceneFacade>().isLoadFinished);
                Assert.True(play.Screen<InGameHUD>().isVisible);
                Assert.True(play.Facade<GameControllerFacade>().isGameRunning);
            }
        }
    }
}
