// Framework replacement (DeepThought, the in-house framework the scripts were written against):
// the screen facade and the screen base class.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DeepThought
{
    /// <summary>
    /// Holds the screens as its children, shows and hides them, and passes on the frame.
    /// </summary>
    public class ScreenFacade : TreeItem
    {
        public string defaultSkinPath
        {
            get { return getItem("defaultSkinPath").Value.String; }
        }

        public void showScreen(string screenName)
        {
            ScreenSuperclass screen = getItem(screenName) as ScreenSuperclass;
            if (screen == null)
            {
                Debug.LogWarning("No screen " + screenName);
                return;
            }
            screen.showScreen();
        }

        public void hideAll()
        {
            foreach (ScreenSuperclass screen in screens())
            {
                if (screen.isVisible)
                {
                    screen.hideScreen();
                }
            }
        }

        /// <summary>
        /// Copies the texts of localisation_[config.lang] over localisation, when that language has
        /// its own texts.
        /// </summary>
        public void initLocalisation()
        {
            TreeItem lang = FacadeManager.Instance.getItem("config.lang");
            TreeItem texts = lang == null ? null : FacadeManager.Instance.getItem("localisation_" + lang.Value.String);
            if (texts != null)
            {
                FacadeManager.Instance.getItem("localisation").mergeTree(texts);
            }
        }

        public virtual void update(int elapsedTime)
        {
            foreach (ScreenSuperclass screen in screens())
            {
                screen.update(elapsedTime);
            }
        }

        public virtual void onGUI()
        {
            foreach (ScreenSuperclass screen in screens())
            {
                screen.onGUI();
            }
        }

        private List<ScreenSuperclass> screens()
        {
            List<ScreenSuperclass> result = new List<ScreenSuperclass>();
            foreach (TreeItem item in items)
            {
                if (item is ScreenSuperclass)
                {
                    result.Add((ScreenSuperclass)item);
                }
            }
            return result;
        }
    }

    /// <summary>
    /// A screen: a tree item holding display objects, drawn while visible; their tweens run each
    /// frame.
    /// </summary>
    public class ScreenSuperclass : TreeItem
    {
        public string screenName = string.Empty;
        public string skinPath = string.Empty;
        public bool isVisible;

        private List<DisplayObject> displayObjects = new List<DisplayObject>();

        public virtual void showScreen()
        {
            isVisible = true;
        }

        public virtual void hideScreen()
        {
            isVisible = false;
        }

        public virtual void onButtonPress(ButtonSuperclass btnPressed)
        {
        }

        public virtual void update(int elapsedTime)
        {
            foreach (DisplayObject displayObject in displayObjects.ToArray())
            {
                displayObject.update();
            }
        }

        public virtual void onGUI()
        {
            if (!isVisible)
            {
                return;
            }
            foreach (DisplayObject displayObject in displayObjects.ToArray())
            {
                displayObject.onGUI();
            }
        }

        public void addComponentGroup(DisplayObject displayObject)
        {
            displayObject.parentScreen = this;
            displayObjects.Add(displayObject);
        }

        public ComponentGroup createGroup(string name, Rect box, string guiStyleName)
        {
            return add(DisplayObject.create<ComponentGroup>(this, name, box, string.Empty, skinPath, guiStyleName));
        }

        public AnimatedComponentGroup createAnimation(string name, Rect box, string guiStyleName, int fps)
        {
            return add(AnimatedComponentGroup.create(this, name, box, skinPath, guiStyleName, fps));
        }

        public ButtonSuperclass createButton(string name, Rect box, string guiStyleName, string labelText, ButtonSuperclass.ClickReturnFunction onClick)
        {
            return add(ButtonSuperclass.create(this, name, box, labelText, skinPath, guiStyleName, onClick));
        }

        /// <summary>
        /// Makes a display object of the named class.
        /// </summary>
        public DisplayObject createDisplayObject(string name, Rect box, string guiStyleName, string className, string labelText)
        {
            DisplayObject displayObject = (DisplayObject)Activator.CreateInstance(findType(className));
            displayObject.parentScreen = this;
            displayObject.init(name, box, labelText, skinPath, guiStyleName);
            return add(displayObject);
        }

        private T add<T>(T displayObject) where T : DisplayObject
        {
            addComponentGroup(displayObject);
            return displayObject;
        }
    }
}
