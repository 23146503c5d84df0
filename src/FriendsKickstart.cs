/*
 * Boots the application. It picks a skin language suffix, sets up analytics, registers each facade
 * from the facade manager in the typed Facades<T> registry, and keeps the main camera across scene
 * loads. Each frame it advances the game controller and then the café controller after the base
 * update. It also receives the sign-in result, checks it with LegoAPI and routes success or
 * failure to FriendsGameSceneFacade, which starts the load chain on success.
 */
using System;
using DeepThought;
using UnityEngine;

public class FriendsKickstart : KickStart
{

    /// <summary>
    /// Read by the scene facade to gate its debug logging.
    /// </summary>
    public static bool DO_DEBUG = false;

    public LegoAPI legoApi;

    public override void applicationInit()
    {
        // sort out the base lang version of the skin
        string lang = string.Empty;
        // iOS always uses the ios suffix; other platforms use config.lang when that item exists,
        // and no suffix when it is missing.
        if (Application.platform == RuntimePlatform.IPhonePlayer) // ios
        {
            lang = "ios";
        }
        else
        {
            TreeItem langitem = FacadeManager.Instance.getItem("config.lang");
            if (langitem != null)
            {
                lang = FacadeManager.Instance.getItem("config.lang").Value.String;
            }
        }
        // The suffix is lowercased and joined with an underscore, e.g. a lang of EN turns a
        // SKIN_PATH of skin into skin_en.
        if (lang.Length > 0)
        {
            FriendsScreen.SKIN_PATH = FriendsScreen.SKIN_PATH + "_" + lang.ToLower();
        }


        FriendsScreenFacade screenFacade = (FriendsScreenFacade)facadeManager.getItem("facades.screenFacade");
        // A missing screen facade is only logged; startup continues and the null is still passed
        // to SetScreenFacade below.
        if (screenFacade == null)
        {
            Debug.LogError("Could not find screen facade");
        }

        Debug.Log("Analytics - Initialize");
        AnalyticsWrapper.InitializeFlurry(FacadeManager.Instance.getItem("config.mobile_analytics_cafe.flurry").Value.String);
        // iPhone builds read the mobile analytics settings and every other platform reads the
        // desktop ones; both sets need gameid, guid and apikey entries.
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            AnalyticsWrapper.InitializePlaytomic(FacadeManager.Instance.getItem("config.mobile_analytics_cafe.gameid").Value.Int, FacadeManager.Instance.getItem("config.mobile_analytics_cafe.guid").Value.String, FacadeManager.Instance.getItem("config.mobile_analytics_cafe.apikey").Value.String);
        }
        else
        {
            AnalyticsWrapper.InitializePlaytomic(FacadeManager.Instance.getItem("config.analytics_cafe.gameid").Value.Int, FacadeManager.Instance.getItem("config.analytics_cafe.guid").Value.String, FacadeManager.Instance.getItem("config.analytics_cafe.apikey").Value.String);
        }

        Debug.Log("Analytics - View");
        AnalyticsWrapper.View();
        AnalyticsWrapper.ForceSend();

        facadeManager.SetScreenFacade(screenFacade);

        // Registration makes each facade reachable through Facades<T>.Instance. The scene facade's
        // save and load callbacks resolve the game controller, help, avatar, café and player data
        // facades this way, so this must run before any of those callbacks fire.
        Facades<AudioFacade>.Register((AudioFacade)facadeManager.getItem("facades.audioFacade"));
        Facades<FriendsGameSceneFacade>.Register((FriendsGameSceneFacade)facadeManager.getItem("facades.gameSceneFacade"));
        Facades<GameControllerFacade>.Register((GameControllerFacade)facadeManager.getItem("facades.gameControllerFacade"));
        Facades<RecipeModelFacade>.Register((RecipeModelFacade)facadeManager.getItem("facades.recipeModelFacade"));
        Facades<CafeControllerFacade>.Register((CafeControllerFacade)facadeManager.getItem("facades.cafeControllerFacade"));

        //-- game data
        Facades<PlayerDataFacade>.Register((PlayerDataFacade)facadeManager.getItem("facades.gameData.playerDataFacade"));
        Facades<AvatarFacade>.Register((AvatarFacade)facadeManager.getItem("facades.gameData.avatarDataFacade"));
        Facades<ApparelFacade>.Register((ApparelFacade)facadeManager.getItem("facades.gameData.apparelFacade"));

        Facades<CutSceneFacade>.Register((CutSceneFacade)facadeManager.getItem("facades.cutSceneFacade"));

        Facades<HelpFacade>.Register((HelpFacade)facadeManager.getItem("facades.helpFacade"));


        GameObject mainCameraOBJ = GameObject.Find("Main Camera");
        // Keeps the object found under the name Main Camera alive across scene loads.
        UnityEngine.Object.DontDestroyOnLoad(mainCameraOBJ);


        UnityEngine.Debug.Log("Application Initialised");
        
    }

    /// <summary>
    /// Steps the day and the café once a frame, after the screens.
    /// </summary>
    public override void Update()
    {
        base.Update();
        Facades<GameControllerFacade>.Instance.update();
        Facades<CafeControllerFacade>.Instance.update();
    }

    public delegate void XMLReturnFunction(WWW wwwObject);
    private XMLReturnFunction onXMLComplete;
    private Coroutine xmlLoader;
    public WWW xmlwww;


    /// <summary>
    /// A code of 0 means failure and clears the waiting flag at once; any other value is passed to
    /// checkLogIn, and the flag is cleared later by whichever handler it calls back.
    /// </summary>
    public void OnLEGOSignInComplete(int success)
    {
        if (success == 0)
        { // login failure
            if (Debug.isDebugBuild)
                UnityEngine.Debug.Log("QALOG:User Sign-in Failure: code " + success);
            Facades<FriendsWebServiceFacade>.Instance.WaitingForCallback = false;
            onLEGOSignInAttemptFail();
        }
        else
        { // login success
            if (Debug.isDebugBuild)
                UnityEngine.Debug.Log("QALOG:User Sign-in Success: code " + success);
            LegoAPI.Instance.checkLogIn(onLEGOSignInAttemptComplete, onLEGOSignInAttemptFail, success);
        }
    }
    public void onLEGOSignInAttemptFail()
    {
        Facades<FriendsGameSceneFacade>.Instance.signedInFail();
        Facades<FriendsWebServiceFacade>.Instance.WaitingForCallback = false;
    }
    public void onLEGOSignInAttemptComplete()
    {
        // Starts the load chain through signedInSuccess, then clears the wait flag.
        Facades<FriendsGameSceneFacade>.Instance.signedInSuccess();
        Facades<FriendsWebServiceFacade>.Instance.WaitingForCallback = false;
    }


    public void onTest(int value)
    {
        UnityEngine.Debug.Log(" +_+_+_+_+_+_+_+_+_+_+_ " + value);
    }
    public LegoAPI LegoAPI
    {
        // The global:: prefix is needed because inside this class the bare name LegoAPI would
        // resolve to this property, not to the type.
        get { return global::LegoAPI.Instance; }
    }
    public override void OnApplicationQuit()
    {
        base.OnApplicationQuit();

        try
        {
            // Builds the same payload as saveCafeGame but only writes it to the log; any exception
            // from the facades is swallowed so shutdown carries on.
            string xmlStr = "<save>" + Facades<GameControllerFacade>.Instance.saveXmlStringForCafeOrderTypes() + Facades<HelpFacade>.Instance.xmlSaveString() + "</save>";
            UnityEngine.Debug.Log(xmlStr);
        }
        catch{}
        
    }
}
