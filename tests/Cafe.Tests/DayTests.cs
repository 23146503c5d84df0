/*
 * Plays whole days through the Play harness with nobody signed in. The first test uses Until to
 * step frames until a condition holds. It follows one customer from seat to departure, then checks
 * the summary screen and its confirm button, and the score that is banked while save and deposit
 * calls log a failure. The second test ends the day early with the back key and waits for every
 * seat to be freed.
 */
using UnityEngine;
using Xunit;

namespace Cafe.Tests
{
    public class DayTests
    {
        [Fact]
        public void CustomersSitOrderAndLeaveThenTheDayEndsOnTheSummaryAndBanksTheCoins()
        {
            using (Play play = new Play())
            {
                play.StartDay();
                GameControllerFacade game = play.Facade<GameControllerFacade>();
                Assert.True(play.Until(() => game.currentOrders.Count > 0));
                GameItem_Customer customer = game.currentOrders[0].relatedCustomer;
                // The seat locator's name is built from the customer's seatID, so a customer at
                // seat 2 is compared with PathLocator_SeatNode2.
                Vector3 seat = play.SceneItem<GameItem_PathLocator>("PathLocator_SeatNode" + customer.seatID).transform.position;
                Assert.Equal(seat, customer.transform.position);
                Assert.Contains(customer.avatar.avatarName, new[] { "Nina", "Stephanie" });
                Assert.Equal("nina@sitting", customer.gameObject.transform.GetChild(0).gameObject.animation.clip);
                Assert.True(play.Until(() => play.Control("CAF_HintBubble") != null));
                Vector2 head = customer.getHeadScreenPosition();
                // The bubble sits 192 pixels above the head's screen y, but no higher than -18.
                // With a head at y 100 the expected value is max(-18, -92) = -18. The third
                // argument compares to three decimal places.
                Assert.Equal(Mathf.Max(-18, head.y - 192), play.Control("CAF_HintBubble").rect.y, 3);

                Assert.True(play.Until(() => !customer.isInUse));
                Assert.DoesNotContain(customer, game.currentOrders.ConvertAll(order => order.relatedCustomer));

                Assert.True(play.Until(() => play.Screen<DaySummaryScreen>().isVisible));
                Assert.False(game.isGameRunning);
                Assert.Contains("LegoAPI: SaveGame failed: not signed in", play.Output);
                play.Do("frames 20");
                Assert.NotNull(play.Control("DUG_text1"));
                Assert.NotNull(play.Control("DUG_btnConfirm"));
                play.Click("DUG_btnConfirm");
                play.Do("frames 20");
                Assert.True(play.Screen<MainMenu>().isVisible);
                // The day still counts as score 1, while the balance stays 0 because the deposit
                // was refused without sign-in.
                Assert.Equal(1, play.Facade<PlayerDataFacade>().Score);
                Assert.Equal(0, LegoAPI.Instance.currentBalance);
                Assert.Contains("LegoAPI: DepositCurrency failed: not signed in", play.Output);
            }
        }

        [Fact]
        public void TheBackKeyEndsTheDayEarlyThroughAFade()
        {
            using (Play play = new Play())
            {
                play.StartDay();
                play.Do("frames 100", "key B", "frames 30");
                Assert.False(play.Facade<GameControllerFacade>().isGameRunning);
                Assert.True(play.Screen<MainMenu>().isVisible);
                Assert.False(play.Screen<DaySummaryScreen>().isVisible);
                Assert.NotNull(play.Control(string.Empty));
                // The second argument raises Until's frame limit to 90. The day has already
                // stopped running here, yet the seats are freed only later.
                Assert.True(play.Until(() => play.Facade<CafeControllerFacade>().SeatNodes.TrueForAll(seat => !seat.isInUse), 90));
                Assert.True(play.Until(() => play.Control(string.Empty) == null, 90));
                Assert.Contains("Game Screen/Cross Button]", play.Output);
            }
        }
    }
}
