// Framework replacement (DeepThought, the in-house framework the scripts were written against):
// the tree root, facade registry and the kick-start behaviour that loads the data and drives screens.
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using UnityEngine;

namespace DeepThought
{
    /// <summary>
    /// The root of the data tree.
    /// </summary>
    public class FacadeManager : TreeItem
    {
        public static FacadeManager Instance;
        public static KickStart kickStart;

        public XMLData XMLData;
        internal ScreenFacade screenFacade;
        internal Dictionary<Type, TreeItem> facades = new Dictionary<Type, TreeItem>();

        public FacadeManager()
        {
            XMLData = new XMLData(this);
        }

        public void SetScreenFacade(ScreenFacade facade)
        {
            screenFacade = facade;
            Facades<ScreenFacade>.Register(facade);
        }

        /// <summary>
        /// Depth first, the first item of type T in the tree.
        /// </summary>
        internal T find<T>(TreeItem from) where T : TreeItem
        {
            foreach (TreeItem item in from.items)
            {
                T found = item as T ?? find<T>(item);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }
    }

    public class XMLData
    {
        private TreeItem root;

        public XMLData(TreeItem root)
        {
            this.root = root;
        }

        public void addXMLFromString(string xml)
        {
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.LoadXml(xml);
            root.mergeTree(TreeItem.fromXml(doc.DocumentElement));
        }
    }

    /// <summary>
    /// Facade registry by type; an unregistered type resolves to the first tree item of that type.
    /// </summary>
    public static class Facades<T> where T : TreeItem
    {
        public static void Register(T facade)
        {
            FacadeManager.Instance.facades[typeof(T)] = facade;
        }

        public static T Instance
        {
            get
            {
                TreeItem facade;
                if (!FacadeManager.Instance.facades.TryGetValue(typeof(T), out facade) || facade == null)
                {
                    facade = FacadeManager.Instance.find<T>(FacadeManager.Instance);
                    FacadeManager.Instance.facades[typeof(T)] = facade;
                }
                return (T)facade;
            }
        }
    }

    /// <summary>
    /// Loads data/cafe.xml into the tree, inits it, lets the application set itself up, signs in,
    /// then hands the scene to the game scene facade and drives the screens every frame.
    /// </summary>
    public class KickStart : MonoBehaviour
    {
        private const string DATA_FILE = "data/cafe.xml";
        private const string START_EVENT = "Global.startUp";

        protected FacadeManager facadeManager;

        private void Awake()
        {
            FacadeManager.kickStart = this;
            facadeManager = new FacadeManager();
            FacadeManager.Instance = facadeManager;
            facadeManager.XMLData.addXMLFromString(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, DATA_FILE)));
            facadeManager.init();

            applicationInit();

            WebServiceFacade webServiceFacade = (WebServiceFacade)facadeManager.getItem("facades.webServiceFacade");
            webServiceFacade.signIn(started, started, false);
        }

        private void started()
        {
            facadeManager.dispatchEvent(START_EVENT);
        }

        private void Start()
        {
            ((GameSceneFacade)facadeManager.getItem("facades.gameSceneFacade")).sceneLoaded();
        }

        public virtual void applicationInit()
        {
        }

        public virtual void Update()
        {
            facadeManager.screenFacade.update((int)(Time.deltaTime * 1000));
        }

        private void OnGUI()
        {
            facadeManager.screenFacade.onGUI();
        }

        public virtual void OnApplicationQuit()
        {
        }
    }
}
