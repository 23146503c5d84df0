/*
 * Connects the game to the web page around it. signIn stores the caller's callbacks and starts a
 * login check with the sign-in API. Both the signed-in and the not-signed-in result call
 * loadingComplete, which invokes the stored success callback, and a signed-in user also triggers
 * the game load. receiveEvent handles "call" events: in the editor it simulates known functions,
 * and in a build it looks up a script string in the configuration and evaluates it in the hosting
 * page.
 */
using UnityEngine;
using DeepThought;

public class FriendsWebServiceFacade : WebServiceFacade
{
	private ReturnFunction onSuccessLoad;
	private ReturnFunction onFailLoad;

	public FriendsWebServiceFacade()
		: base()
	{
		
	}

	public override void signIn(ReturnFunction onSignin, ReturnFunction onSignInFail, bool doFakeSucessInEditor)
	{
		onSuccessLoad = onSignin;
		onFailLoad = onSignInFail;

		Debug.LogWarning(" +++++++ about to checkLogIn");

		LegoAPI.checkLogIn(signedIn, notSignedIn, 0);
	}

	public void signedIn ()
	{
		Debug.LogWarning(" +++++++ +++++++++ ++++++++++++ +++++++++ +++++++++ - signedIn");
		// loadingComplete needs signIn to have stored a callback first, since it invokes
		// onSuccessLoad without a check.
		loadingComplete();

		Facades<FriendsGameSceneFacade>.Instance.loadGame();
	}

	public void notSignedIn ()
	{
		Debug.LogWarning(" +++++++ +++++++++ ++++++++++++ +++++++++ +++++++++ - notSignedIn");
		loadingComplete();
	}

	public void loadingFromLUFComplete()
	{
		parseLoadedState(LegoAPI.xmlStringLoaded, "LUF");
	}

	private void parseLoadedState(string xmlSaveState, string source)
	{
		// A null or empty save string is skipped, but loading still completes so startup continues
		// without saved state.
		if (!string.IsNullOrEmpty(xmlSaveState)) {
			Debug.LogError(xmlSaveState);
			FacadeManager.Instance.XMLData.addXMLFromString(xmlSaveState);
		}

		loadingComplete();
	}

	public void loadingComplete()
	{
		Debug.Log("XML loading complete.");
		onSuccessLoad();
	}

	public override void receiveEvent(TreeItem eventTreeItem)
	{
		string eventType = eventTreeItem.getItem("event").Value.String;

		switch (eventType)
		{
		case "call":
			string externalCallFunction = eventTreeItem.getItem("function").Value.String;
			TreeItem waitForCallBack = eventTreeItem.getItem("waitForCallback");
			// The flag is optional in the event; if it is absent, WaitingForCallback is set to
			// false.
			WaitingForCallback = waitForCallBack != null && waitForCallBack.Value.Bool == true;

			if (Application.isEditor) {
				callDevelopmentFunction(externalCallFunction);
				break;
			}

			// The event names a configuration key, and the script text comes from that item's
			// string value.
			string externalCallString = FacadeManager.Instance.getItem(externalCallFunction).Value.String;
			if (Debug.isDebugBuild) {
				Debug.Log ("QALOG:Calling external code: '" + externalCallString + "'");
			}
			Application.ExternalEval(externalCallString);
			break;
		}
	}

	private void callDevelopmentFunction(string functionName)
	{
		switch (functionName)
		{
		case "config.LEGOFunctions.signin":
			// Stands in for the page's sign-in reply in the editor, where no hosting page exists
			// to call back.
			FriendsKickstart kickstart = (FriendsKickstart)FacadeManager.kickStart;
			kickstart.OnLEGOSignInComplete(1);
			break;
		
		default:
			if (Debug.isDebugBuild) {
				Debug.LogWarning("Unknown function '" + functionName + "', doing nothing");
			}
			break;
		}
	}

	public LegoAPI LegoAPI {
		get
		{
			return global::LegoAPI.Instance;
		}
	}

	public bool WaitingForCallback {
		get
		{
			// Kept in a child tree item rather than a field, so that item must exist under this
			// facade.
			return getItem("waitingForCallback").Value.Bool;
		}
		set
		{
			getItem("waitingForCallback").Value.Bool = value;
		}
	}
}
