/*
 * Shows the cafe recipes as a 3D carousel, filmed by its own camera from a prefab instantiated on
 * every show. On-screen arrows spin it, and HUD buttons buy, select or go back. currentIndex
 * tracks the front slot and currentRecipe maps it onto allDisplayedRecipies; each move refreshes
 * the lock icon, price and unlocked count for that recipe. Submitting on a locked recipe buys it
 * if the score allows, and on an unlocked one saves and leaves. Hiding tweens the foreground and
 * HUD out, and then hideComplete destroys the prefab and sends events based on navigation and on
 * whether anything was bought.
 */
using DeepThought;
using System;
using UnityEngine;
using System.Collections.Generic;

public class RecipeCarousel : FriendsScreen 
{
	static Vector2 carouselButtonSize = new Vector2(140, 140);
	static Vector2 menuButtonSize = new Vector2(143, 119);

	private const string BACKGROUND_STYLE = "DUG_compareBG";
	private const string LEFT_BUTTON_STYLE = "DUG_btnMoveLeft";
	private const string RIGHT_BUTTON_STYLE = "DUG_btnMoveRight";
	private const string BLANK_STYLE_NAME = "DUG_empty";
	private const float BUTTON_GAP = 20;

	/// <summary>
	/// While true and the carousel is still spinning, update keeps the lock hidden; it is cleared
	/// once the first spin ends.
	/// </summary>
	private bool isFirstTimeIn = true;

	private bool doDisplayPurchaseNumber;
	private bool hasUserPurchasedItems;

	private Rect screenSize = new Rect(0, 0, Screen.width, Screen.height);

	private Rect leftButtonRect = new Rect(BUTTON_GAP, Screen.height/2 - carouselButtonSize.y/2, carouselButtonSize.x, carouselButtonSize.y);
	private Rect rightButtonRect = new Rect(Screen.width-(BUTTON_GAP + carouselButtonSize.x), Screen.height/2 - carouselButtonSize.y/2, carouselButtonSize.x, carouselButtonSize.y);
	private Rect lockButtonRect;
	
	private ComponentGroup foreground;
	private ButtonSuperclass btnCollected;
	private ButtonSuperclass btnLock;
	
	private NumberComponent purchaseGrp;
	private XofYComponent progressGrp;

	private GameObject carouselPrefab;
	private GameObject carouselPrefabInstance;

	private GameObject carousel;
	private GameObject carouselCameraObject;
	private Carousel carouselScript;
	private Camera carouselCamera;

	private Texture2D backgroundTexture;
	private RenderTexture carouselRenderTexture;

	/// <summary>
	/// Set by the back and submit buttons and read in hideComplete to pick the exit events.
	/// </summary>
	private string navigation = string.Empty;
	/// <summary>
	/// Number of carousel slots and the wrap-around bound for currentIndex; currentRecipe can index
	/// up to 17, so allDisplayedRecipies needs that many entries.
	/// </summary>
	private int numberOfRecipes = 18;

	private int currentIndex;

	// This containt all the recipes needed.
	private List<Recipe> allDisplayedRecipies;

	/// <summary>
	/// Maps the carousel index to a list index by subtracting 6 and wrapping. Example: currentIndex
	/// 9 gives 3, and currentIndex 0 gives -6 + 18 = 12.
	/// </summary>
	private Recipe currentRecipe
	{
		get {
			int workingIndex = currentIndex - 6;

			// Force zero based situation
			if (workingIndex < 0)
			{
				workingIndex = workingIndex + numberOfRecipes;
			}

			return allDisplayedRecipies[workingIndex];
		}
	}

	public RecipeCarousel()
	{
	}

	public override void init()
	{
		screenName = "RecipeCarousel";

		base.init();

		allDisplayedRecipies = new List<Recipe>();

		lockButtonRect = new Rect(centreX - 32, centerY + 32, 63, 63);


		foreground = createGroup("foregroundGroup", screenSize, BLANK_STYLE_NAME);
		
		foreground.createButton(LEFT_BUTTON_STYLE, leftButtonRect, LEFT_BUTTON_STYLE, string.Empty, onButtonPress);
		foreground.createButton(RIGHT_BUTTON_STYLE, rightButtonRect, RIGHT_BUTTON_STYLE, string.Empty, onButtonPress);
		
		foreground.setVisiblity(true);
		
		// Its skin is swapped per recipe category in setLocksbasedOnRecipe.
		btnCollected = scoreGrp.createButton("btnCollected",new Rect(10, 10, 127, 133),"DUG_itemCount", string.Empty, null);

		// Instantiate these components.
		purchaseGrp = new NumberComponent();
		addComponentGroup(purchaseGrp);
		purchaseGrp.init("purchaseGrp", this, action_ONSCREEN, SKIN_PATH, BLANK_STYLE_NAME);
		// Anchored to the bottom-right corner with the standard button size and offset; update
		// later makes it follow the action group's box.
		purchaseGrp.area = new Rect(Screen.width - btnWidth - btnOffset, Screen.height - btnHeight - btnOffset, btnWidth, btnHeight);
		
		// We shouldn't display this until it is necessary.
		doDisplayPurchaseNumber = false;

		progressGrp = new XofYComponent();
		addComponentGroup(progressGrp);
		progressGrp.init("progressGrp", this, score_ONSCREEN, SKIN_PATH, BLANK_STYLE_NAME);
		progressGrp.area = new Rect(10, 10, 127, 133);

		btnLock = createButton("btnLock", lockButtonRect, "CAF_lock", string.Empty, null);
		// Hidden until showLock fades it in for a locked recipe.
		btnLock.currentAlpha = 0;

		reset();
	}

	public override void onButtonPress(ButtonSuperclass btnPressed)
	{
		switch(btnPressed.name)
		{
			case("btnBack"):
				AnalyticsWrapper.Custom("Cafe Screen", "Cross Button");
				AnalyticsWrapper.ForceSend();

				navigation = "Back";
				hideScreen();
			break;
		case(LEFT_BUTTON_STYLE):
			// The left arrow steps the index up, wrapping 17 to 0.
			currentIndex = (currentIndex == numberOfRecipes - 1 ? 0 : currentIndex + 1);
					updateCarousel();
			playSwooshSound();
		break;
		case(RIGHT_BUTTON_STYLE):
			// The right arrow steps the index down, wrapping 0 to 17.
			currentIndex = (currentIndex == 0 ? numberOfRecipes - 1: currentIndex - 1);
			updateCarousel();
			playSwooshSound();
		break;
		case("btnSubmit"):
			if (currentRecipe.isLocked) 
			{
				if (playerDataFacade.Score < currentRecipe.money) 
				{
					dispatchEvent("cafe.carouselCantPurchase");
				}
				else
				{
					Debug.Log(currentRecipe.getName() + " Purchased");
					AnalyticsWrapper.Custom("Cafe Screen", currentRecipe.getName() + " Purchased");
					hasUserPurchasedItems = true;

					// Each category skin name is added at most once, however many of its recipes
					// are bought.
					if (!Facades<CafeControllerFacade>.Instance.categoriesPurchased.Contains(currentRecipe.parent.skinName))
					{
						Facades<CafeControllerFacade>.Instance.categoriesPurchased.Add(currentRecipe.parent.skinName);
					}
					// Unlocked before the display refresh below, so the lock, price and count
					// reflect the purchase.
					currentRecipe.isLocked = false;

					playerDataFacade.subtractFromScore(currentRecipe.money);
					setLocksbasedOnRecipe(currentRecipe);
					updateNumberOfRecipes(currentRecipe);

					dispatchEvent("cafe.carouselPurchase");
				}
			} 
			else 
			{
				AnalyticsWrapper.Custom("Cafe Screen", "Tick Button");
				AnalyticsWrapper.ForceSend();

				// The game is saved before leaving with an unlocked recipe chosen.
				gameSceneFacade.saveCafeGame();

				navigation = "Select";
				hideScreen();
			}
			break;
		}
	}

	private void updateCarousel() 
	{
		updateCarousel(1);
	}

	private void updateCarousel(float moveTime) 
	{
		// The carousel's slots run the other way from currentIndex. Example: currentIndex 4 moves
		// to slot 14, and 9 moves to slot 9.
		int workingIndex = numberOfRecipes - currentIndex;
		
		carouselScript.moveToIdx(workingIndex, moveTime);
		
		setLocksbasedOnRecipe(currentRecipe);
		updateNumberOfRecipes(currentRecipe);
		
		Debug.Log(currentRecipe.ToString());

		carouselScript.currentIdx = currentIndex;
	}
	
	public override void showScreen() 
	{
		base.showScreen();
		
		// Reset all variables, so all buttons are visible and establish carousel indexes.
		foreground.currentAlpha = 0;
		// Fades the foreground from alpha 0 to 1.
		foreground.move(screenSize, tweenSpeed, 1);

		// The first refresh below uses index 0, which is list entry 12; the real start position is
		// set further down.
		currentIndex = 0;

		allDisplayedRecipies.Clear();

		backgroundTexture = (Texture2D) Resources.Load("gameBgBlue_small");

		carouselPrefab = (GameObject) Resources.Load("CarouselPrefab");
		carouselPrefabInstance = (GameObject) Instantiate(carouselPrefab);

		carouselPrefabInstance.transform.position = new Vector3(0f, 1000f, 0f);
		
		// Only direct children of the prefab are searched, by exact name; carousel must be found
		// or GetComponent below fails.
		for (int i = 0; i < carouselPrefabInstance.transform.childCount; i++) 
		{
			GameObject objectInQuestion = carouselPrefabInstance.transform.GetChild(i).gameObject;
			switch (objectInQuestion.name) 
			{
				case "Carousel":
					carousel = objectInQuestion;
					break;
				case "CarouselCamera":
					carouselCameraObject = objectInQuestion;
					break;
			}
		}
		
		carouselScript = carousel.GetComponent<Carousel>();
		carouselScript.changeNumberOfSlots(numberOfRecipes);
		
		// Get this carouselCamera in control
		Facades<FriendsGameSceneFacade>.Instance.CameraManager.RefreshCameraList();
		Facades<FriendsGameSceneFacade>.Instance.CameraManager.Select("CarouselCamera");

		// Load recipes and order them dependant on their order type.
		for (int orderType = 0; orderType < 3; orderType++) 
		{
			CafeOrderType currentOrderType = Facades<GameControllerFacade>.Instance.getCafeOrderType(orderType);
			List<Recipe> recipesForType = currentOrderType.getRecipies();
			
			for (int i = 0; i < recipesForType.Count; i++)
			{
				allDisplayedRecipies.Add(recipesForType[i]);

				// Load object into carousel
				carouselScript.placeObjectAt(Facades<RecipeModelFacade>.Instance.getCafeItem(orderType, 
				                                                                                recipesForType[i].container, 
				                                                                                recipesForType[i].filling, 
				                                                                                recipesForType[i].topping),
				                                                                                i + (orderType * 6));
			}
		}
		
		setLocksbasedOnRecipe(currentRecipe);
		updateNumberOfRecipes(currentRecipe);
		setBackButon();

		hasUserPurchasedItems = false;
		// Purchased categories are tracked per visit and start empty on every show.
		Facades<CafeControllerFacade>.Instance.categoriesPurchased = new List<string>();

		doDisplayScore = true;
		doDisplayBack = true;
		doDisplaySubmit = true;
		
		showHud();
	    // Index 9 maps to list entry 3, and the carousel spins there over 3 seconds.
	    currentIndex = 9;
        updateCarousel(3f);
		playSwooshSound();

        isFirstTimeIn = true;
	}

	/// <summary>
	/// For a locked recipe it shows the lock, the purchase button and the price, and switches to
	/// the locked purchase state when the score is below the price. Otherwise it hides the lock and
	/// shows the submit button. In both cases the item counter skin becomes CAF_itemCount_ plus the
	/// recipe's category skin name.
	/// </summary>
	private void setLocksbasedOnRecipe(Recipe recipe)
	{
		// Reset
		doDisplayPurchaseNumber = false;
		
		if (recipe.isLocked) 
		{
			showLock();
			setPurchase();
			doDisplayPurchaseNumber = true;
			purchaseGrp.NumberValue = recipe.money;
		
			if (playerDataFacade.Score < recipe.money)
			{
				setPurchaseLocked();
			}
		}
		else
		{
			hideLock();
			setSubmitButon();
		}
		
		purchaseGrp.setVisiblity(doDisplayPurchaseNumber);

		string style = "CAF_itemCount_" + recipe.parent.skinName;

		// Set progress
		btnCollected.setButtonSkin(style);
		
	}

	/// <summary>
	/// Counts unlocked recipes in the recipe's own category. Example: 4 of 6 unlocked sets NumberX
	/// 4 and NumberY 6.
	/// </summary>
	private void updateNumberOfRecipes(Recipe recipe) 
	{
		int totalRecipesforCategory = 0;
		int completedRecipesForCategory = 0;

		foreach (Recipe currentRecipe in recipe.parent.getRecipies())
		{
			totalRecipesforCategory++;

			if (!currentRecipe.isLocked)
			{
				completedRecipesForCategory++;
			}
		}

		progressGrp.NumberX = completedRecipesForCategory;
		progressGrp.NumberY = totalRecipesforCategory;
	}
	
	/// <summary>
	/// base.hideScreen is deferred to hideComplete, which runs once the HUD has finished hiding.
	/// </summary>
	public override void hideScreen() 
	{
		hideLock();

		foreground.move(screenSize, tweenSpeed, 0);

		hideHud(hideComplete);
	}
	
	private void hideComplete() 
	{
		base.hideScreen();


		// The instance from showScreen is destroyed, so every show builds a fresh carousel.
		Destroy(carouselPrefabInstance);

		// Both navigation values switch to MoveCam. If something was bought this visit, they play
		// a success sound and dispatch cafe.afterCarousel; otherwise they return to the main menu.
		// Any other value only destroys the carousel.
		switch (navigation)
		{
			case("Back"):

				Facades<FriendsGameSceneFacade>.Instance.CameraManager.Select("MoveCam");
				
				if (hasUserPurchasedItems) 
				{
					playSuccessSound();
					dispatchEvent ("cafe.afterCarousel");
				} 
				else 
				{
					dispatchEvent ("cafe.showMainMenu");
					dispatchEvent ("cafe.playGameMenuCam");
				}
				break;
			
			case("Select"):
				Facades<FriendsGameSceneFacade>.Instance.CameraManager.Select("MoveCam");

				if (hasUserPurchasedItems) 
				{
					playSuccessSound();
					dispatchEvent ("cafe.afterCarousel");
				} 
				else 
				{
					dispatchEvent ("cafe.showMainMenu");
					dispatchEvent ("cafe.playGameMenuCam");
				}
				break;
		}
	}
	
	public override void update(int elapsedTime) 
	{
	    base.update(elapsedTime);

	    if (isVisible == false)
	    {
	        return;
	    }

	    foreground.update();

		// The counters copy the HUD group boxes every frame so they move with the HUD tweens.
		progressGrp.containingBox = scoreGrp.containingBox;
		purchaseGrp.containingBox = actionGrp.containingBox;

        // During the first spin the lock stays hidden. After it, the lock state is refreshed every
        // frame, so score changes show up at once.
        if (isFirstTimeIn && carouselScript.IsMoving)
		{
            hideLock();
		}
        else
        {
            isFirstTimeIn = false;
            setLocksbasedOnRecipe(currentRecipe);
		}
            
	}
	
	private void showLock() 
	{
		btnLock.move(lockButtonRect, tweenSpeed/2, 1);
	}

	private void hideLock() 
	{
		btnLock.move(lockButtonRect, tweenSpeed/2, 0);
	}

	public override void onGUI()
	{
		if (isVisible == false)
		{
			return;
		}

		base.onGUI();

		foreground.onGUI();
	}
}
