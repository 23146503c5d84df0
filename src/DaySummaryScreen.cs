/*
 * Shows the end-of-day result: a localised header, a star graphic carrying the money earned, and a
 * submit path that closes the screen and reports back to the game controller. showScreen fills in
 * the number, sends analytics, tweens the star group in and saves the cafe game. hideScreen tweens
 * the star out and waits for the HUD to finish hiding before the base hide and
 * summaryScreenFinished run. update keeps the number component aligned with the star group while
 * it moves.
 */
using System;
using DeepThought;
using UnityEngine;

public class DaySummaryScreen : FriendsScreen {
	
	private ButtonSuperclass btnHeader;
	private ButtonSuperclass btnStar;
	private ComponentGroup				starGrp;
	
	private const string SUMMARY_PANEL_STYLE = "DUG_codeResultPanel";
	private const string EQUALS_STYLE = "CAF_equals";
	private const string TEXT_STYLE = "DUG_inputText";
	private const string CURRENCY_ICON_STYLE = "DUG_score";
	private const string CAFE_EARNINGS_ICON_STYLE = "DUG_itemCountTops";
	private const string WAGES_ICON_STYLE = "DUG_itemCountShoes";
	
	private Rect star_ONSCREEN = new Rect(0, 0, Screen.width, Screen.height);
	/// <summary>
	/// The off-screen rect is the full-screen rect shifted 600 pixels down, so the star and money
	/// groups slide up into view from below.
	/// </summary>
	private Rect star_OFFSCREEN = new Rect(0, 600, Screen.width, Screen.height);

	
	protected NumberComponent moneyGrp;
	
	private Rect summary2PanelRect = new Rect(Screen.width/2f - summaryPanelSize.x/2, Screen.height/2f, summaryPanelSize.x, summaryPanelSize.y);
	private static Vector2 summaryPanelSize = new Vector2(372, 155);
	private static Vector2 scoreSize = new Vector2(127, 134);
	private static Vector2 currencyIconSize = scoreSize * 0.75f;
	private static Vector2 equalsSize = new Vector2(41, 37);
	
	private Rect titleTextRect = new Rect(0, 0, summaryPanelSize.x, imageGapY * 2);
	/// <summary>
	/// With currencyIconSize at 95.25 by 100.5, imageGapX is (372 - 190.5) / 3 = 60.5. That puts
	/// the customer icon at x 60.5 and the currency icon at 60.5 * 2 + 95.25 = 216.25 inside the
	/// panel.
	/// </summary>
	private static float imageGapX = (summaryPanelSize.x - (DaySummaryScreen.currencyIconSize.x * 2)) / 3;
	private static float imageGapY = (DaySummaryScreen.summaryPanelSize.y - (DaySummaryScreen.currencyIconSize.y * 2)) / 5;
	
	private Rect equalsRect = new Rect(summaryPanelSize.x/2 - equalsSize.x/2, summaryPanelSize.y/2 - equalsSize.y/2, equalsSize.x, equalsSize.y);
	private Rect currencyIconRect =  new Rect(imageGapX*2 + currencyIconSize.x, summaryPanelSize.y/2 - currencyIconSize.y/2, currencyIconSize.x, currencyIconSize.y);
	private Rect customerIconRect = new Rect(imageGapX, summaryPanelSize.y/2 - currencyIconSize.y/2, currencyIconSize.x, currencyIconSize.y);
	private Rect difficultyIconRect = new Rect(imageGapX, summaryPanelSize.y/2 - currencyIconSize.y/2, currencyIconSize.x, currencyIconSize.y);
	
	private static float BUTTON_PADDING = 5f;
	
	public override void init(){
		
		screenName = "DaySummaryScreen";
		base.init();
		
		skinPath = Facades<ScreenFacade>.Instance.defaultSkinPath;

        //Create the button
	    float btnHeaderWidth = 373f;
		float btnHeaderHeight = 48f;
		float starSize = 141f;
		float starSize2 = 145f;
		TreeItem txt = FacadeManager.Instance.getItem("localisation.dressUp.success");
		// Uses the literal header when the localisation key is not found.
		string headerText = txt == null ? "Well Done!" : txt.Value.String;
		btnHeader = scoreGrp.createButton("btnHeader", new Rect(centreX - btnHeaderWidth / 2, 10, 
			btnHeaderWidth, btnHeaderHeight), "DUG_headerBar", headerText);
		
		starGrp=createGroup("starGrp", star_OFFSCREEN, "DUG_empty");
		btnStar=starGrp.createButton("btnStar", new Rect(centreX - starSize2 / 2, centerY - starSize / 2, starSize2, starSize), "CAF_moneyStar", "");	

		moneyGrp=new NumberComponent();
		addComponentGroup(moneyGrp);
        moneyGrp.init("moneyGrp", this, star_OFFSCREEN, FriendsScreen.SKIN_PATH, "DUG_empty");
        // The area is the star button's rect moved 5 pixels down, so the number is drawn over the
        // star.
        moneyGrp.area = new Rect(centreX - starSize2 / 2, centerY - starSize / 2+5f, starSize2, starSize);
		
	}
	
	public override void update(int elapsedTime)	{
		base.update(elapsedTime);
		
		// Copying the box every frame makes the number follow the star group's tween both in and
		// out. Without it, the number would stay at the off-screen rect it was initialised with.
		moneyGrp.containingBox=starGrp.containingBox;
	}
	
	public override void onButtonPress( ButtonSuperclass btnPressed ) {
		// Only btnSubmit is handled; any other button name does nothing.
		switch(btnPressed.name) {
		case "btnSubmit":
			doShowScoreEffect = false;
			hideScreen();
			break;
		}
	}
	
	public override void showScreen() {
		base.showScreen();
		reset();
		this.moneyGrp.NumberValue = gameControllerFacade.playerCurrencyEarned;

		Debug.LogWarning("Mini Games Completed " + gameControllerFacade.numberOfMiniGamesPlayed);
		AnalyticsWrapper.Custom("Game Screen", "Mini Games Completed " + gameControllerFacade.numberOfMiniGamesPlayed);
		AnalyticsWrapper.Custom("Result Screen", "Money Won " + this.moneyGrp.NumberValue);
		AnalyticsWrapper.ForceSend();
		
		starGrp.move(star_ONSCREEN, tweenSpeed);
		
		doDisplaySubmit=true;
		doDisplayScore=true;
		showHud();
		
		hideAction();
		
		gameSceneFacade.saveCafeGame();
	}

	public override void hideScreen() {
		dispatchEvent("cafe.stopMenuEffects");
		// base.hideScreen is not called here. hideComplete runs it as the HUD-hide callback, so
		// summaryScreenFinished only fires once the HUD has finished hiding.
		hideHud(hideComplete);
		hideTimer();
		starGrp.move(star_OFFSCREEN, tweenSpeed);
	}
	
	private void hideComplete() {
		base.hideScreen();
		Facades<GameControllerFacade>.Instance.summaryScreenFinished();
	}
}
