/*
 * Serves orders through the Play harness, starting from OpenFirstOrder. In mix and match, each
 * correct pick shows a tick and moves to the next slot. A wrong pick shows a cross and locks that
 * button. After three correct picks the mini game runs, and stirring fills a progress bar. The
 * final test measures the bar's width while moving the mouse along each axis.
 */
using UnityEngine;
using Xunit;

namespace Cafe.Tests
{
    public class ServingTests
    {
        /// <summary>
        /// Reads the fill level as the width of the CAF_Progress bar. A missing bar counts as 0, so
        /// this can be called before the mini game draws one.
        /// </summary>
        private static float progress(Play play)
        {
            GUI.Control bar = play.Control("CAF_Progress");
            return bar == null ? 0 : bar.rect.width;
        }

        [Fact]
        public void AnOrderIsServedThroughMixAndMatchAndTheMiniGameForCoins()
        {
            using (Play play = new Play())
            {
                CustomerOrder order = play.OpenFirstOrder();
                GameControllerFacade game = play.Facade<GameControllerFacade>();
                Assert.True(play.Screen<MixAndMatchScreen>().isVisible);
                Assert.True(order.relatedCustomer.isBeingServed);

                // Help shows the current slot's correct ingredient as a control named after it.
                play.Click("DUG_btnHelp");
                play.Do("frames 2");
                Assert.NotNull(play.Control(order.slotInfo[0]));

                for (int slot = 0; slot < 3; slot++)
                {
                    play.Pick(order.slotInfo[slot]);
                    Assert.NotNull(play.Control("CAF_tick"));
                    // The 60 frames let the screen move on to the next slot before the next pick.
                    play.Do("frames 60");
                }
                Assert.True(play.Screen<MiniGameScreen>().isVisible);
                play.Do("frames 15");
                play.Stir(6);
                play.Do("frames 15");

                Assert.False(play.Screen<MiniGameScreen>().isVisible);
                Assert.Null(game.customerOrderInProgress);
                Assert.Equal(1, game.numberOfMiniGamesPlayed);
                // One served order with the default unlocked recipes earns 2 coins, the same as
                // the first round of the coin rule test.
                Assert.Equal(2, game.cafeCurrencyEarned);
                Assert.False(order.relatedCustomer.isBeingServed);
                Assert.Contains(order.relatedCustomer, play.Facade<CafeControllerFacade>().ExitCustomers);
            }
        }

        [Fact]
        public void AWrongPickShowsACrossAndLocksThatButtonForTheRound()
        {
            using (Play play = new Play())
            {
                CustomerOrder order = play.OpenFirstOrder();
                string wrong = play.Facade<GameControllerFacade>().getCurrentInvalidGUIStyleNames(0)[0];
                play.Pick(wrong);
                Assert.NotNull(play.Control("CAF_cross"));
                Assert.NotNull(play.Control("DUG_heartPulse"));
                Assert.Contains("Playtomic: send", play.Output);
                // After the wrong pick exactly one ingredient control is drawn without being a
                // button, and it sits at the wrong pick's button rect, so that button is locked.
                Assert.Single(GUI.drawn.FindAll(control => control.style == "CAF_IngredientButton" && !control.isButton));
                Assert.Equal(play.Control(wrong + "_Button").rect, GUI.drawn.Find(control => control.style == "CAF_IngredientButton" && !control.isButton).rect);

                // A second click on the locked button leaves the slot at 0, while the right pick
                // moves on to slot 1 after 60 frames.
                play.Pick(wrong);
                Assert.Equal(0, play.Screen<MixAndMatchScreen>().currentSlot);
                play.Pick(order.slotInfo[0]);
                play.Do("frames 60");
                Assert.Equal(1, play.Screen<MixAndMatchScreen>().currentSlot);
            }
        }

        [Fact]
        public void MiniGameFillsOnlyOnTheOrderTypesAxesAndDrainsWhenIdle()
        {
            using (Play play = new Play())
            {
                CustomerOrder order = play.OpenFirstOrder();
                play.PickOrder(order);
                Assert.Equal(0, progress(play));
                CafeOrderType type = play.Facade<GameControllerFacade>().getCafeOrderType(order.skinIdx);
                play.Mouse(300, 300);
                float start = progress(play);
                // A move along the axis the order type does not use leaves the bar unchanged:
                // horizontal types are moved in y here, and vertical types in x.
                play.Mouse(type.doUseHorizontal ? 300 : 500, type.doUseHorizontal ? 500 : 300);
                Assert.Equal(start, progress(play));
                play.Mouse(type.doUseHorizontal ? 700 : 500, type.doUseHorizontal ? 500 : 700);
                float filled = progress(play);
                // A 400 pixel move along the used axis adds 588 * 400 * 2 / 3000 = 156.8, compared
                // to two decimal places.
                Assert.Equal(start + 588 * 400 * 2 / 3000f, filled, 2);
                play.Do("frames 60");
                Assert.Equal(filled, progress(play), 2);
                play.Do("frames 2");
                // The bar holds through 60 idle frames and then drains within two more.
                Assert.True(progress(play) < filled);
            }
        }
    }
}
