/*
 * Runs one timed cafe day: customers who sit down get random orders, the player picks one from its
 * hint bubble, goes through a mix-and-match screen and then a mini game, and earns currency for
 * each order served until the day timer runs out. Shared state lives in currentOrders,
 * orderIdsToDisplay (orders whose bubbles show), customerOrderInProgress and currentCustomerId,
 * and screen changes are signalled with "cafe." events. update must run every frame to advance the
 * hint and day timers, poll the menu raycast and delay the summary screen. Unlocked recipes per
 * order type are saved to and loaded from a small XML string.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using DeepThought;
using System.Xml;

public class GameControllerFacade : TreeItem {
	
	public const int maxSlotLength = 6;
	public const int maxSlots = 3;
	public float gameTime = 25f;
	/// <summary>
	/// Fraction of the day used, e.g. 12.5 of 25 seconds gives 0.5; it can pass 1 by about a
	/// frame's time before endGame runs.
	/// </summary>
	public float gameTimeProgressAsDecimal {
		get {
			return currentGameTime / gameTime;
		}
	}
	public float selectionTime = 2f;
	public float hintTime = 2f;
	public int currentNumberOfCustomersServed;
	
	public int cafeCurrencyEarned;
	public int playerCurrencyEarned;
	
	public int numberOfMiniGamesPlayed;
	
	public float mouseMovementRequired = 20000;
	
	public float playerEarningsModifier = 0.1f;
	
	/// <summary>
	/// -1 means no order is being served; startMixAndMatch sets it to the served order's id.
	/// </summary>
	public int currentCustomerId = -1;
	
	private float gameTimeMultiplier = 1f;
	
	public CustomerOrder customerOrderInProgress;
	
	public List<CustomerOrder> currentOrders;
	
	public List<int> orderIdsToDisplay;
	
	private CafeOrderType[] cafeOrderType;
	
	/// <summary>
	/// Counter for order ids; startNewGame never resets it, so ids stay unique across days.
	/// </summary>
	private int customerOrderIds = 0;
	
	private float currentGameTime;
	
	private float gameEndWaitTime;
	
	public bool isDisplayingGameHUD = true;
	
	private float currentHintTime;
	
	public bool isGameRunning;
	
	public	bool isGameEnding;
	
	public bool isMenuRunning;
	
	public bool hasPlayedGame;
	
	public bool isSafeToClick;
	
	
	/// <summary>
	/// Reads tuning values from this item's children, then builds one CafeOrderType per child of
	/// prototypes.MixAndMatchItems; an order's skinIdx indexes this array.
	/// </summary>
	public override void init () {
		
		gameTime = getItem("gameTime").Value.Float;
		
		selectionTime = getItem("selectionTime").Value.Float;
		
		mouseMovementRequired = getItem("mouseMovementRequired").Value.Float;
		
		playerEarningsModifier = getItem("playerEarningsModifier").Value.Float;
		
		orderIdsToDisplay = new List<int>();
		
		currentOrders = new List<CustomerOrder>();
		
		List<TreeItem> cafeOrderTypeItems = new List<TreeItem>(FacadeManager.Instance.getItem("prototypes.MixAndMatchItems").items);
		
		cafeOrderType = new CafeOrderType[cafeOrderTypeItems.Count];
		for (int i = 0; i < cafeOrderTypeItems.Count; i++) {
			cafeOrderType[i] = new CafeOrderType();
			cafeOrderType[i].init(cafeOrderTypeItems[i]);
		}
		
	}
	
	public void startNewGame() {
		if(FriendsKickstart.DO_DEBUG) Debug.Log("STARTING NEW GAME!");
		
		isDisplayingGameHUD = true;
	
		currentGameTime = 0;
		
		gameTimeMultiplier = 1f;
		
		currentNumberOfCustomersServed = 0;
		
		numberOfMiniGamesPlayed = 0;
		
		isGameRunning = true;
		isMenuRunning = false;
		hasPlayedGame = true;
		
		dispatchEvent("cafe.gameStart");
		
		Facades<CafeControllerFacade>.Instance.startDay();
		
		currentCustomerId = -1;
		orderIdsToDisplay.Clear();
		currentOrders.Clear();
		
		cafeCurrencyEarned = 0;
		playerCurrencyEarned = 0;
		
	}
	
	/// <summary>
	/// Ignored while a hint is still counting down; otherwise shows the served order's bubble again
	/// and restarts the timer that gameUpdate counts down.
	/// </summary>
	public void showHintClicked() {
		
		if (currentHintTime > 0) {
			return;
		}
		
		orderIdsToDisplay.Add(currentCustomerId);
		
		currentHintTime = hintTime;
	}
	
	public CustomerOrder getCustomerOrder(int customerId) {
		
		for (int i = 0; i < currentOrders.Count; i++) {
			if (currentOrders[i].id == customerId) {
				return currentOrders[i];
			}
		}
		return null;
	}
	
	/// <summary>
	/// A new order's bubble shows at once only when nobody is being served; otherwise
	/// miniGameFinished adds it when serving ends.
	/// </summary>
	public void customerSatDown(GameItem_Customer customer) {
		
		if (!isGameRunning)
			return;
		
		CustomerOrder customerOrder = generateNewCustomerOrder(customer);
		
		currentOrders.Add (customerOrder);
		
		if (currentCustomerId == -1) {
			orderIdsToDisplay.Add(customerOrder.id);
		}
	}
	
	/// <summary>
	/// Removes the first order belonging to this customer and every display entry for its id; j--
	/// keeps the index on the element that slid into the removed slot.
	/// </summary>
	public void customerTimedOut(GameItem_Customer customer) {
		
		for (int i = 0; i < currentOrders.Count; i++) {
			if (currentOrders[i].relatedCustomer == customer) {
				
				if (orderIdsToDisplay.Count > 0) {
					for (int j = 0; j < orderIdsToDisplay.Count; j++) {
						if (orderIdsToDisplay[j] == currentOrders[i].id) {
							orderIdsToDisplay.RemoveAt(j);
							j--;
						}
					}
				}
				
				currentOrders.RemoveAt(i);
				return;
			}
		}
	}
	
	public void playerClickedHintBubble(CustomerOrder customerOrder) {
		
		// Bubble clicks are ignored while another order is being served.
		if (currentCustomerId == -1) {
			startMixAndMatch(customerOrder);
		}
	}
	
	public void startMixAndMatch(CustomerOrder customerOrder) {
		
		if (!isGameRunning)
			return;
		
		// Clearing the display and zeroing the hint timer lets showHintClicked pass its guard;
		// currentCustomerId is set before that call because it is the id that showHintClicked
		// shows.
		orderIdsToDisplay.Clear();
		currentHintTime = 0;
		
		customerOrder.relatedCustomer.startBeingServed();
	
		Facades<CafeControllerFacade>.Instance.waitressToCustomer(customerOrder.relatedCustomer);
		customerOrderInProgress = customerOrder;
		
		currentCustomerId = customerOrder.id;
		showHintClicked();
		
		dispatchEvent("cafe.showMixAndMatchScreen");
	}
	
	public void mixAndMatchFinished() {
		
		if (!isGameRunning)
			return;
		
		dispatchEvent("cafe.showMiniGameScreen");
		
		if (FriendsKickstart.DO_DEBUG) Debug.Log("GAME CONTROLLER: Mix and match complete.");
	}
	
	public void miniGameFinished() {
		
		if (!isGameRunning)
			return;
		
		currentNumberOfCustomersServed++;
		
		// Reward depends on how many styles slot 0 of the order's type offers: 3 or 4 gives 2, 5
		// or 6 gives 3, any other count gives 1; e.g. 5 styles adds 3.
		int numberOfModelOptions 	= cafeOrderType[customerOrderInProgress.skinIdx].getAvalibleStyleNames(0).Count;
		
		int cafeCurrencyEarnedOnEvent 			= 1;
		if (numberOfModelOptions == 3 || numberOfModelOptions == 4) {
			cafeCurrencyEarnedOnEvent = 2;
		}
		else if (numberOfModelOptions == 5 || numberOfModelOptions == 6) {
			cafeCurrencyEarnedOnEvent = 3;
		}
		cafeCurrencyEarned += cafeCurrencyEarnedOnEvent;
		
		
		if(FriendsKickstart.DO_DEBUG) Debug.LogWarning("Player earned: " + cafeCurrencyEarnedOnEvent);
		
		customerOrderInProgress.relatedCustomer.finishedBeingServed();
		currentOrders.Remove(customerOrderInProgress);
		customerOrderInProgress = null;
		
		currentCustomerId = -1;
		currentHintTime = 0;
		
		numberOfMiniGamesPlayed++;
		
		// Each remaining order's bubble is shown again, once only, now that nobody is being
		// served.
		if (currentOrders.Count != 0) {
			foreach (CustomerOrder customerOrder in currentOrders) {
				if (!orderIdsToDisplay.Contains(customerOrder.id)) {
					orderIdsToDisplay.Add (customerOrder.id);
				}
			}
		}
		
		dispatchEvent("cafe.miniGameFinished");
		
		if (FriendsKickstart.DO_DEBUG) Debug.Log("GAME CONTROLLER: Mini game complete.");
	}
	
	public void endGame() {
		
		if (!isGameRunning)
			return;
		
		Facades<ScreenFacade>.Instance.hideAll();
		
		// Seconds that endUpdate counts down before requesting the day summary screen.
		gameEndWaitTime = 2.0f;
		
		if (currentCustomerId != -1) {
			customerOrderInProgress.relatedCustomer.finishedBeingServed();
			currentOrders.Remove(customerOrderInProgress);
		}
		
		customerOrderInProgress = null;
		
		currentCustomerId = -1;
		
		currentHintTime = 0;
		
		// The player's currency for the day is the cafe total with a minimum of 1, so a day that
		// earned 0 still gives 1.
		playerCurrencyEarned = cafeCurrencyEarned;
		if (playerCurrencyEarned == 0)
			playerCurrencyEarned = 1;
		
		isGameRunning = false;
		isGameEnding = true;
		
		dispatchEvent("cafe.dayEnd");
		
	}
	
	/// <summary>
	/// Unlike endGame, this clears all orders, leaves playerCurrencyEarned untouched and does not
	/// set isGameEnding, so endUpdate never requests the summary screen.
	/// </summary>
	public void endGameEarly() {
		
		if (!isGameRunning)
			return;
		
		Facades<ScreenFacade>.Instance.hideAll();
		
		if (currentCustomerId != -1) {
			customerOrderInProgress.relatedCustomer.finishedBeingServed();
		currentOrders.Remove(customerOrderInProgress);
		}
		
		orderIdsToDisplay.Clear();
		currentOrders.Clear();
		
		customerOrderInProgress = null;
		
		currentCustomerId = -1;
		
		currentHintTime = 0;
		
		isGameRunning = false;
		
		dispatchEvent("cafe.dayEnd");
		
	}
	
	public void summaryScreenFinished() {
		
		dispatchEvent("cafe.daySummaryFinished");
		
		if (FriendsKickstart.DO_DEBUG) Debug.Log("GAME CONTROLLER: Summary screen complete.");
	}
	
	/// <summary>
	/// Picks a random order type, then a random style name for each of its slots from that slot's
	/// options; the id comes from the shared counter.
	/// </summary>
	private CustomerOrder generateNewCustomerOrder(GameItem_Customer customer) {

		CustomerOrder newCustomerOrder = new CustomerOrder();
		newCustomerOrder.id = customerOrderIds++;
		
		
		newCustomerOrder.skinIdx = UnityEngine.Random.Range(0, cafeOrderType.Length);
		
		newCustomerOrder.slotInfo = new string[cafeOrderType[newCustomerOrder.skinIdx].slots];
		
		newCustomerOrder.relatedCustomer = customer;
		
		string orderInfo = "Customer order generated. Type [" + cafeOrderType[newCustomerOrder.skinIdx].skinName + "].";
		
		for (int i = 0; i < newCustomerOrder.slotInfo.Length; i++) {
			newCustomerOrder.slotInfo[i] = string.Empty;
			if (i >= cafeOrderType[newCustomerOrder.skinIdx].slots) {
				orderInfo += " Slot " + (i+1) + " []."; 
			}
			else {
				List<string> styleNames 		= cafeOrderType[newCustomerOrder.skinIdx].getAvalibleStyleNames(i);
				newCustomerOrder.slotInfo[i] 	= styleNames[UnityEngine.Random.Range(0, styleNames.Count)];
				orderInfo += " Slot " + (i+1) + " [" + newCustomerOrder.slotInfo[i] + "].";
			}
		}
		
		if (FriendsKickstart.DO_DEBUG) Debug.Log(orderInfo);
		
		return newCustomerOrder;
	}
	
	/// <summary>
	/// False when nothing is being served; otherwise true only if name equals the style the order
	/// needs in that slot.
	/// </summary>
	public bool isValidComponent(int slotIndex, string name) {
		if (customerOrderInProgress == null)
			return false;
		return customerOrderInProgress.slotInfo[slotIndex]==name;
	}
	
	public CafeOrderType[] getCafeOrderTypes() {
		return cafeOrderType;
	}
	
	public CafeOrderType getCafeOrderType(int Idx) {
		return cafeOrderType[Idx];
	}
	
	public CafeOrderType getCafeOrderType(string _name) {
		foreach (CafeOrderType cot in cafeOrderType) {
			if (cot.skinName == _name)
				return cot;
		}
		return null;
	}
	
	public string getCurrentOrderSkinLocation() {
		// Tree path of the served order's type under prototypes.MixAndMatchItems; an order must be
		// in progress.
		return "prototypes.MixAndMatchItems."+cafeOrderType[customerOrderInProgress.skinIdx].skinName;
	}
	
	//return the options that match the avilable GUIstyles minus the style required
	public List<string> getCurrentInvalidGUIStyleNames(int slot) {
		
		List<string> avalibleGUIStyleNames = cafeOrderType[customerOrderInProgress.skinIdx].getAvalibleStyleNames(slot);
		// Remove drops only the first entry equal to the required style.
		avalibleGUIStyleNames.Remove(customerOrderInProgress.slotInfo[slot]);
		
		return avalibleGUIStyleNames;
	}
	
	public override void receiveEvent(TreeItem eventTreeItem) {
			
		base.receiveEvent(eventTreeItem);
		
		string eventString = eventTreeItem.getItem("event").Value.String;
		
		if (eventString == "isMenuRunning") {
			isMenuRunning = eventTreeItem.getItem("isOn").Value.Bool;
		}
		
		
		if (eventString == "hideGameHUD") {
			isDisplayingGameHUD = false;
		}
		
		if (eventString == "showGameHUD") {
			isDisplayingGameHUD = true;
		}
		
		if (eventString == "generalItemClicked") {
			isMenuRunning = false;
			
			// Integer Range excludes 20, so matching 7 is a 1-in-20 chance on each click.
			int rand = UnityEngine.Random.Range (0, 20);
			
			if (rand == 7) {
				AnalyticsWrapper.Custom("Home Screen", "Spot animation bonus brick won");
				AnalyticsWrapper.ForceSend();
				
				dispatchEvent("cafe.secretBonus");
			}
		}
	}
	
	/// <summary>
	/// When gameUpdate calls endGame, that sets isGameEnding, so endUpdate starts counting down the
	/// wait in the same frame.
	/// </summary>
	public void update () {
		
		gameUpdate();
		
		menuUpdate();
		
		endUpdate();
		
		
	}
	
	private void endUpdate() {
		if (!isGameEnding)
			return;
		if (gameEndWaitTime <= 0) {
			
			dispatchEvent("cafe.showDaySummaryScreen");
			
			isGameEnding = false;
		}
		else {
			gameEndWaitTime -= Time.deltaTime;
		}
	}
	
	private void gameUpdate() {
		
		if (!isGameRunning)
			return;
		
		// While a hint counts down, game time advances here as well as below, so the day clock
		// runs at double speed during hints; cafe.hintEnded is dispatched every frame once half a
		// second of the hint has passed.
		if (currentHintTime > 0) {
			currentHintTime -= Time.deltaTime;
			
			currentGameTime += Time.deltaTime;
			
			if (currentHintTime < hintTime - 0.5f) {
				dispatchEvent("cafe.hintEnded");
			}
		}
		
		// The timer passed zero this frame, so it is clamped and the served order's bubble is
		// hidden.
		if (currentHintTime < 0) {
			currentHintTime = 0;
			
			orderIdsToDisplay.Remove(currentCustomerId);
			
			dispatchEvent("cafe.hintEnded");
		}
		
		if (currentGameTime >= gameTime) {
			endGame();
		} else {
			currentGameTime += Time.deltaTime;
		}
		
		
	}
	
	/// <summary>
	/// Name of the Parsable object hovered in the previous frame, used to send a leave event when
	/// the hover changes.
	/// </summary>
	string lastItemName = string.Empty;
	
	private void menuUpdate() {
		
		if (!isMenuRunning)
			return;
		
		if (!isSafeToClick)
			return;
		
			  string itemName = string.Empty;
			  GameObject hitGameObject = null;
			  
			  // Rays go from the selected camera through the mouse, and only hits tagged Parsable
			  // count; highlight fires every frame while hovered, and the click events fire every
			  // frame the left button is held, not only on press.
			  Ray ray = GameItem_CameraManager.GetSelectedCamera ().ScreenPointToRay(Input.mousePosition);
			  RaycastHit hitInfo;
			  
			  if (Physics.Raycast (ray, out hitInfo)) {
				
				  hitGameObject = hitInfo.collider.gameObject;
				  itemName = hitGameObject.name;
				
				if (hitGameObject.tag != "Parsable") {
					hitGameObject = null;
					itemName = string.Empty;
				}
				else {
					dispatchEvent("cafe.highlight_" + itemName);
					if (FriendsKickstart.DO_DEBUG) Debug.Log("cafe.highlight_" + itemName);
					if (Input.GetMouseButton (0)) {
						
						dispatchEvent("cafe.click_general");
						
						dispatchEvent("cafe.click_" + itemName);
						
						if (FriendsKickstart.DO_DEBUG) Debug.Log("cafe.click_" + itemName);
					}
				}
				
				  }
			  
			  // Leave fires when the hovered name changes, including a change to nothing, but not
			  // when nothing was hovered before.
			  if (itemName != lastItemName && lastItemName.Length >0) {
				  dispatchEvent("cafe.leave_" + lastItemName);
				  if (FriendsKickstart.DO_DEBUG) Debug.Log("cafe.leave_" + lastItemName);
			  }

			  lastItemName = itemName;
			  
	}

	/// <summary>
	/// Builds e.g. &lt;recipe&gt;&lt;skin&gt;3,5&lt;/skin&gt;&lt;/recipe&gt; when that type's
	/// unlocked recipes are named recipe3 and recipe5; each id is the name with every "recipe"
	/// removed.
	/// </summary>
	public string saveXmlStringForCafeOrderTypes () {
		
		string newString = "<recipe>";
		
		foreach(CafeOrderType cot in cafeOrderType) {
			
			newString += "<" + cot.skinName + ">";
			
			foreach(Recipe recipe in cot.getRecipies()) {
				
				if (!recipe.isLocked) {
					newString += recipe.name.Replace("recipe", string.Empty) + ",";
				}
			}
			
			// Trims the trailing comma; when no recipes are unlocked the last character is '>', so
			// nothing is trimmed and the element stays empty.
			if (newString.Substring(newString.Length - 1) == ",") {
				newString = newString.Substring(0, newString.Length - 1);
			}
			
			newString += "</" + cot.skinName + ">";
		}
		
		newString += "</recipe>";
		
		return newString;
	}
	
	public void loadXmlStringForCafeOrderTypes (string xmlString) {
		
		XmlDocument xmlDoc 	= new XmlDocument();
		// A null resolver stops the parser from fetching external resources that the string refers
		// to.
		xmlDoc.XmlResolver = null;
		
		xmlDoc.LoadXml(xmlString);
		
		XmlNode xmlNode 	= xmlDoc.FirstChild;
		
		foreach(XmlNode child in xmlNode.ChildNodes) {
			
			// Each child element's name is looked up as a skin name, and each id gets "recipe" put
			// back in front to find the recipe; loading only unlocks, so recipes missing from the
			// string keep their current state.
			CafeOrderType cot = getCafeOrderType(child.Name);
			
			// An order type saved with no unlocked recipes has an empty element, so empty names are
			// skipped.
			string[] ids = child.InnerText.Split(new char[] {','}, StringSplitOptions.RemoveEmptyEntries);
			
			foreach(string value in ids) {
				
				Recipe recipe = cot.getRecipe("recipe" + value);
				recipe.isLocked = false;

			}
			
		}
		
	}
	
}
