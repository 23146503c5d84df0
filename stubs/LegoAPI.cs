// Stand-in for the online sign-in, save and currency service, which is not rebuilt: a plain
// in-memory service for the run. Each call prints one line.
using System.Xml;
using UnityEngine;

/// <summary>
/// Signs in on a non-zero code, keeps the saves it is given and hands them back on load, and
/// keeps the balance.
/// </summary>
public class LegoAPI : MonoBehaviour
{
    public delegate void ReturnFunction();

    public static LegoAPI Instance;

    public bool IsSignedIn;
    public string xmlStringLoaded = string.Empty;
    public string xmlStringGameLoaded = string.Empty;
    public int currentBalance;
    public string[] friendsList = new string[0];
    public string loginURL = string.Empty;

    private string commonSave = string.Empty;
    private string cafeSave = string.Empty;

    private void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// A non-zero code signs in; code 0 only checks. Success when signed in, else fail.
    /// </summary>
    public void checkLogIn(ReturnFunction onSuccess, ReturnFunction onFail, int code)
    {
        if (code != 0)
        {
            IsSignedIn = true;
        }
        Debug.Log("LegoAPI: checkLogIn(" + code + ") signed in: " + IsSignedIn);
        respond(IsSignedIn ? onSuccess : onFail);
    }

    public void SaveGame(XmlDocument doc, ReturnFunction onSuccess, ReturnFunction onFail)
    {
        cafeSave = doc.OuterXml;
        Debug.Log("LegoAPI: SaveGame " + cafeSave);
        respond(onSuccess);
    }

    /// <summary>
    /// Kept as the common save, which LoadCommonGame hands back.
    /// </summary>
    public void SaveAvatarImage(XmlDocument doc, ReturnFunction onSuccess, ReturnFunction onFail)
    {
        commonSave = doc.OuterXml;
        Debug.Log("LegoAPI: SaveAvatarImage (" + commonSave.Length + " characters)");
        respond(onSuccess);
    }

    public void LoadCommonGame(ReturnFunction onSuccess, ReturnFunction onFail)
    {
        xmlStringLoaded = commonSave;
        Debug.Log("LegoAPI: LoadCommonGame (" + xmlStringLoaded.Length + " characters)");
        respond(onSuccess);
    }

    public void LoadCafeGame(ReturnFunction onSuccess, ReturnFunction onFail)
    {
        xmlStringGameLoaded = cafeSave;
        Debug.Log("LegoAPI: LoadCafeGame " + xmlStringGameLoaded);
        respond(onSuccess);
    }

    public void GetBalance(ReturnFunction onSuccess, ReturnFunction onFail)
    {
        Debug.Log("LegoAPI: GetBalance " + currentBalance);
        respond(onSuccess);
    }

    public void DepositCurrency(int amount, ReturnFunction onSuccess, ReturnFunction onFail)
    {
        currentBalance += amount;
        Debug.Log("LegoAPI: DepositCurrency " + amount + ", balance " + currentBalance);
        respond(onSuccess);
    }

    public void WithdrawCurrency(int amount, ReturnFunction onSuccess, ReturnFunction onFail)
    {
        currentBalance -= amount;
        Debug.Log("LegoAPI: WithdrawCurrency " + amount + ", balance " + currentBalance);
        respond(onSuccess);
    }

    public void GetFriendshipList(ReturnFunction onSuccess, ReturnFunction onFail)
    {
        Debug.Log("LegoAPI: GetFriendshipList " + friendsList.Length + " friends");
        respond(onSuccess);
    }

    private void respond(ReturnFunction callback)
    {
        if (callback != null)
        {
            callback();
        }
    }
}
