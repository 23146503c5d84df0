// Stand-in for the online sign-in, save and currency service, which is not rebuilt: a plain
// service that keeps a player's progress in files in a folder the host names (in memory for the
// run when none is named). Each call prints one line.
using System;
using System.Globalization;
using System.IO;
using System.Xml;
using UnityEngine;

/// <summary>
/// Signs in on a non-zero code, keeps the saves it is given and hands them back on load, and
/// keeps the balance. Signing in is not kept; nothing is kept for a player who is not signed in.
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
    private string folder;

    private void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// Reads what this folder holds and writes each change there: cafe.xml, common.xml,
    /// balance.txt and friends/*.xml, one friend entry a file. A missing file means nothing saved.
    /// </summary>
    public void keepIn(string folder)
    {
        this.folder = folder;
        cafeSave = read("cafe.xml");
        commonSave = read("common.xml");
        string balance = read("balance.txt").Trim();
        currentBalance = balance.Length > 0 ? int.Parse(balance, CultureInfo.InvariantCulture) : 0;
        string friends = Path.Combine(folder, "friends");
        if (Directory.Exists(friends))
        {
            string[] files = Directory.GetFiles(friends, "*.xml");
            Array.Sort(files, StringComparer.Ordinal);
            friendsList = Array.ConvertAll(files, File.ReadAllText);
        }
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
        if (refused("SaveGame", onFail))
        {
            return;
        }
        cafeSave = doc.OuterXml;
        write("cafe.xml", cafeSave);
        Debug.Log("LegoAPI: SaveGame " + cafeSave);
        respond(onSuccess);
    }

    /// <summary>
    /// Its avatarImage element replaces the one in the common save, which LoadCommonGame hands
    /// back; the rest of the common save stays.
    /// </summary>
    public void SaveAvatarImage(XmlDocument doc, ReturnFunction onSuccess, ReturnFunction onFail)
    {
        if (refused("SaveAvatarImage", onFail))
        {
            return;
        }
        XmlDocument common = new XmlDocument();
        common.LoadXml(commonSave.Length > 0 ? commonSave : "<save/>");
        XmlElement root = common.DocumentElement;
        if (root["avatarImage"] != null)
        {
            root.RemoveChild(root["avatarImage"]);
        }
        root.AppendChild(common.ImportNode(doc.DocumentElement["avatarImage"], true));
        commonSave = root.OuterXml;
        write("common.xml", commonSave);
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
        if (refused("DepositCurrency", onFail))
        {
            return;
        }
        currentBalance += amount;
        write("balance.txt", currentBalance.ToString(CultureInfo.InvariantCulture));
        Debug.Log("LegoAPI: DepositCurrency " + amount + ", balance " + currentBalance);
        respond(onSuccess);
    }

    public void WithdrawCurrency(int amount, ReturnFunction onSuccess, ReturnFunction onFail)
    {
        if (refused("WithdrawCurrency", onFail))
        {
            return;
        }
        currentBalance -= amount;
        write("balance.txt", currentBalance.ToString(CultureInfo.InvariantCulture));
        Debug.Log("LegoAPI: WithdrawCurrency " + amount + ", balance " + currentBalance);
        respond(onSuccess);
    }

    public void GetFriendshipList(ReturnFunction onSuccess, ReturnFunction onFail)
    {
        Debug.Log("LegoAPI: GetFriendshipList " + friendsList.Length + " friends");
        respond(onSuccess);
    }

    /// <summary>
    /// True, with a line and the fail callback, while nobody is signed in.
    /// </summary>
    private bool refused(string call, ReturnFunction onFail)
    {
        if (IsSignedIn)
        {
            return false;
        }
        Debug.Log("LegoAPI: " + call + " failed: not signed in");
        respond(onFail);
        return true;
    }

    private string read(string fileName)
    {
        string path = Path.Combine(folder, fileName);
        return File.Exists(path) ? File.ReadAllText(path) : string.Empty;
    }

    private void write(string fileName, string text)
    {
        if (folder != null)
        {
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, fileName), text);
        }
    }

    private void respond(ReturnFunction callback)
    {
        if (callback != null)
        {
            callback();
        }
    }
}
