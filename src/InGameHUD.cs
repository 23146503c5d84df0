/*
 * Draws the in-game HUD. On top of the shared HUD it keeps one OrderBubble per customer whose
 * order the game controller lists, fades each thought bubble in and out above the customer's head,
 * and lets the player click it. update keeps orderHints in step with orderIdsToDisplay, adding new
 * ids and dropping a bubble only once it is unlisted and faded to zero. onGUI advances the fades
 * and places and draws the bubbles and the four seat help arrows. Hiding fades all bubbles
 * together and finishes the base hide only when the HUD tween completes.
 */
using UnityEngine;
using System.Collections.Generic;
using DeepThought;
/// <summary>
/// Per-customer bubble state kept between frames; lastPos holds the last known screen position, so
/// a bubble can finish fading where it was after its order is gone.
/// </summary>
public class OrderBubble {
    public int customerId;
    public float currentAlpha;
    public Vector2 lastPos;
    public bool isShowing = true;
    public int skinIdx;
    public int currency;
    public string[] orderInfo;
}

public class InGameHUD : FriendsScreen
{

	private Texture2D[] animationFrames;

	private const string BLANK_STYLE_NAME="DUG_empty";
	private const string CURRENCY_ICON_SMALL_STYLE = "CAF_currencyIconSmall";
	private const string TEXT_STYLE = "DUG_inputText";
	private const string HINT_CLOUD_STYLE = "CAF_HintBubble";

    private static Vector2 hintCloudSize = new Vector2 (179f, 192f);
	private static Vector2 button_Size = new Vector2 (100.0f, 100.0f);
    private static Vector2 currencyIconSize = new Vector2 (64f, 67f);
    private const float ICON_PADDING = 10.0f;

    private DeepThought.ComponentGroup customerIcon;

	private ComponentGroup helpArrowGrp;

	/// <summary>
	/// Global fade factor for every bubble. It drops by Time.deltaTime each frame while hiding, so
	/// bubbles vanish in about one second, and showScreen restores it to 1.
	/// </summary>
	private float thoughtBubbleAlphaMultiplier = 1f;
	
	private TextFieldSuperclass customersServedText;

    private List<OrderBubble> orderHints;

    private List<HelpArrowComponent> helpArrows;

	private bool isHiding;

	public override void init ()
	{
		screenName = "InGameHUD";

		base.init ();

		orderHints = new List<OrderBubble> ();
		helpArrows = new List<HelpArrowComponent> ();

		helpArrowGrp = createGroup ("helpArrowGrp", new Rect (0, 0, Screen.width, Screen.height), BLANK_STYLE_NAME);
		// One arrow per seat at these x positions, all at y 80; onGUI indexes the list by seatID
		// minus one, so seat 1 maps to helpArrows[0].
		float[] xpos = new float[] {100f, 250f, 350f, 520f };
		for (int i = 0; i < 4; i++) {
			HelpArrowComponent helpArrow = createDisplayObject ("helpArrowSeat" + i, new Rect (0, 0, 52f, 46f), "CAF_helpArrow", typeof(HelpArrowComponent).ToString(), string.Empty) as HelpArrowComponent;
			helpArrow.position = new Vector2 (xpos[i], 80f);
			helpArrow.currentAlpha = 0f;
			helpArrowGrp.addDisplayObject (helpArrow);
			helpArrows.Add (helpArrow);
		}

	}


	public override void showScreen ()
	{
        // Old bubbles are dropped before the base show runs, so none carry over from the previous
        // game.
        orderHints.Clear();
		base.showScreen ();
		thoughtBubbleAlphaMultiplier = 1f;

		isHiding = false;
		
		// Only the timer flag is on; back, hint, score and submit stay hidden, although
		// setBackButon reskins the back button.
		doDisplayBack = false;
		doDisplayHint = false;
		doDisplayScore = false;
		doDisplaySubmit = false;			
		doDisplayTimer = true;
		
		setBackButon();
		showTimer();
		showHud ();	
		
	}
	
	public override void hideScreen ()
	{
		if( !isVisible )  {
			return;
		}
		// The base hideScreen runs from hideComplete only after the HUD finishes sliding out, so
		// the bubbles keep fading during the tween.
		isHiding = true;

		foreach (HelpArrowComponent helpArrow in helpArrows) {
			helpArrow.hide();
		}

		hideHud ( hideComplete );

	}

	private void hideComplete()
	{	
		base.hideScreen ();
	}

	
	public void showCore()
	{
		showAction();
	}
	
	public void hideCore()
	{
		hideAction();
	}
	
	/// <summary>
	/// Does not call the base, so the audio toggle there is not handled for this screen. Back ends
	/// the game early, slides the HUD and timer out and dispatches the day-summary event.
	/// </summary>
	public override void onButtonPress (ButtonSuperclass btnPressed)
	{
		switch (btnPressed.name) {
			case "btnBack":
				AnalyticsWrapper.Custom("Game Screen", "Cross Button");
			AnalyticsWrapper.ForceSend();
				isHiding = true;
				gameControllerFacade.endGameEarly ();
				hideHud();
				
				hideTimer();
				dispatchEvent( "cafe.daySummaryFinished" );
				break;
		}
	}

	public override void receiveEvent (TreeItem eventTreeItem)
	{
		string eventName = eventTreeItem.getItem("event").Value.String;
		switch (eventName)
		{
			case "hideCore":
				hideCore ();	
				break;
		case "showCore":
				showCore ();	
				break;
		}
		base.receiveEvent (eventTreeItem );
	}

	public override void update (int elapsedTime)
	{
		base.update (elapsedTime);
		if (!isVisible) {
			return;
		}
		if (isHiding) {
			thoughtBubbleAlphaMultiplier = Mathf.Max(0, thoughtBubbleAlphaMultiplier - Time.deltaTime);
		}

		// This first pass adds a bubble for each listed id that has none yet and skips ids whose
		// order the controller doesn't return; the currency comes from the order type's
		// difficulty.
		List<int> curDisplayingIds = gameControllerFacade.orderIdsToDisplay;
		if (curDisplayingIds.Count != 0) {
			for (int i = 0; i < curDisplayingIds.Count; i++) {
				bool shouldAdd = true;
				for (int j = 0; j < orderHints.Count; j++) {
					if (orderHints[j].customerId == curDisplayingIds[i]) {
						shouldAdd = false;
					}
				}
				if (shouldAdd) {
					CustomerOrder curOrder = gameControllerFacade.getCustomerOrder(curDisplayingIds[i]);
					if (curOrder != null) {
						CafeOrderType curType = gameControllerFacade.getCafeOrderType(curOrder.skinIdx);
						OrderBubble newBubble = new OrderBubble();
						newBubble.customerId = curDisplayingIds[i];
						newBubble.skinIdx = curOrder.skinIdx;
						newBubble.orderInfo = curOrder.slotInfo;
						newBubble.currency = curType.difficulty;
						orderHints.Add(newBubble);
					}
				}
			}
		}
		// This second pass marks a bubble showing only if its id is still listed. An unlisted
		// bubble is removed once onGUI has faded it to 0, and i-- keeps the loop from skipping the
		// next entry after RemoveAt.
		for (int i = 0; i < orderHints.Count; i++) {
			orderHints[i].isShowing = false;
			if (curDisplayingIds.Count != 0) {
				for (int j = 0; j < curDisplayingIds.Count; j++) {
					if (orderHints[i].customerId == curDisplayingIds[j]) {
						orderHints[i].isShowing = true;
					}
				}
			}
			if (!orderHints[i].isShowing && orderHints[i].currentAlpha <= 0f) {
				// Removing any bubble hides all four help arrows, not only the one for that seat.
				foreach (HelpArrowComponent helpArrow in helpArrows) {
					helpArrow.hide();
				}
				orderHints.RemoveAt(i);
				i--;
			} 
		}
	}

	public override void onGUI ()
	{
		base.onGUI ();
		
		if (!isVisible || !gameControllerFacade.isDisplayingGameHUD) {
			return;
		}

		GUISkin oldSkin = GUI.skin;
		// Bubbles fade four times faster than the hide factor: from 0, a bubble reaches full alpha
		// after about a quarter second.
		float fadeSpeed = Time.deltaTime * 4;

		foreach (OrderBubble curOrder in orderHints)
		{
			CustomerOrder curCustOrder = gameControllerFacade.getCustomerOrder(curOrder.customerId);
			curOrder.currentAlpha = curOrder.isShowing ? Mathf.Min(1f, curOrder.currentAlpha + fadeSpeed) : Mathf.Max(0f, curOrder.currentAlpha - fadeSpeed);
			float origAlpha = GUI.color.a;
			Color newColor = GUI.color;
			// The drawn alpha is the bubble's own fade times the hide factor, e.g. 0.5 * 0.8 =
			// 0.4; the earlier GUI alpha is restored after each bubble.
			newColor.a = curOrder.currentAlpha * thoughtBubbleAlphaMultiplier;
			GUI.color = newColor;

			if (curCustOrder != null) {
				curOrder.lastPos = curCustOrder.relatedCustomer.getHeadScreenPosition();
				// Centres the cloud over the head and puts it above, then clamps it so it
				// overhangs the edges by at most 10 px sideways and 18 px vertically. On an
				// 800-wide screen, a head at x 50 gives 50 - 89.5 = -39.5, clamped to -10.
				curOrder.lastPos.x -= hintCloudSize.x / 2;
				curOrder.lastPos.y -= hintCloudSize.y;
				curOrder.lastPos.x = Mathf.Min(Mathf.Max(-10, curOrder.lastPos.x), Screen.width - hintCloudSize.x + 10);
				curOrder.lastPos.y = Mathf.Min(Mathf.Max(-18, curOrder.lastPos.y), Screen.height - hintCloudSize.y + 18);
				if (helpFacade.needsHelp(HelpFacade.CUSTOMER_CLICK)) {
					helpArrows[curCustOrder.relatedCustomer.seatID - 1].show();
				}
				
			}

			Rect cloudRect = new Rect(curOrder.lastPos.x, curOrder.lastPos.y, hintCloudSize.x, hintCloudSize.y);
			// Only a bubble with a live order is clickable; a click notifies the controller, marks
			// the customer-click help as used and hides every arrow.
			if (curCustOrder != null && GUI.Button(cloudRect,  string.Empty, HINT_CLOUD_STYLE)) {
				playClickSound();
				gameControllerFacade.playerClickedHintBubble(curCustOrder);
				helpFacade.usedHelp(HelpFacade.CUSTOMER_CLICK);
				foreach (HelpArrowComponent helpArrow in helpArrows) {
					helpArrow.hide();
				}
			}

			GUI.BeginGroup (cloudRect, string.Empty, BLANK_STYLE_NAME);
			CafeOrderType curType = gameControllerFacade.getCafeOrderType(curOrder.skinIdx);
			// Switches to the order type's skin so the style names in orderInfo resolve there; the
			// old skin is restored before the group ends.
			GUI.skin = curType.mixAndMatchSkin;

			// skinOrders sets the order in which entries are drawn. Every label uses the same
			// rect, so the last one drawn lies on top; for skinIdx 0 the draw order is 1, 2, 0.
			// The array has three entries, so orderInfo is expected to hold no more than three.
			int[] skinOrders = new int[] {0, 1, 2};
			if (curOrder.skinIdx == 0) {
				skinOrders = new int[]{1, 2, 0};
			} else if (curOrder.skinIdx == 1) {
				skinOrders = new int[]{2, 1, 0};
			} else if (curOrder.skinIdx == 2) {
				skinOrders = new int[]{0, 1, 2};
			}
			for (int i = 0; i < curOrder.orderInfo.Length; i++) {
				GUI.Label(new Rect(button_Size.x / 2 - ICON_PADDING, hintCloudSize.y / 2 - button_Size.y / 2 - 15f, button_Size.x, button_Size.y), string.Empty, curOrder.orderInfo[skinOrders[i]]);
			}

			GUI.skin = oldSkin;
			GUI.EndGroup();

			newColor.a = origAlpha;
			GUI.color = newColor;
		}

		
		// The arrows are drawn after the bubbles, so they appear over them.
		helpArrowGrp.onGUI ();
	}

}
