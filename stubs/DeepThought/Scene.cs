// Framework replacement (DeepThought, the in-house framework the scripts were written against):
// scene items and the facades for the scene, the web service and audio.
using System.Collections.Generic;
using UnityEngine;

namespace DeepThought
{
    /// <summary>
    /// Registers the scene's GameItems as its children, named after their objects, so events and
    /// values can reach them by name.
    /// </summary>
    public class GameSceneFacade : TreeItem
    {
        internal static GameSceneFacade current;

        public override void init()
        {
            base.init();
            current = this;
        }

        /// <summary>
        /// Registers every GameItem now in the scene, inits each with its tree item, then sends
        /// this facade "onLevelWasLoaded".
        /// </summary>
        public virtual void sceneLoaded()
        {
            List<GameItemReference> references = new List<GameItemReference>();
            foreach (GameItem gameItem in Object.FindObjectsOfType(typeof(GameItem)))
            {
                GameItemReference reference = new GameItemReference(gameItem);
                addItem(reference);
                references.Add(reference);
            }
            foreach (GameItemReference reference in references)
            {
                reference.gameItem.init(reference);
            }
            receiveEvent(eventItem("onLevelWasLoaded"));
        }

        public TreeItem getGameItemReference(string gameItemName)
        {
            return items.Find(item => item.getId() == gameItemName);
        }

        public GameItem findGameItem(string gameItemName)
        {
            GameItemReference reference = getGameItemReference(gameItemName) as GameItemReference;
            return reference == null ? null : reference.gameItem;
        }

        /// <summary>
        /// The tree item of a scene item: its value is the item's name, and events sent to it go to
        /// the item.
        /// </summary>
        private class GameItemReference : TreeItem
        {
            public GameItem gameItem;

            public GameItemReference(GameItem gameItem)
            {
                this.gameItem = gameItem;
                id = gameItem.gameObject.name;
                text = id;
            }

            public override void receiveEvent(TreeItem eventTreeItem)
            {
                gameItem.receiveEvent(eventTreeItem);
            }
        }
    }

    /// <summary>
    /// A scene object's behaviour that the game scene facade registers and events can reach.
    /// </summary>
    public class GameItem : MonoBehaviour
    {
        public TreeItem treeItemReference;

        public virtual void init(TreeItem treeItemReference)
        {
            this.treeItemReference = treeItemReference;
        }

        public virtual void receiveEvent(TreeItem eventTreeItem)
        {
        }

        /// <summary>
        /// Every descendant of the object, at any depth, whose name contains the text.
        /// </summary>
        public List<GameObject> findAllChildrenWhosNameIncludes(GameObject parentObject, string nameText)
        {
            List<GameObject> found = new List<GameObject>();
            for (int i = 0; i < parentObject.transform.childCount; i++)
            {
                GameObject child = parentObject.transform.GetChild(i).gameObject;
                if (child.name.Contains(nameText))
                {
                    found.Add(child);
                }
                found.AddRange(findAllChildrenWhosNameIncludes(child, nameText));
            }
            return found;
        }
    }

    public class GameItem_Locator : GameItem
    {
    }

    /// <summary>
    /// The sign-in service; this base signs in at once.
    /// </summary>
    public class WebServiceFacade : TreeItem
    {
        public delegate void ReturnFunction();

        public virtual void signIn(ReturnFunction onSignin, ReturnFunction onSignInFail, bool doFakeSucessInEditor)
        {
            onSignin();
        }
    }

    public class AudioFacade : TreeItem
    {
        public bool isMute;
        public bool doBubbleSort;

        public void setMute(bool isMute)
        {
            this.isMute = isMute;
        }

        /// <summary>
        /// No sound device here: prints the sound it plays, unless muted.
        /// </summary>
        public void PlaySFX(string soundName)
        {
            if (!isMute)
            {
                Debug.Log("SFX: " + soundName);
            }
        }
    }
}
