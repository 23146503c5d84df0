// Framework replacement (DeepThought, the in-house framework the scripts were written against):
// the data tree node, its typed value and events.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using UnityEngine;

namespace DeepThought
{
    /// <summary>
    /// A named node of the data tree. Its text is its value; children are looked up by dotted path.
    /// </summary>
    public class TreeItem : UnityEngine.Object
    {
        public List<TreeItem> items = new List<TreeItem>();
        internal TreeItem parent;
        protected string id = string.Empty;
        protected string text = string.Empty;

        public string getId()
        {
            return id;
        }

        public string getPath()
        {
            if (parent == null || parent.parent == null)
            {
                return id;
            }
            return parent.getPath() + "." + id;
        }

        /// <summary>
        /// The item at a dotted path below this one, or null when a part is missing.
        /// </summary>
        public TreeItem getItem(string path)
        {
            TreeItem current = this;
            foreach (string part in path.Split('.'))
            {
                current = current.items.Find(child => child.id == part);
                if (current == null)
                {
                    return null;
                }
            }
            return current;
        }

        public TreeValue Value
        {
            get { return new TreeValue(this); }
        }

        public virtual void init()
        {
            initChildren();
        }

        public void initChildren()
        {
            foreach (TreeItem item in items.ToArray())
            {
                item.init();
            }
        }

        public virtual void receiveEvent(TreeItem eventTreeItem)
        {
        }

        /// <summary>
        /// Hands each action listed at events.[eventName] to the receiveEvent of the item its
        /// target names. A name with no entry is logged and ignored.
        /// </summary>
        public void dispatchEvent(string eventName)
        {
            TreeItem root = FacadeManager.Instance;
            TreeItem eventItem = root.getItem("events." + eventName);
            if (eventItem == null)
            {
                Debug.Log("No event entry: " + eventName);
                return;
            }
            foreach (TreeItem action in eventItem.items.ToArray())
            {
                string targetPath = action.getItem("target").Value.String;
                TreeItem target = root.getItem(targetPath);
                if (target == null)
                {
                    Debug.LogWarning("Event " + eventName + ": no target " + targetPath);
                    continue;
                }
                target.receiveEvent(action);
            }
        }

        internal void addItem(TreeItem item)
        {
            item.parent = this;
            items.Add(item);
        }

        /// <summary>
        /// Builds the node of an element and its children; class="Name" makes the node that type.
        /// </summary>
        internal static TreeItem fromXml(XmlElement element)
        {
            string className = element.GetAttribute("class");
            TreeItem item = className.Length == 0 ? new TreeItem() : (TreeItem)Activator.CreateInstance(findType(className));
            item.id = element.Name;
            item.text = ownText(element);
            foreach (XmlNode child in element.ChildNodes)
            {
                if (child is XmlElement)
                {
                    item.addItem(fromXml((XmlElement)child));
                }
            }
            return item;
        }

        /// <summary>
        /// Merges another tree's children into this node: a child with the same name takes the
        /// new text and is merged in turn, any other is added.
        /// </summary>
        internal void mergeTree(TreeItem from)
        {
            foreach (TreeItem child in from.items.ToArray())
            {
                TreeItem existing = items.Find(item => item.id == child.id);
                if (existing == null)
                {
                    addItem(child);
                    continue;
                }
                if (child.text.Length > 0)
                {
                    existing.text = child.text;
                }
                existing.mergeTree(child);
            }
        }

        /// <summary>
        /// An action item carrying only an event name, for events the framework sends itself.
        /// </summary>
        internal static TreeItem eventItem(string eventName)
        {
            TreeItem action = new TreeItem();
            TreeItem name = new TreeItem();
            name.id = "event";
            name.text = eventName;
            action.addItem(name);
            return action;
        }

        private static string ownText(XmlElement element)
        {
            string result = string.Empty;
            foreach (XmlNode child in element.ChildNodes)
            {
                if (child is XmlText || child is XmlCDataSection)
                {
                    result += child.Value;
                }
            }
            return result.Trim();
        }

        internal static Type findType(string className)
        {
            foreach (Type type in typeof(TreeItem).Assembly.GetTypes())
            {
                if (type.Name == className || type.FullName == className)
                {
                    return type;
                }
            }
            throw new ArgumentException("No class " + className);
        }

        /// <summary>
        /// The node's text read and written as a value of each type the scripts ask for.
        /// </summary>
        public class TreeValue
        {
            private TreeItem item;

            public TreeValue(TreeItem item)
            {
                this.item = item;
            }

            public string String
            {
                get { return item.text; }
                set { item.text = value; }
            }

            public bool Bool
            {
                get { return item.text.ToLowerInvariant() == "true" || item.text == "1"; }
                set { item.text = value ? "true" : "false"; }
            }

            public int Int
            {
                get { return int.Parse(item.text, CultureInfo.InvariantCulture); }
                set { item.text = value.ToString(CultureInfo.InvariantCulture); }
            }

            public float Float
            {
                get { return float.Parse(item.text, CultureInfo.InvariantCulture); }
                set { item.text = value.ToString(CultureInfo.InvariantCulture); }
            }

            public GUISkin GUISkin
            {
                get { return (GUISkin)Resources.Load(item.text, typeof(GUISkin)); }
            }

            public GameObject GameObject
            {
                get { return (GameObject)Resources.Load(item.text, typeof(GameObject)); }
            }

            public Material Material
            {
                get { return (Material)Resources.Load(item.text, typeof(Material)); }
            }

            /// <summary>
            /// The scene item registered under this name by the game scene facade.
            /// </summary>
            public GameItem GameItem
            {
                get { return GameSceneFacade.current == null ? null : GameSceneFacade.current.findGameItem(item.text); }
            }
        }
    }
}
