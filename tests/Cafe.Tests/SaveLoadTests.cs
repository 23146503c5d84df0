/*
 * Runs two game sessions against the same temporary service folder to check what a signed-in
 * player keeps across a restart. Before the first session the folder is seeded with a common.xml
 * save and a friend file. That session serves one order, makes a purchase in the recipe carousel
 * and saves an avatar image. The files are checked between the sessions. The second session signs
 * in again and reads back recipes, help, score, the cook's avatar, the menu number and the friend.
 */
using System.IO;
using UnityEngine;
using Xunit;

namespace Cafe.Tests
{
    public class SaveLoadTests
    {
        [Fact]
        public void ASignedInPlayerGetsRecipesHelpBalanceAndAvatarsBackOnTheNextStart()
        {
            // A random folder name keeps separate runs apart. The finally block deletes the folder
            // and its friends subfolder even when an assertion fails.
            string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(Path.Combine(folder, "friends"));
            File.WriteAllText(Path.Combine(folder, "common.xml"), "<save><avatar name=\"Mia\" skinColor=\"0.5,0.4,0.3\"><part reel=\"0\" mesh=\"H_Hair\" color=\"1,0,0\"/></avatar></save>");
            File.WriteAllText(Path.Combine(folder, "friends", "Zoe.xml"), "<friend id=\"Zoe\"><save><avatar skinColor=\"0.1,0.2,0.3\"/></save></friend>");
            try
            {
                using (Play play = new Play(serviceFolder: folder))
                {
                    CustomerOrder order = play.OpenFirstOrder("DUG_btnConfirm");
                    play.PickOrder(order);
                    play.Stir(6);
                    play.OpenCarouselAfterTheDay();
                    play.Click("DUG_btnMoveLeft");
                    play.Do("frames 20");
                    // This carousel purchase is what leaves cakes recipe5 unlocked in the second
                    // session, while recipe6 stays locked.
                    play.Click("DUG_btnPurchase");
                    play.Do("frames 5");
                    play.Click("DUG_btnConfirm");
                    play.Do("frames 20");
                    play.Facade<PlayerDataFacade>().avatarImage = "picture";
                    play.Facade<FriendsGameSceneFacade>().saveAvatarImage();
                }
                // The files are read only after the first Play has been disposed.
                Assert.Equal("1", File.ReadAllText(Path.Combine(folder, "balance.txt")));
                Assert.Contains("<avatarImage>picture</avatarImage>", File.ReadAllText(Path.Combine(folder, "common.xml")));

                using (Play play = new Play(serviceFolder: folder))
                {
                    // Play and then confirm on the sign-in prompt, as in SignInTests, load the
                    // save before the day starts.
                    play.Click("DUG_btnPlay");
                    play.Do("frames 20");
                    play.Click("DUG_btnConfirm");
                    play.Do("frames 5");

                    GameControllerFacade game = play.Facade<GameControllerFacade>();
                    Assert.False(game.getCafeOrderType("cakes").getRecipe("recipe5").isLocked);
                    Assert.True(game.getCafeOrderType("cakes").getRecipe("recipe6").isLocked);
                    Assert.True(game.hasPlayedGame);
                    Assert.False(play.Facade<HelpFacade>().needsHelp(HelpFacade.MIX_AND_MATCH));
                    Assert.Equal(1, play.Facade<PlayerDataFacade>().Score);

                    GameItem_Avatar cook = play.SceneItem<GameItem_Avatar>("Avatar_Cook");
                    Assert.Equal("Mia", cook.avatar.avatarName);
                    // Part 0 of the cook's avatar takes its colour 1,0,0 from the reel 0 part in
                    // common.xml, and the saved skin colour 0.5,0.4,0.3 reaches the material's
                    // _SkinColor.
                    Assert.Equal(new Color(1, 0, 0), cook.avatar.apparelItems[0].Color);
                    Assert.Equal(new Color(0.5f, 0.4f, 0.3f), cook.transform.GetChild(0).GetChild(0).gameObject.renderer.material.GetColor("_SkinColor"));
                    // Only the cook takes the saved avatar; the waitress shows a different one.
                    Assert.NotEqual("Mia", play.SceneItem<GameItem_Avatar>("Avatar_Waitress").avatar.avatarName);
                    // Assert.Same compares by reference, so the plane must use the very material
                    // that Resources returns for MenuNumber5.
                    Assert.Same(Resources.Load("MenuNumber5"), play.SceneItem<GameItem_General>("numberPlane_cakes").renderer.sharedMaterial);

                    AvatarItem friend = play.Facade<AvatarFacade>()["Zoe"];
                    Assert.True(friend.isRealFriend);
                    Assert.Equal(new Color(0.1f, 0.2f, 0.3f), friend.skinColor);
                }
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }
    }
}
