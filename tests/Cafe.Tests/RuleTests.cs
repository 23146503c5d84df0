/*
 * Checks the game rules on the facades directly, with no clicking. Flagging isGameRunning by hand
 * lets methods such as customerSatDown and miniGameFinished be called outside a day. The tests
 * cover how recipe locks decide the styles offered per slot and the difficulty, the coins paid per
 * served order, which picks count as valid for the order in progress, how a timed-out customer's
 * order is removed, the text form of recipe and help saves, and how friend records with faulty
 * avatars are loaded.
 */
using System.Collections.Generic;
using Xunit;

namespace Cafe.Tests
{
    public class RuleTests
    {
        [Fact]
        public void LockedRecipesHideTheirIngredientsUntilUnlocked()
        {
            using (Play play = new Play())
            {
                CafeOrderType cakes = play.Facade<GameControllerFacade>().getCafeOrderType(0);
                Assert.Equal("cakes", cakes.skinName);
                Assert.Equal(3, cakes.slots);
                Assert.Equal(6, cakes.getRecipies().Count);
                Assert.Equal("Slot2_cakes3", cakes.getRecipe("recipe3").filling);
                // With recipes 5 and 6 locked, slot 0 offers only the four styles of the unlocked
                // recipes.
                Assert.Equal(new List<string> { "Slot1_cakes1", "Slot1_cakes2", "Slot1_cakes3", "Slot1_cakes4" }, cakes.getAvalibleStyleNames(0));
                // slotGUIStyles lists every style of a slot, locked or not, so slot 2 holds six
                // even though only four are offered.
                Assert.Equal(6, cakes.slotGUIStyles[2].Count);
                Assert.Equal(12, cakes.difficulty);

                cakes.getRecipe("recipe6").isLocked = false;
                Assert.Contains("Slot3_cakes6", cakes.getAvalibleStyleNames(2));
                // Slots 0 and 1 are queried again after the unlock, before difficulty is read. The
                // result rises from 12 to 15, which equals five offered styles in each of three
                // slots, where 12 equalled four.
                cakes.getAvalibleStyleNames(0);
                cakes.getAvalibleStyleNames(1);
                Assert.Equal(15, cakes.difficulty);
            }
        }

        [Fact]
        public void CoinsPerServedOrderFollowTheNumberOfIngredientsOnOffer()
        {
            using (Play play = new Play())
            {
                GameControllerFacade game = play.Facade<GameControllerFacade>();
                GameItem_Customer customer = play.SceneItem<GameItem_Customer>("Avatar_Customer1");
                game.isGameRunning = true;
                CafeOrderType cakes = game.getCafeOrderType("cakes");
                int[] coins = new int[3];
                for (int i = 0; i < 3; i++)
                {
                    if (i == 1)
                    {
                        cakes.getRecipe("recipe5").isLocked = false;
                    }
                    if (i == 2)
                    {
                        cakes.getRecipe("recipe1").isLocked = cakes.getRecipe("recipe2").isLocked = cakes.getRecipe("recipe3").isLocked = cakes.getRecipe("recipe4").isLocked = cakes.getRecipe("recipe5").isLocked = true;
                    }
                    // The serving test shows that no order is in progress after a mini game, so
                    // each round sets up a new order that has the customer attached.
                    game.customerOrderInProgress = new CustomerOrder();
                    game.customerOrderInProgress.relatedCustomer = customer;
                    int before = game.cafeCurrencyEarned;
                    game.miniGameFinished();
                    coins[i] = game.cafeCurrencyEarned - before;
                }
                // The default four unlocked recipes pay 2 coins. Unlocking recipe5 pays 3. Locking
                // recipes 1 to 5, while recipe6 stays locked from the start, pays 1.
                Assert.Equal(new int[] { 2, 3, 1 }, coins);
                Assert.Equal(-1, game.currentCustomerId);
            }
        }

        [Fact]
        public void OrdersTakeOneOfferedIngredientPerSlotAndOnlyThoseAreValid()
        {
            using (Play play = new Play())
            {
                GameControllerFacade game = play.Facade<GameControllerFacade>();
                game.isGameRunning = true;
                // While no order is in progress, even an offered style is not valid.
                Assert.False(game.isValidComponent(0, "Slot1_cakes1"));
                for (int i = 1; i <= 4; i++)
                {
                    game.customerSatDown(play.SceneItem<GameItem_Customer>("Avatar_Customer" + i));
                }
                Assert.Equal(4, game.orderIdsToDisplay.Count);
                foreach (CustomerOrder order in game.currentOrders)
                {
                    CafeOrderType type = game.getCafeOrderType(order.skinIdx);
                    for (int slot = 0; slot < 3; slot++)
                    {
                        // Each slot of each order comes from the styles offered for that slot by
                        // the order's own type.
                        Assert.Contains(order.slotInfo[slot], type.getAvalibleStyleNames(slot));
                    }
                }

                CustomerOrder first = game.currentOrders[0];
                game.customerOrderInProgress = first;
                Assert.True(game.isValidComponent(1, first.slotInfo[1]));
                Assert.False(game.isValidComponent(1, first.slotInfo[0]));
                Assert.DoesNotContain(first.slotInfo[2], game.getCurrentInvalidGUIStyleNames(2));
                // Four offered styles minus the order's own pick leave three invalid names for
                // slot 2.
                Assert.Equal(3, game.getCurrentInvalidGUIStyleNames(2).Count);
            }
        }

        [Fact]
        public void ACustomerWhoTimesOutTakesEveryBubbleOfTheirOrderAway()
        {
            using (Play play = new Play())
            {
                GameControllerFacade game = play.Facade<GameControllerFacade>();
                game.isGameRunning = true;
                GameItem_Customer leaving = play.SceneItem<GameItem_Customer>("Avatar_Customer1");
                game.customerSatDown(leaving);
                game.customerSatDown(play.SceneItem<GameItem_Customer>("Avatar_Customer2"));
                int leavingId = game.currentOrders[0].id;
                int stayingId = game.currentOrders[1].id;
                // Adding the leaving order's id twice more means the list holds it three times, so
                // customerTimedOut has to remove every copy and not just the first.
                game.orderIdsToDisplay.Add(leavingId);
                game.orderIdsToDisplay.Add(leavingId);

                game.customerTimedOut(leaving);
                Assert.Equal(new List<int> { stayingId }, game.orderIdsToDisplay);
                Assert.Single(game.currentOrders);
            }
        }

        [Fact]
        public void RecipesAndHelpAreSavedAsTextAndLoadedBack()
        {
            using (Play play = new Play())
            {
                GameControllerFacade game = play.Facade<GameControllerFacade>();
                HelpFacade help = play.Facade<HelpFacade>();
                game.getCafeOrderType("smoothies").getRecipe("recipe6").isLocked = false;
                foreach (Recipe recipe in game.getCafeOrderType("iceCream").getRecipies())
                {
                    recipe.isLocked = true;
                }
                string recipes = game.saveXmlStringForCafeOrderTypes();
                // Each order type is saved as the numbers of its unlocked recipes, separated by
                // commas, under cakes, iceCream and smoothies in that order. A type with every
                // recipe locked is written as an empty element.
                Assert.Equal("<recipe><cakes>1,2,3,4</cakes><iceCream></iceCream><smoothies>1,2,3,4,6</smoothies></recipe>", recipes);
                game.loadXmlStringForCafeOrderTypes(recipes);
                help.usedHelp(HelpFacade.HINT);
                help.usedHelp(HelpFacade.HINT);
                string helpText = help.xmlSaveString();
                // HINT is used twice but written once.
                Assert.Equal("<helpFacade>HINT</helpFacade>", helpText);

                game.getCafeOrderType("smoothies").getRecipe("recipe6").isLocked = true;
                // On load the elements may come in any order, and each listed number unlocks that
                // recipe.
                game.loadXmlStringForCafeOrderTypes("<recipe><smoothies>6</smoothies><cakes>5</cakes></recipe>");
                Assert.False(game.getCafeOrderType("smoothies").getRecipe("recipe6").isLocked);
                Assert.False(game.getCafeOrderType("cakes").getRecipe("recipe5").isLocked);
                // loadString takes a comma-separated list of help names. A listed name no longer
                // needs help, while an unlisted one such as MAIN_MENU_PLAY still does.
                help.loadString("CUSTOMER_CLICK,HINT");
                Assert.False(help.needsHelp(HelpFacade.HINT));
                Assert.True(help.needsHelp(HelpFacade.MAIN_MENU_PLAY));
            }
        }

        [Fact]
        public void AFriendWhoseAvatarFailsToLoadGetsTheTemplateLook()
        {
            using (Play play = new Play())
            {
                // The first record is entity-escaped text, the second has no id, and the third is
                // plain XML with an id.
                LegoAPI.Instance.friendsList = new string[]
                {
                    "&lt;friend id=&quot;Ann&quot;&gt;&lt;save&gt;&lt;avatar skinColor=&quot;0.1,0.2,0.3&quot;&gt;&lt;part reel=&quot;two&quot;/&gt;&lt;/avatar&gt;&lt;/save&gt;&lt;/friend&gt;",
                    "<friend>no id</friend>",
                    "<friend id=\"Bea\"><save><avatar skinColor=\"0.4,0.5,0.6\"/></save></friend>"
                };
                play.Facade<FriendsGameSceneFacade>().loadFriendshipList();
                AvatarFacade avatars = play.Facade<AvatarFacade>();
                // Nina's avatar is the template whose skin colour a friend with a failed avatar
                // receives.
                AvatarItem template = avatars["Nina"];
                Assert.False(avatars["Ann"].isRealFriend);
                Assert.Equal(template.skinColor, avatars["Ann"].skinColor);
                // A record without an id is stored under the key no name.
                Assert.False(avatars["no name"].isRealFriend);
                Assert.True(avatars["Bea"].isRealFriend);
                // The log line ends with False, matching Ann's isRealFriend value.
                Assert.Contains("Friend Avatar added - Ann - False", play.Output);
            }
        }
    }
}
