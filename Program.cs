// Host example: does the engine's part for the café game, headless. It builds the placeholder
// scene the scripts look up by name, registers the blank art the data names, puts the kick-start
// object in the scene, runs frames and feeds input from commands typed on standard input.
using System;
using System.Globalization;
using System.IO;
using DeepThought;
using UnityEngine;

public static class Program
{
    private const string USAGE = "commands: frames N | click X Y | mouse X Y | key K | screen | quit";
    private const string BLANK_STYLE = "DUG_empty";

    private static readonly string[] orderTypes = { "cakes", "iceCream", "smoothies" };
    private static readonly string[] apparelReels = { "Hair", "Top", "Bottom", "Shoes" };

    /// <summary>
    /// Starts the game, then runs one command a line until quit or the end of input. The first
    /// argument, if any, seeds Random. The service keeps the player's progress in service/ under
    /// the working directory.
    /// </summary>
    public static void Main(string[] args)
    {
        Start(args.Length > 0 ? int.Parse(args[0], CultureInfo.InvariantCulture) : 1, Path.GetFullPath("service"));
        string line;
        while ((line = Console.ReadLine()) != null && Run(line))
        {
        }
        Host.Quit();
    }

    /// <summary>
    /// Builds the scene and runs the first frame; the service keeps its data in the folder, if
    /// one is named, else in memory.
    /// </summary>
    public static void Start(int seed, string serviceFolder = null)
    {
        Host.Reset(seed);
        BuildScene(serviceFolder);
        Host.Frame();
    }

    /// <summary>
    /// Runs one command; false once the command is quit.
    /// </summary>
    public static bool Run(string line)
    {
        string[] words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        int frames;
        float x, y;
        KeyCode key;
        if (words.Length == 1 && words[0] == "quit")
        {
            return false;
        }
        if (words.Length == 2 && words[0] == "frames" && int.TryParse(words[1], out frames))
        {
            for (int i = 0; i < frames; i++)
            {
                Host.Frame();
            }
        }
        else if (words.Length == 3 && (words[0] == "click" || words[0] == "mouse") && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out x) && float.TryParse(words[2], NumberStyles.Float, CultureInfo.InvariantCulture, out y))
        {
            if (words[0] == "click")
            {
                Host.Click(x, y);
            }
            else
            {
                Host.MoveMouse(x, y);
            }
            Host.Frame();
        }
        else if (words.Length == 2 && words[0] == "key" && Enum.TryParse(words[1], true, out key))
        {
            Host.ReleaseKey(key);
            Host.Frame();
        }
        else if (words.Length == 1 && words[0] == "screen")
        {
            printScreen();
        }
        else if (words.Length > 0)
        {
            Console.WriteLine(USAGE);
        }
        return true;
    }

    /// <summary>
    /// Every control drawn in the last frame, blank ones left out: the rect it shows in, style and
    /// text.
    /// </summary>
    private static void printScreen()
    {
        foreach (GUI.Control control in GUI.drawn)
        {
            Rect r = control.rect;
            if (control.style == BLANK_STYLE && control.text.Length == 0)
            {
                continue;
            }
            Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0} {1} at {2:0.#},{3:0.#} {4:0.#}x{5:0.#}{6}", control.isButton ? "button" : "label", control.style, r.x, r.y, r.width, r.height, control.text.Length > 0 ? " \"" + control.text.Replace("\n", " ") + "\"" : string.Empty));
        }
    }

    /// <summary>
    /// The placeholder scene: only the objects the scripts look up, blank, and the kick-start
    /// object last.
    /// </summary>
    private static void BuildScene(string serviceFolder)
    {
        GameObject cameraManager = new GameObject("CameraManager");
        foreach (string cameraName in new[] { "Main Camera", "MoveCam", "GirlCam", "PictureCam" })
        {
            GameObject cam = child(cameraManager, cameraName, new Vector3(0, 6, -12));
            cam.transform.LookAt(new Vector3(0, 1, 0));
            cam.AddComponent<Camera>();
        }
        GameObject.Find("PictureCam").AddComponent<GameItem>();
        cameraManager.AddComponent<GameItem_CameraManager>();

        Vector3 door = new Vector3(0, 0, -5);
        for (int seat = 1; seat <= 4; seat++)
        {
            Vector3 seatPosition = new Vector3(seat <= 2 ? -2 * seat : 2 * (seat - 2), 0, 3);
            item<GameItem_PathLocator>("PathLocator_SeatNode" + seat, seatPosition);
            Vector3 aisle = new Vector3(seatPosition.x, 0, 0);
            Vector3 table = new Vector3(seatPosition.x, 0, 2);
            path("PathHolder_EnterSeat" + seat, door, aisle, table);
            path("PathHolder_ExitSeat" + seat, table, aisle, door);
        }

        string[] avatarNames = { "Avatar_Customer1", "Avatar_Customer2", "Avatar_Customer3", "Avatar_Customer4", "Avatar_Waitress", "Avatar_Cook" };
        for (int i = 0; i < avatarNames.Length; i++)
        {
            GameObject avatar = new GameObject(avatarNames[i]);
            avatar.transform.position = i < 4 ? door : new Vector3(i == 4 ? 2 : -2, 0, 6);
            GameObject girl = child(avatar, "nina_prefab", Vector3.zero);
            girl.AddComponent<Animation>();
            foreach (string mesh in new[] { "H_Hair", "T_Top", "L_Bottom", "S_Shoes", "Head" })
            {
                child(girl, mesh, Vector3.zero).AddComponent<Renderer>();
            }
            child(avatar, "Head_end", new Vector3(0, 1.7f, 0));
            if (i < 4)
            {
                avatar.AddComponent<GameItem_Customer>();
            }
            else
            {
                avatar.AddComponent<GameItem_Avatar>();
            }
        }

        for (int i = 0; i < orderTypes.Length; i++)
        {
            GameObject plane = item<GameItem_General>("numberPlane_" + orderTypes[i], new Vector3(-3 + 3 * i, 3, 8)).gameObject;
            plane.AddComponent<Renderer>();
            plane.AddComponent<Animation>();
        }
        item<GameItem_Effect>("GameItem_Effect_hover", Vector3.zero).gameObject.AddComponent<ParticleEmitter>();
        GameObject oven = item<GameItem_ClickableItem>("Oven", new Vector3(5, 1, 6)).gameObject;
        oven.tag = "Parsable";
        oven.AddComponent<BoxCollider>().size = new Vector3(2, 2, 2);

        registerArt();

        GameObject kickStart = new GameObject("KickStart");
        LegoAPI legoApi = kickStart.AddComponent<LegoAPI>();
        if (serviceFolder != null)
        {
            legoApi.keepIn(serviceFolder);
        }
        kickStart.AddComponent<FriendsKickstart>().legoApi = legoApi;
    }

    /// <summary>
    /// Blank placeholders for what Resources.Load and the data name.
    /// </summary>
    private static void registerArt()
    {
        Resources.Register("DefaultGUISkin", new GUISkin());
        Resources.Register("gameBgBlue_small", new Texture2D(1, 1));
        Resources.Register("SeatEffect", new GameObject("SeatEffect"));

        GameObject carouselPrefab = new GameObject("CarouselPrefab");
        child(carouselPrefab, "Carousel", Vector3.zero).AddComponent<Carousel>();
        GameObject carouselCamera = child(carouselPrefab, "CarouselCamera", new Vector3(0, 1, -4));
        carouselCamera.transform.LookAt(Vector3.zero);
        carouselCamera.AddComponent<Camera>();
        Resources.Register("CarouselPrefab", carouselPrefab);

        foreach (string orderType in orderTypes)
        {
            GUISkin skin = new GUISkin();
            GameObject prefab = new GameObject(orderType + "Prefab");
            skin.customStyles = new GUIStyle[3 * 6 * 2];
            for (int n = 1; n <= 6; n++)
            {
                for (int slot = 1; slot <= 3; slot++)
                {
                    skin.customStyles[(n - 1) * 6 + (slot - 1) * 2] = style("Slot" + slot + "_" + orderType + n);
                    skin.customStyles[(n - 1) * 6 + (slot - 1) * 2 + 1] = style("Slot" + slot + "_" + orderType + n + "_Button");
                }
                foreach (string part in new[] { "container", "filling", "topping" })
                {
                    child(prefab, part + n, Vector3.zero);
                }
            }
            Resources.Register(orderType + "Skin", skin);
            Resources.Register(orderType + "Prefab", prefab);
        }

        for (int n = 0; n <= 6; n++)
        {
            Resources.Register("MenuNumber" + n, new Material());
        }
        foreach (string reel in apparelReels)
        {
            for (int n = 1; n <= 3; n++)
            {
                Resources.Register(reel + n, new Material());
            }
        }
    }

    private static GUIStyle style(string styleName)
    {
        GUIStyle guiStyle = new GUIStyle();
        guiStyle.name = styleName;
        return guiStyle;
    }

    private static GameObject child(GameObject parent, string name, Vector3 localPosition)
    {
        GameObject go = new GameObject(name);
        go.transform.parent = parent.transform;
        go.transform.localPosition = localPosition;
        return go;
    }

    private static T item<T>(string name, Vector3 position) where T : GameItem
    {
        GameObject go = new GameObject(name);
        go.transform.position = position;
        return go.AddComponent<T>();
    }

    /// <summary>
    /// A path holder with a node at each point, each node but the last facing the next.
    /// </summary>
    private static void path(string name, params Vector3[] points)
    {
        GameItem_PathHolder holder = item<GameItem_PathHolder>(name, points[0]);
        holder.nodes = new GameItem_PathLocator[points.Length];
        for (int k = 0; k < points.Length; k++)
        {
            holder.nodes[k] = item<GameItem_PathLocator>(name + "_Node" + k, points[k]);
            if (k + 1 < points.Length)
            {
                holder.nodes[k].transform.LookAt(points[k + 1]);
            }
        }
    }
}
