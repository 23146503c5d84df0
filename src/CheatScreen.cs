/*
 * Lets the player step through apparel choices on the customer avatar, one body part at a time.
 * Four reels, one per body part, each keep a selected item index in bodyPartsID. The left and
 * right buttons cycle the index of the current reel, and submit moves on to the next reel. Every
 * change reapplies all four parts to the customer through updateGirl. Back fades the screen out
 * before raising the main-menu event.
 */
using UnityEngine;
using DeepThought;


public class CheatScreen : FriendsScreen
{
	static Vector2 carouselButtonSize = new Vector2(140, 140);
	static Vector2 menuButtonSize = new Vector2(143, 119);
    
    private const string BACKGROUND_STYLE = "DUG_compareBG";
    private const string LEFT_BUTTON_STYLE = "DUG_btnMoveLeft";
    private const string RIGHT_BUTTON_STYLE = "DUG_btnMoveRight";
    private const string BLANK_STYLE_NAME = "DUG_empty";
    private const float BUTTON_GAP = 20;

    private ComponentGroup background;
	
    
    /// <summary>
    /// Built once when the screen object is created, from the screen size at that moment. At
    /// 1024x768 the left button sits at (20, 314) and the right one at x 864, both 140 square.
    /// </summary>
    private Rect leftButtonRect = new Rect(BUTTON_GAP, Screen.height / 2 - carouselButtonSize.y / 2, carouselButtonSize.x, carouselButtonSize.y);
    private Rect rightButtonRect = new Rect(Screen.width - (BUTTON_GAP + carouselButtonSize.x), Screen.height / 2 - carouselButtonSize.y / 2, carouselButtonSize.x, carouselButtonSize.y);
    
    private Rect screenSize = new Rect(0, 0, Screen.width, Screen.height);
    
    private ComponentGroup lockedGroup;
    private ComponentGroup alreadyPurchasedGroup;
    
    private ComponentGroup carouselGroup;

    private string navigation = string.Empty;
    
    private GameItem_Customer customer;
    
    private int reelID;
    
    ApparelFacade apparelFacade;
    
    /// <summary>
    /// Selected item index for each body part. reelID picks which of the four the arrow buttons
    /// change.
    /// </summary>
    int[] bodyPartsID = new int[4];
    
    public override void init() {
        screenName = "CarouselScreen";

        base.init();
        
        apparelFacade = Facades<ApparelFacade>.Instance;
        
        // add background
        background = createGroup("background", screenSize, BACKGROUND_STYLE);
        
        // Upgrade Componnents
        carouselGroup = createGroup("upgradeGroup", screenSize, BLANK_STYLE_NAME);
        // The style constants are also passed as the first argument, and onButtonPress switches on
        // those same strings.
        carouselGroup.createButton(LEFT_BUTTON_STYLE, leftButtonRect, LEFT_BUTTON_STYLE, string.Empty, onButtonPress);
        carouselGroup.createButton(RIGHT_BUTTON_STYLE, rightButtonRect, RIGHT_BUTTON_STYLE, string.Empty, onButtonPress);

    }
    
    public override void onButtonPress(ButtonSuperclass btnPressed) {
        switch(btnPressed.name) {
            case "btnBack":
                hideScreen();
                navigation = "Back";
            break;
            case LEFT_BUTTON_STYLE:
                bodyPartsID[reelID]--;
                // Going below zero wraps to the last item of this reel's apparel list, so the
                // choice loops.
                if( bodyPartsID[reelID] < 0) {
                    bodyPartsID[reelID] = apparelFacade.apparelItems[reelID].Length-1;
                }
                Debug.LogWarning(bodyPartsID[reelID]);
                updateGirl();
            break;
            case RIGHT_BUTTON_STYLE:
                bodyPartsID[reelID]++;
                if( bodyPartsID[reelID] == apparelFacade.apparelItems[reelID].Length) {
                    bodyPartsID[reelID] = 0;
                }
                Debug.LogWarning(bodyPartsID[reelID]);
                updateGirl();
            break;
            case "btnSubmit":
                reelID++;
                // Submit cycles through the four reels, going from 3 back to 0.
                if(reelID == 4) {
                    reelID = 0;
                }
            break;
            
        }
    }
    
    public override void showScreen() {
        base.showScreen();
        
		// Fetched and cast on each show. updateGirl needs it set before it runs.
		customer = (GameItem_Customer)gameSceneFacade.getGameItemReference("Avatar_Customer1").Value.GameItem;
		

		updateGirl();
		
        carouselGroup.currentAlpha = 0;
        carouselGroup.move(screenSize, tweenSpeed, 1f);
        background.move(screenSize, tweenSpeed, 1f);

        doDisplayBack = true;
        doDisplaySubmit = true;
        showHud();
    }
    
    private void updateGirl() {
		
        for (int i =0; i<4; i++) {
            ApparelItem apparelItem = apparelFacade.apparelItems[i][bodyPartsID[i]];
            
            // Only the reel being edited gets a new random colour. The other parts are reapplied
            // unchanged.
            if(i == reelID) {
                apparelItem.Color = DeepThought.Facades<AvatarFacade>.Instance.getRandomColourForBodyPart(i);
                Debug.Log(apparelItem.materialLocation);
                Debug.Log(apparelItem.MeshName);
            }
            customer.updatePart(apparelFacade.apparelItems[i][bodyPartsID[i]], i);
        }
        // Called once after all four parts are set, so the body is rebuilt a single time per
        // change.
        customer.updateBody();
		
    }
    
    public override void hideScreen() {

        carouselGroup.move(screenSize, tweenSpeed, hideComplete, 0f);
        background.move(screenSize, tweenSpeed, 0f);
    }
    
    private void hideComplete() {
        
        base.hideScreen();

        // Only the back path raises an event. Any other navigation value just leaves the screen
        // hidden.
        switch(navigation) {
            case "Back":
                dispatchEvent("cafe.showMainMenu");
            break;
        }
    }

}
