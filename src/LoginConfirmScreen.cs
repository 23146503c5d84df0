/*
 * Asks the player whether to sign in before a new game, then starts the game either way. init
 * builds a locked frame, yes/no buttons and a message whose text comes from the localisation tree,
 * with a built-in fallback when that item is missing. It also reads whether sign-in runs inside
 * the game. A Yes press either dispatches an in-game sign-in event or calls out to the hosting web
 * page, and the outcome comes back through receiveEvent: signInSuccess loads saved progress and
 * then starts, while signInFail starts without loading. A No press starts the game directly.
 */
using UnityEngine;
using DeepThought;

public class LoginConfirmScreen : FriendsScreen
{
    #region member fields
    ComponentGroup mainPanel;
    ButtonSuperclass btnFrame;
    ButtonSuperclass btnYes;
    ButtonSuperclass btnNo;
    ButtonSuperclass btnText;

    /// <summary>
    /// Read once in init from config.useEmbeddedLogin; it is false when that config item is absent.
    /// </summary>
    bool useEmbededLogin;
    #endregion

    #region layout screen positions
    Rect backgroundRect = new Rect(0, 0, Screen.width, Screen.height);
    #endregion

    public LoginConfirmScreen() { }

    public override void init()
    {
        SCREEN_NAME = "loginConfirmScreen";
        base.init();

        mainPanel = createGroup("mainPanel", backgroundRect, "DUG_popUpBG");
        btnFrame = mainPanel.createButton("btnFrame", new Rect(98, 71, 496, 341), "DUG_LoginPanel", "", null);
        // Locked, and created with a null callback, so the decorative frame does not respond as a
        // button.
        btnFrame.isLocked = true;

        btnYes = mainPanel.createButton("btnYes", new Rect(386, 271, 143, 119), "DUG_btnConfirm", "", onButtonPress);
        btnNo = mainPanel.createButton("btnNo", new Rect(172, 271, 143, 119), "DUG_btnExit", "", onButtonPress);

        btnText = mainPanel.createButton("btnText", new Rect(132, 125, 430, 130), "DUG_popUpText", "", null);
        TreeItem textItem = FacadeManager.Instance.getItem("localisation.signIn.notSignedIn");
        btnText.labelText = textItem == null ? "Please log in to save\nyour game progress" : textItem.Value.String;

        TreeItem configItem = FacadeManager.Instance.getItem("config.useEmbeddedLogin");
        useEmbededLogin = configItem == null ? false : configItem.Value.Bool;
    }

    public override void receiveEvent(TreeItem eventTreeItem)
    {
        base.receiveEvent(eventTreeItem);

        string eventAction = eventTreeItem.getItem("event").Value.String;
        switch (eventAction)
        {
            case "signInSuccess" :
                LoginSuccess();
                break;
            case "signInFail" :
                ContinueGame();
                break;
        }
    }

    #region ButtonSuperclass.ClickReturnFunction

    override public void onButtonPress(ButtonSuperclass btnPressed)
    {
        // Set before the switch, so a press on either button counts as having asked; MainMenu
        // checks this flag to skip this screen on later plays.
        gameSceneFacade.hasAskedToSignIn = true;

        switch (btnPressed.name)
        {
            case "btnYes":
                Debug.Log("Yes I want to log in");
                Debug.Log("Analytics - LoggedIn/Yes");
                AnalyticsWrapper.Custom("LoggedIn", "Yes");

                // Both buttons are locked before the sign-in outcome arrives, to keep further
                // presses from repeating the request.
                btnYes.isLocked = true;
                btnNo.isLocked = true;
                if(useEmbededLogin)
                {
                    dispatchEvent("LoginConfirmScreen.signIn");   
                }
                else
                {
                    // Application.ExternalCall invokes the named JavaScript function in the page
                    // hosting the player, so the outcome must come back as an event to
                    // receiveEvent.
                    Application.ExternalCall("loginPage");
                }
                break;
            case "btnNo":
                Debug.Log("No I dont want to log in");
                Debug.Log("Analytics - LoggedIn/No");
                AnalyticsWrapper.Custom("LoggedIn", "No");

                btnYes.isLocked = true;
                btnNo.isLocked = true;
                dispatchEvent("LoginConfirmScreen.back");
                ContinueGame();
                break;
        }
    }

    #endregion

    /// <summary>
    /// Loads the saved game first, then takes the same start path used when sign-in fails or is
    /// declined.
    /// </summary>
    void LoginSuccess()
    {
        gameSceneFacade.loadGame();
        ContinueGame();
    }

    void ContinueGame()
    {
        gameControllerFacade.startNewGame();
        playGameStartSound();
    }

    /// <summary>
    /// Opens the login URL when one is set; an empty URL falls back to opening the configured logo
    /// URL.
    /// </summary>
    void onLoginUrlSuccess()
    {
        if (LegoAPI.Instance.loginURL.Length > 0)
        {
            Application.OpenURL(LegoAPI.Instance.loginURL);
        }
        else
        {
            onLoginUrlFail();
        }
    }

    void onLoginUrlFail()
    {
        TreeItem logoItem = FacadeManager.Instance.getItem("config.logoUrl");
        string logoUrl = logoItem.Value.String;
        Debug.Log(logoUrl);
        Application.OpenURL(logoUrl);
    }
}
