using System.Xml;
using UnityEngine;
using Xunit;

namespace Cafe.Tests
{
    public class SaveLoadTests
    {
        private static XmlDocument document(string xml)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(xml);
            return doc;
        }

        [Fact]
        public void SigningInLoadsRecipesHelpTheCooksAvatarFriendsAndTheBalance()
        {
            using (Play play = new Play())
            {
                LegoAPI.Instance.SaveGame(document("<save><recipe><cakes>1,2,3,4,5</cakes></recipe><helpFacade>MAIN_MENU_PLAY,HINT</helpFacade></save>"), null, null);
                LegoAPI.Instance.SaveAvatarImage(document("<save><avatar name=\"Mia\" skinColor=\"0.5,0.4,0.3\"><part reel=\"0\" mesh=\"H_Hair\" color=\"1,0,0\"/></avatar></save>"), null, null);
                LegoAPI.Instance.DepositCurrency(7, null, null);
                LegoAPI.Instance.friendsList = new string[] { "&lt;friend id=&quot;Zoe&quot;&gt;&lt;save&gt;&lt;avatar skinColor=&quot;0.1,0.2,0.3&quot;/&gt;&lt;/save&gt;&lt;/friend&gt;" };

                play.Click("DUG_btnPlay");
                play.Do("frames 20");
                play.Click("DUG_btnConfirm");
                play.Do("frames 5");

                GameControllerFacade game = play.Facade<GameControllerFacade>();
                Assert.False(game.getCafeOrderType("cakes").getRecipe("recipe5").isLocked);
                Assert.True(game.getCafeOrderType("cakes").getRecipe("recipe6").isLocked);
                Assert.True(game.hasPlayedGame);
                Assert.False(play.Facade<HelpFacade>().needsHelp(HelpFacade.HINT));
                Assert.Equal(7, play.Facade<PlayerDataFacade>().Score);

                GameItem_Avatar cook = play.SceneItem<GameItem_Avatar>("Avatar_Cook");
                Assert.Equal("Mia", cook.avatar.avatarName);
                Assert.Equal(new Color(1, 0, 0), cook.avatar.apparelItems[0].Color);
                Assert.Equal(new Color(0.5f, 0.4f, 0.3f), cook.transform.GetChild(0).GetChild(0).gameObject.renderer.material.GetColor("_SkinColor"));
                Assert.NotEqual("Mia", play.SceneItem<GameItem_Avatar>("Avatar_Waitress").avatar.avatarName);
                Assert.Same(Resources.Load("MenuNumber5"), play.SceneItem<GameItem_General>("numberPlane_cakes").renderer.sharedMaterial);

                AvatarItem friend = play.Facade<AvatarFacade>()["Zoe"];
                Assert.True(friend.isRealFriend);
                Assert.Equal(new Color(0.1f, 0.2f, 0.3f), friend.skinColor);
            }
        }
    }
}
