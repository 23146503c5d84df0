/*
 * Tests the recipe carousel that is opened after one full day, which leaves a score of one. The
 * tests buy the locked cake recipe one step left, refuse a dearer recipe two steps left, and move
 * the index across order types. Each test builds its own Play with openCarouselAfterADay and
 * disposes of it through using.
 */
using DeepThought;
using UnityEngine;
using Xunit;

namespace Cafe.Tests
{
    public class CarouselTests
    {
        /// <summary>
        /// Signs in, plays a whole day for its coin, then opens the recipe carousel from the main
        /// menu.
        /// </summary>
        private static Play openCarouselAfterADay()
        {
            // This Play is not wrapped in using, because the caller owns it and must dispose of
            // it.
            Play play = new Play();
            play.StartDay("DUG_btnConfirm");
            play.OpenCarouselAfterTheDay();
            return play;
        }

        [Fact]
        public void BuyingALockedRecipeSavesAndShowsTheMenuBoardWithItsNewNumber()
        {
            using (Play play = openCarouselAfterADay())
            {
                Assert.True(play.Screen<RecipeCarousel>().isVisible);
                Assert.Equal("CarouselCamera", GameItem_CameraManager.GetSelectedCamera().name);
                Assert.NotNull(play.Control("DUG_btnConfirm"));
                play.Click("DUG_btnMoveLeft");
                play.Do("frames 20");
                Assert.NotNull(play.Control("DUG_btnPurchase"));
                Assert.NotNull(play.Control("CAF_lock"));

                play.Click("DUG_btnPurchase");
                play.Do("frames 5");
                Recipe bought = play.Facade<GameControllerFacade>().getCafeOrderType("cakes").getRecipe("recipe5");
                Assert.False(bought.isLocked);
                // recipe5 costs the whole score of one. The score goes from 1 to 0, and the output
                // logs a withdrawal of 1 that leaves a balance of 0.
                Assert.Equal(0, play.Facade<PlayerDataFacade>().Score);
                Assert.Contains("LegoAPI: WithdrawCurrency 1, balance 0", play.Output);

                play.Click("DUG_btnConfirm");
                play.Do("frames 20");
                // The save now lists cake recipes 1 to 5. The cakes number plane shows MenuNumber5
                // and plays bounceNumber, while ice cream keeps MenuNumber4.
                Assert.Contains("LegoAPI: SaveGame <save><recipe><cakes>1,2,3,4,5</cakes>", play.Output);
                Assert.True(play.Screen<CafeMenuUpgradeScreen>().isVisible);
                Assert.Equal("MoveCam", GameItem_CameraManager.GetSelectedCamera().name);
                GameItem plane = play.SceneItem<GameItem>("numberPlane_cakes");
                Assert.Same(Resources.Load("MenuNumber5"), plane.renderer.sharedMaterial);
                Assert.Same(Resources.Load("MenuNumber4"), play.SceneItem<GameItem>("numberPlane_iceCream").renderer.sharedMaterial);
                Assert.Equal("bounceNumber", plane.animation.clip);

                play.Click("DUG_btnConfirm");
                play.Do("frames 20");
                Assert.True(play.Screen<MainMenu>().isVisible);
            }
        }

        [Fact]
        public void ARecipeThatCostsMoreThanTheScoreStaysLocked()
        {
            using (Play play = openCarouselAfterADay())
            {
                // Two steps left reach recipe6. Only the locked purchase button shows, and
                // pressing it leaves the recipe locked and the score at 1.
                play.Click("DUG_btnMoveLeft");
                play.Do("frames 20");
                play.Click("DUG_btnMoveLeft");
                play.Do("frames 20");
                Assert.NotNull(play.Control("DUG_btnPurchaseLocked"));
                play.Click("DUG_btnPurchaseLocked");
                play.Do("frames 5");
                Assert.True(play.Facade<GameControllerFacade>().getCafeOrderType("cakes").getRecipe("recipe6").isLocked);
                Assert.Equal(1, play.Facade<PlayerDataFacade>().Score);

                // Back goes straight to the main menu after no purchase, and the menu-board
                // upgrade screen stays hidden.
                play.Click("DUG_btnBack");
                play.Do("frames 20");
                Assert.True(play.Screen<MainMenu>().isVisible);
                Assert.False(play.Screen<CafeMenuUpgradeScreen>().isVisible);
            }
        }

        [Fact]
        public void TheCarouselIndexMapsOntoTheRecipesAndWrapsBothWays()
        {
            using (Play play = openCarouselAfterADay())
            {
                Assert.NotNull(play.Control("CAF_itemCount_cakes"));
                // Starting from cakes, nine presses left reach a smoothies entry. One press right
                // then reaches a locked ice cream entry, so the index crosses order types in both
                // directions.
                for (int i = 0; i < 9; i++)
                {
                    play.Click("DUG_btnMoveLeft");
                }
                play.Do("frames 20");
                Assert.NotNull(play.Control("CAF_itemCount_smoothies"));
                Assert.NotNull(play.Control("DUG_btnConfirm"));
                play.Click("DUG_btnMoveRight");
                play.Do("frames 20");
                Assert.NotNull(play.Control("CAF_itemCount_iceCream"));
                Assert.NotNull(play.Control("DUG_btnPurchaseLocked"));
                Assert.NotNull(play.Control("DUG_text3"));
            }
        }
    }
}
