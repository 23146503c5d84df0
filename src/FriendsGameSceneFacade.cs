/*
 * Runs the café scene's session. At init it decides whether the build is standalone, it passes on
 * a scene-load event, and it drives the sign-in, save and load cycle against the LegoAPI
 * singleton. Loading is a callback chain: loadGame fetches common data (the player's avatar), then
 * café data (recipes and help state), then the coin balance, then the friends list, and each step
 * is started from the previous step's success or failure handler. isLoadFinished is cleared when
 * the chain starts and set again once the balance request returns either way, so other code can
 * poll it. Saves build an XML string from other facades and hand the parsed document to LegoAPI
 * with callbacks that only log when DO_DEBUG is set.
 */
using System;
using DeepThought;
using System.Xml;
using UnityEngine;


public class FriendsGameSceneFacade : GameSceneFacade
{

    /// <summary>
    /// Static and shared by all instances; init overwrites it from the platform and config, so its
    /// initial true only holds until then.
    /// </summary>
    public static bool IS_STANDALONE = true;

    /// <summary>
    /// True while no server load is pending; init, loadGame and the two balance handlers are where
    /// it flips.
    /// </summary>
    public bool isLoadFinished = false;
    public bool hasHintBeenUsed = false;
    public bool isCutSceneMode = false;

    public bool isFirstLoad = true;
    public bool hasAskedToSignIn = false;

    public bool isItemInRay = false;
    public bool isOverAnItem = false;
    public bool isOverHUD = false;
    
    #region CUSTOM INIT
    public override void init()
    {
        base.init();
        
        isFirstLoad = true;
        isLoadFinished = false;
        
        // Standalone means an iPhone or Windows player, or any platform where the
        // internalConfig.isStandAlone config flag is true.
        IS_STANDALONE = (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.WindowsPlayer || FacadeManager.Instance.getItem("internalConfig.isStandAlone").Value.Bool);
        if (IS_STANDALONE || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            // Standalone builds are marked ready at once without waiting for any load; other
            // builds stay not-ready until a load chain reaches the balance step.
            isLoadFinished = true;
        }
    }

    public override void sceneLoaded()
    {
        base.sceneLoaded();
    }

    public override void receiveEvent(TreeItem eventTreeItem)
    {
        string evtName = eventTreeItem.getItem("event").Value.String;
        base.receiveEvent(eventTreeItem);

        // Every event has already gone through the base handler above, and only two get extra
        // handling here: onLevelWasLoaded is re-broadcast as cafe.scene_loaded_pre, and
        // sceneTransitionMidway is only logged when DO_DEBUG is set.
        switch (evtName)
        {
            case "onLevelWasLoaded":
                dispatchEvent("cafe.scene_loaded_pre");
                break;

            case "sceneTransitionMidway":
                if (FriendsKickstart.DO_DEBUG)
                {
                    Debug.Log("### ### ### ## # # - sceneTransitionMidway");
                }
                break;
        }
    }

    #region LOGIN / SAVE / UPDATE
    /// <summary>
    /// Reached from the sign-in flow once a login is confirmed; it notifies the login screen and
    /// then starts the load chain.
    /// </summary>
    public void signedInSuccess()
    {
        dispatchEvent("LoginConfirmScreen.signInSuccess");
        loadGame();
    }

    public void signedInFail()
    {
        dispatchEvent("LoginConfirmScreen.signInFail");
    }


    public void saveCafeGame()
    {
        // The payload is one save root wrapping the recipe fragment and the help fragment, and
        // onLoadGameSuccess reads recipe and helpFacade elements from the first node of the loaded
        // café data. LoadXml throws if the joined fragments are not well-formed, and in that case
        // nothing is sent.
        string xmlStr = "<save>";

        xmlStr += Facades<GameControllerFacade>.Instance.saveXmlStringForCafeOrderTypes();
        xmlStr += Facades<HelpFacade>.Instance.xmlSaveString();
        


        xmlStr += "</save>";

        XmlDocument doc = new XmlDocument();
        doc.LoadXml(xmlStr);

        LegoAPI.Instance.SaveGame(doc, onSuccessfulGameSave, onFailedSave);
    }
    private void onSuccessfulGameSave()
    {
        if (FriendsKickstart.DO_DEBUG) Debug.Log("++  SUCCESS SAVE");
    }
    private void onFailedSave()
    {
        if (FriendsKickstart.DO_DEBUG) Debug.Log("++  FAILED SAVE");
    }

    public void saveAvatarImage()
    {
        if (FriendsKickstart.DO_DEBUG) Debug.Log("++  saveAvatarImage  ++ ");
        string xmlStr = "<save>";
        // The avatar image string goes in as raw element text, so it must not contain anything
        // that stops the LoadXml call below from parsing.
        xmlStr = xmlStr + "<avatarImage>" + Facades<PlayerDataFacade>.Instance.avatarImage + "</avatarImage>";
        xmlStr += "</save>";
        XmlDocument doc = new XmlDocument();
        doc.LoadXml(xmlStr);
        
        LegoAPI.Instance.SaveAvatarImage(doc, onSuccessfulAvatarImageSave, onFailedAvatarImageSave);
    }
    private void onSuccessfulAvatarImageSave()
    {
        if (FriendsKickstart.DO_DEBUG) Debug.Log("++  SUCCESS AVATAR IMAGE SAVE");
    }
    private void onFailedAvatarImageSave()
    {
        if (FriendsKickstart.DO_DEBUG) Debug.Log("++  FAILED AVATAR IMAGE SAVE");
    }

    public void loadGame()
    {
        // Cleared before the first request so pollers wait; within this chain it is set true again
        // only in onBalanceSuccess or onBalanceFail.
        isLoadFinished = false;
        LegoAPI.Instance.LoadCommonGame(onLoadSuccess, onLoadFail);
    }

    private void onLoadSuccess()
    {
        if (FriendsKickstart.DO_DEBUG) Debug.Log("++  SUCCESS LOAD");


        // An empty string means there is no common save, so the avatar step is skipped, but the
        // café load below still runs.
        if (LegoAPI.Instance.xmlStringLoaded.Length > 0)
        {
            XmlDocument xmldoc = new XmlDocument();
            xmldoc.LoadXml(LegoAPI.Instance.xmlStringLoaded);
            XmlNode saveNode = xmldoc.FirstChild;
            // Only an avatar element under the first node is used: it is loaded into a copy of the
            // template avatar, registered, and made the cook by its avatarName.
            if (saveNode != null && saveNode["avatar"] != null)
            {
                string avatarString = saveNode["avatar"].OuterXml;
                AvatarItem avatarItem = Facades<AvatarFacade>.Instance["Nina"].getCopy();
                avatarItem.load(avatarString);
                Facades<AvatarFacade>.Instance.addAvatar(avatarItem);

                Facades<CafeControllerFacade>.Instance.setCookAvatar(avatarItem.avatarName);

            }
        }
        // The failure handler here is onLoadFail, so a failed café load is tried once more through
        // onLoadFail, which passes onLoadGameFail and so moves on to the balance.
        LegoAPI.Instance.LoadCafeGame(onLoadGameSuccess, onLoadFail);
    }
    /// <summary>
    /// Reached when either the common load or the first café load fails; in both cases one café
    /// load is attempted, and if it fails the chain falls through to the balance request.
    /// </summary>
    private void onLoadFail()
    {
        if (FriendsKickstart.DO_DEBUG) Debug.Log("++  FAILED LOAD");

        if (FriendsKickstart.DO_DEBUG) Debug.Log("++++++ Trying to LOAD Game Data...");
        LegoAPI.Instance.LoadCafeGame(onLoadGameSuccess, onLoadGameFail);
    }

    private void onLoadGameSuccess()
    {
        if (FriendsKickstart.DO_DEBUG) Debug.Log("++  SUCCESS GAME LOAD");




        // Either section marks the player as having played. The recipe section is passed with its
        // own element (OuterXml), while the help section passes only its contents (InnerXml). The
        // menu board refreshes whenever any café data came back, and the balance is requested in
        // all cases.
        if (LegoAPI.Instance.xmlStringGameLoaded.Length > 0)
        {
            XmlDocument xmldoc = new XmlDocument();
            xmldoc.LoadXml(LegoAPI.Instance.xmlStringGameLoaded);
            XmlNode saveNode = xmldoc.FirstChild;
            
            if (saveNode["recipe"] != null)
            {
                Facades<GameControllerFacade>.Instance.loadXmlStringForCafeOrderTypes(saveNode["recipe"].OuterXml);
                Facades<GameControllerFacade>.Instance.hasPlayedGame = true;
            }

            if (saveNode["helpFacade"] != null)
            {
                Facades<HelpFacade>.Instance.loadString(saveNode["helpFacade"].InnerXml);
                Facades<GameControllerFacade>.Instance.hasPlayedGame = true;
            }
            Facades<CafeControllerFacade>.Instance.updateMenuBoard();
        }
        getBalance();
    }

    private void onLoadGameFail()
    {
        if (FriendsKickstart.DO_DEBUG) Debug.Log("++  FAILED GAME LOAD");

        if (FriendsKickstart.DO_DEBUG) Debug.Log("++++++ Trying to LOAD Balance...");
        getBalance();
    }
    
    public void getBalance()
    {
        if (FriendsKickstart.DO_DEBUG) Debug.Log("++  getBalance");
        LegoAPI.Instance.GetBalance(onBalanceSuccess, onBalanceFail);
    }



    private void onBalanceSuccess()
    {
        if (FriendsKickstart.DO_DEBUG) Debug.Log("++  getBalance - SUCCESS");
        Facades<PlayerDataFacade>.Instance.Score = LegoAPI.Instance.currentBalance;

        if (FriendsKickstart.DO_DEBUG) Debug.Log("GOT BALANCE!! - " + Facades<PlayerDataFacade>.Instance.Score);
        // The friends list is only fetched on this success path; onBalanceFail ends the load
        // without it.
        isLoadFinished = true;

        loadFriendshipList();
    }

    private void onBalanceFail()
    {
        if (FriendsKickstart.DO_DEBUG) Debug.Log("++  getBalance - FAIL");
        isLoadFinished = true;

    }
    private void onDepositSuccess()
    {
    }
    private void onDepositFail()
    {
    }
    private void onWithdrawSuccess()
    {
    }
    private void onWithdrawFail()
    {
    }

    #endregion


    #region FRIENDS LIST
    public void loadFriendshipList()
    {
        LegoAPI.Instance.GetFriendshipList(onGetFriendshipListSuccess, onGetFriendshipListFail);
    }
    private void onGetFriendshipListSuccess()
    {
        // A null or empty list leaves the avatar set unchanged.
        if (LegoAPI.Instance.friendsList == null || LegoAPI.Instance.friendsList.Length == 0)
        {
            Debug.LogWarning("No Friend Avatar data");
            return;
        }

        AvatarFacade avatarDataFacade = Facades<AvatarFacade>.Instance;

        foreach (string aAvatar in LegoAPI.Instance.friendsList)
        {
            XmlDocument xmldoc = new XmlDocument();
            // Setting XmlResolver to null stops LoadXml from resolving external DTDs or entities
            // named in the friend data.
            xmldoc.XmlResolver = null;
            // Friend data arrives entity-escaped and is unescaped by hand; "&amp;" is replaced
            // first, so "&amp;lt;" becomes "<".
            string xmlString2Load = aAvatar.Replace("&amp;", "&").Replace("&lt;", "<").Replace("&gt;", ">").Replace("&quot;", "\"");

            // Kept if parsing fails before the id is read, so it shows up in the error log and
            // becomes the avatar's name.
            string avatarID = "no name";

            AvatarItem avatarItem = avatarDataFacade["Nina"].getCopy();

            bool isLoadOk = true;

            // Each entry is expected as a root element with an id attribute whose first child, if
            // named save, holds an avatar element. Malformed XML, a missing id or a missing avatar
            // under save throws and lands in the catch; a first child with any other name leaves
            // the template copy as it is.
            try
            {
                xmldoc.LoadXml(xmlString2Load);

                XmlNode saveNode = xmldoc.FirstChild;

                avatarID = saveNode.Attributes["id"].Value;

                string avatarString = string.Empty;
                if (saveNode.HasChildNodes)
                {
                    avatarString = saveNode.FirstChild.OuterXml;
                    if (saveNode.FirstChild.Name == "save")
                    {
                        avatarString = saveNode.FirstChild["avatar"].OuterXml;
                        avatarItem.load(avatarString);
                    }
                }
            }
            catch(Exception ee)
            {
                isLoadOk = false;
                Debug.LogError(ee.Message);
                Debug.LogError("Prob NAME: " + avatarID);
            }
            if (!isLoadOk)
            {
                // A fresh copy replaces one that may have been half loaded before the exception.
                avatarItem = avatarDataFacade["Nina"].getCopy();
            }


            avatarItem.avatarName = avatarID;

            // Every entry adds one avatar, failed or not, named by its id.
            avatarDataFacade.addAvatar(avatarItem);

            Debug.LogWarning("Friend Avatar added - " + avatarID + " - "+isLoadOk);
        }
    }
    private void onGetFriendshipListFail()
    {
        if (FriendsKickstart.DO_DEBUG) Debug.LogError("Friend Avatar data failed");
    }
    #endregion

    #endregion

    private GameItem_CameraManager cameraManager;

    /// <summary>
    /// Looked up from the CameraManager game item on the first get and cached; assigning any value
    /// only clears the cache, so the next get looks it up again.
    /// </summary>
    public GameItem_CameraManager CameraManager
    {
        get
        {
            if (cameraManager == null)
            {
                cameraManager = getGameItemReference("CameraManager").Value.GameItem as GameItem_CameraManager;
            }
            return cameraManager;
        }
        set
        {
            cameraManager = null;
        }
    }
}
