/*
 * Covers start-up and the main menu. The first test builds Play with the explicit arguments 1 and
 * 0 and sees the splash before 30 frames pass. Other tests drive Program.Main through the console
 * and check that the customise button appears once a day has been played. The rest cover the H
 * key, the logo shown in standalone mode and the help arrows.
 */
using System;
using System.IO;
using DeepThought;
using UnityEngine;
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

        [Fact]
        public void MainReadsCommandsUntilQuitThenLogsTheSave()
        {
            // Console output and input are replaced with string streams and restored in finally,
            // so a failing Main cannot leave later tests with redirected streams.
            TextWriter console = Console.Out;
            TextReader input = Console.In;
            StringWriter output = new StringWriter();
            Console.SetOut(output);
            // The script includes an unknown command, fly away, which prints the command list. The
            // click at 947,702 falls inside the play button listed at 881,647 with size 133x111,
            // since 881 to 1014 and 647 to 758 contain it.
            Console.SetIn(new StringReader("frames 30\nscreen\nfly away\nclick 947 702\nframes 20\nscreen\nquit\nframes 5\n"));
            try
            {
                Program.Main(new string[0]);
            }
            finally
            {
                Console.SetOut(console);
                Console.SetIn(input);
            }
            string text = output.ToString();
            Assert.Contains("button DUG_btnPlay at 881,647 133x111", text);
            Assert.Contains("commands: frames N | click X Y | mouse X Y | key K | screen | quit", text);
            Assert.Contains("button DUG_btnConfirm at 386,271 143x119", text);
            // Main ends by printing the save: recipes 1 to 4 for each type and MAIN_MENU_PLAY as
            // the only help used.
            Assert.EndsWith("<save><recipe><cakes>1,2,3,4</cakes><iceCream>1,2,3,4</iceCream><smoothies>1,2,3,4</smoothies></recipe><helpFacade>MAIN_MENU_PLAY</helpFacade></save>" + Environment.NewLine, text);
        }

        [Fact]
        public void MainMenuOffersCustomiseOnlyOnceADayWasPlayed()
        {
            using (Play play = new Play())
            {
                Assert.Null(play.Control("CAF_btnCustomise"));
                play.StartDay();
                play.Do("key B", "frames 30");
                Assert.True(play.Screen<MainMenu>().isVisible);
                play.Click("CAF_btnCustomise");
                play.Do("frames 20");
                Assert.True(play.Screen<RecipeCarousel>().isVisible);
            }
        }

        [Fact]
        public void MainMenuHintKeyOpensTheCheatView()
        {
            using (Play play = new Play())
            {
                play.Do("key H", "frames 20");
                Assert.False(play.Screen<MainMenu>().isVisible);
                Assert.True(play.Screen<CheatScreen>().isVisible);
            }
        }

        [Fact]
        public void MainMenuLogoOpensTheLinkWhenStandalone()
        {
            using (Play play = new Play())
            {
                Assert.Null(play.Control("DUG_FriendsLogo"));
                // IS_STANDALONE is static, so finally resets it for the other tests. The menu is
                // shown again through the event so that it redraws with the logo.
                FriendsGameSceneFacade.IS_STANDALONE = true;
                try
                {
                    FacadeManager.Instance.dispatchEvent("cafe.showMainMenu");
                    play.Do("frames 20");
                    play.Click("DUG_FriendsLogo");
                }
                finally
                {
                    FriendsGameSceneFacade.IS_STANDALONE = false;
                }
                Assert.Contains("OpenURL: http://localhost:8080/", play.Output);
                Assert.Contains("Playtomic: send [Home Screen/LEGO Friends Logo link]", play.Output);
            }
        }

        [Fact]
        public void HelpArrowsShowUntilTheirButtonIsUsed()
        {
            using (Play play = new Play())
            {
                Assert.Equal(595, play.Control("CAF_helpArrow").rect.x);
                play.StartDay();
                play.Do("key B", "frames 30");
                // After a day, every arrow drawn is at x 55 instead of 595, and at least one is
                // still drawn.
                Assert.All(GUI.drawn.FindAll(control => control.style == "CAF_helpArrow"), control => Assert.Equal(55, control.rect.x));
                Assert.NotNull(play.Control("CAF_helpArrow"));
            }
        }
    }
}
