/*
 * Drives the cheat view through the Play harness and reads each step back from the scene. The H
 * key opens the view, the move buttons cycle the first body part's apparel, confirm moves on to
 * the next part, and exit returns to the main menu. Each check reads the customer avatar's apparel
 * list and the rendered material colour, so the view changes the scene avatar directly.
 */
using Xunit;

namespace Cafe.Tests
{
    public class CheatTests
    {
        [Fact]
        public void TheCheatViewCyclesTheApparelOfEachBodyPartThenGoesBack()
        {
            using (Play play = new Play())
            {
                play.Do("key H", "frames 20");
                GameItem_Customer customer = play.SceneItem<GameItem_Customer>("Avatar_Customer1");
                ApparelFacade apparel = play.Facade<ApparelFacade>();
                Assert.Equal("hair1", customer.avatar.apparelItems[0].getId());

                play.Click("DUG_btnMoveRight");
                Assert.Equal("hair2", customer.avatar.apparelItems[0].getId());
                Assert.Equal(apparel.apparelItems[0][1].Color, customer.avatar.apparelItems[0].Color);
                Assert.Equal(customer.avatar.apparelItems[0].Color, customer.transform.GetChild(0).GetChild(0).gameObject.renderer.material.GetColor("_ClothingColor"));
                // Two steps left from hair2 go to hair1 and then to hair3, so moving left past the
                // first choice wraps round to the last.
                play.Click("DUG_btnMoveLeft");
                play.Click("DUG_btnMoveLeft");
                Assert.Equal("hair3", customer.avatar.apparelItems[0].getId());

                // Confirm keeps hair3 and moves the cursor to part 1, so the next right step
                // changes the top instead of the hair.
                play.Click("DUG_btnConfirm");
                play.Click("DUG_btnMoveRight");
                Assert.Equal("hair3", customer.avatar.apparelItems[0].getId());
                Assert.Equal("top2", customer.avatar.apparelItems[1].getId());

                play.Click("DUG_btnExit");
                play.Do("frames 20");
                Assert.False(play.Screen<CheatScreen>().isVisible);
                Assert.True(play.Screen<MainMenu>().isVisible);

                // Reopening shows the compare background again, so exit leaves the view ready to
                // be used again.
                play.Do("key H", "frames 20");
                Assert.NotNull(play.Control("DUG_compareBG"));
            }
        }
    }
}
