/*
 * Runs the main menu. showScreen slides a logo bar in, chooses which shared HUD controls appear
 * and adds two help arrows. A button press records analytics, stores a navigation choice and
 * starts hiding. hideComplete runs only after the HUD has finished hiding, and it then acts on
 * that choice: the recipe carousel, a new game or the sign-in prompt, or the cheat view. While the
 * menu is visible, update keeps the help arrows in step with help state and tells the game
 * controller whether a click would land outside the visible menu buttons.
 */
using UnityEngine;
using DeepThought;

public class MainMenu : FriendsScreen
{
	#region member fields
    ComponentGroup logoGrp;
    ButtonSuperclass btnLogo;
    /// <summary>
    /// Destination chosen by the last button press, read by hideComplete once hiding finishes.
    /// Empty means hide without going anywhere, as on the hideMenu event.
    /// </summary>
    string navigation = string.Empty;

    HelpArrowComponent helpArrowPlay;
    HelpArrowComponent helpArrowCustom;
	#endregion

    #region layout screen positions
    Rect logo_ONSCREEN = new Rect(0, 0, Screen.width, Screen.height);
    /// <summary>
    /// Sits 200 pixels above the screen top; the logo group slides between this rect and
    /// logo_ONSCREEN.
    /// </summary>
    Rect logo_OFFSCREEN = new Rect(0, -200, Screen.width, Screen.height);
    #endregion

    public MainMenu() { }

    #region FriendsScreen Inherited Methods
    public override void init()
    {
        screenName = "MainMenu";
        base.init();

        // Created at the off-screen rect so that showScreen's move slides it down into view.
        logoGrp = createGroup("logoGrp", logo_OFFSCREEN, "DUG_empty");
        btnLogo = logoGrp.createButton("btnLogo", new Rect(5, 5, 176, 62), "DUG_FriendsLogo", "", onButtonPress);
    }

    override public void showScreen()
    {
        base.showScreen();
        reset();
        navigation = string.Empty;
        doDisplayScore = true;
        // The back button, which leads to the recipe carousel, shows only after a game has been
        // played; hudShown uses the same flag to decide on the custom help arrow.
        doDisplayBack = gameControllerFacade.hasPlayedGame;
        doDisplaySubmit = true;
        setPlayButton();
        setCustomiseButton();
        btnLogo.setVisiblity(FriendsGameSceneFacade.IS_STANDALONE);
        logoGrp.move(logo_ONSCREEN, tweenSpeed);

        // Both help arrows are created and added anew on every showScreen.
        helpArrowPlay = HelpArrowComponent.create();
        addComponentGroup(helpArrowPlay);
        helpArrowPlay.init("helpArrowPlay", this, new Rect(595, 340, 52, 46), "", skinPath, "CAF_helpArrow");

        helpArrowCustom = HelpArrowComponent.create();
        addComponentGroup(helpArrowCustom);
        helpArrowCustom.init("helpArrowCustom", this, new Rect(55, 340, 52, 46), "", skinPath, "CAF_helpArrow");

        // hudShown is passed as a callback, so the help arrows appear only after the HUD has been
        // shown.
        showHud(hudShown);
    }

    private void hudShown ()
    {
        if (helpFacade.needsHelp(HelpFacade.MAIN_MENU_PLAY))
            helpArrowPlay.show();
        if (doDisplayBack && helpFacade.needsHelp(HelpFacade.MAIN_MENU_CUSTOM))
            helpArrowCustom.show();
    }

    override public void receiveEvent(TreeItem eventTreeItem)
    {
        base.receiveEvent(eventTreeItem);
        string eventAction = eventTreeItem.getItem("event").Value.String;
        switch (eventAction)
        {
            case "hideMenu":
                navigation = string.Empty;
                hideScreen();
                break;
        }
    }

    #endregion

    #region ButtonSuperclass.ClickReturnFunction

    override public void onButtonPress(ButtonSuperclass btnPressed)
    {
        switch (btnPressed.name)
        {
            case "btnLogo":
                AnalyticsWrapper.Custom("Home Screen", "LEGO Friends Logo link");
                AnalyticsWrapper.ForceSend();
                TreeItem logoItem = FacadeManager.Instance.getItem("config.logoUrl");
                string logoUrl = logoItem.Value.String;
                Debug.Log(logoUrl);
                Application.OpenURL(logoUrl);
                break;
            case "btnSubmit":
                Debug.Log("Analytics - Play");
                AnalyticsWrapper.Play();
                AnalyticsWrapper.Custom("Home Screen", "Play Button");
                AnalyticsWrapper.ForceSend();
                navigation = "game";
                hideScreen();
                helpFacade.usedHelp(HelpFacade.MAIN_MENU_PLAY);
                break;
            case "btnBack":
                Debug.Log("Analytics - Play");
                AnalyticsWrapper.Play();
                AnalyticsWrapper.Custom("Home Screen", "Cafe Button");
                AnalyticsWrapper.ForceSend();
                navigation = "cust";
                hideScreen();
                helpFacade.usedHelp(HelpFacade.MAIN_MENU_CUSTOM);
                break;
            case "btnHint" :
                navigation = "cheat";
                hideScreen();
                break;
        }
    }

    #endregion

    override public void update(int elapsedTime)
    {
        base.update(elapsedTime);

        if (isVisible == false)
            return;

        // Checked on every visible frame, so an arrow goes away as soon as its help entry no
        // longer needs showing.
        if (!helpFacade.needsHelp(HelpFacade.MAIN_MENU_PLAY))
            helpArrowPlay.hide();
        if (!helpFacade.needsHelp(HelpFacade.MAIN_MENU_CUSTOM))
            helpArrowCustom.hide();

        // Input.mousePosition counts y upward from the bottom, while the button boxes use top-down
        // GUI coordinates. For example, on a 600-pixel-high screen, mouse y 100 becomes 500.
        Vector2 checkMouse = new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y);

        // True only when the pointer is over no shown button: outside both boxes when back is
        // shown, or outside the submit box when it is not. It is false whenever submit is hidden.
        gameControllerFacade.isSafeToClick = (doDisplayBack && !btnBack.containingBox.Contains(checkMouse) && doDisplaySubmit && !btnSubmit.containingBox.Contains(checkMouse)) || (!doDisplayBack && doDisplaySubmit && !btnSubmit.containingBox.Contains(checkMouse));
    }

    /// <summary>
    /// Defers base.hideScreen to hideComplete, which runs once the HUD hide animation ends, so
    /// navigation happens after the menu is gone.
    /// </summary>
    public override void hideScreen()
    {
        hideHud(hideComplete);
        logoGrp.move(logo_OFFSCREEN, tweenSpeed);

        helpArrowPlay.hide();
        helpArrowCustom.hide();
    }

    private void hideComplete()
    {
        base.hideScreen();

        switch (navigation)
        {
            case "cust":
                dispatchEvent("cafe.showRecipeCarousel");
                break;
            case "game" :
                // Skips the sign-in prompt in standalone builds, once the player has answered it,
                // or when already signed in.
                if(FriendsGameSceneFacade.IS_STANDALONE || gameSceneFacade.hasAskedToSignIn || LegoAPI.Instance.IsSignedIn)
                {
                    Facades<GameControllerFacade>.Instance.startNewGame();
                }
                else
                {
                    dispatchEvent("cafe.showLoginConfirmScreen");
                }
                break;
            case "cheat":
                dispatchEvent("cafe.cheatView");
                break;
        }
    }
}
