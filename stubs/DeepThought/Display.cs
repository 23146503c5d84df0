// Framework replacement (DeepThought, the in-house framework the scripts were written against):
// display objects drawn through GUI: groups, sprite-sheet animations and buttons, with tweens.
using System.Collections.Generic;
using UnityEngine;

namespace DeepThought
{
    public enum EAnimationState
    {
        SHOW,
        ACTIVE,
        STOP_AT_END
    }

    public enum EMoveState
    {
        NONE,
        MOVING
    }

    /// <summary>
    /// A box drawn in a GUI style, relative to the group that holds it, that can tween its box and
    /// alpha.
    /// </summary>
    public class DisplayObject
    {
        public delegate void ReturnFunction();

        public string name = string.Empty;
        public Rect containingBox;
        public float currentAlpha = 1;
        public bool isVisible = true;
        public string skinPath = string.Empty;
        public string guiStyleName = string.Empty;
        public string labelText = string.Empty;
        public ScreenSuperclass parentScreen;
        public EMoveState currentMovementState = EMoveState.NONE;

        private Rect moveFrom, moveTo;
        private float alphaFrom, alphaTo;
        private float moveTime, moveDuration;
        private ReturnFunction onMoveComplete;

        public static T create<T>(ScreenSuperclass parentScreen, string name, Rect box, string labelText, string skinPath, string guiStyleName) where T : DisplayObject, new()
        {
            T displayObject = new T();
            displayObject.parentScreen = parentScreen;
            displayObject.init(name, box, labelText, skinPath, guiStyleName);
            return displayObject;
        }

        public void init(string name, Rect box, string labelText, string skinPath, string guiStyleName)
        {
            this.name = name;
            this.containingBox = box;
            this.labelText = labelText;
            this.skinPath = skinPath;
            this.guiStyleName = guiStyleName;
        }

        public void setVisiblity(bool isVisible)
        {
            this.isVisible = isVisible;
        }

        public void move(Rect target, float seconds)
        {
            move(target, seconds, null, currentAlpha);
        }

        public void move(Rect target, float seconds, ReturnFunction onComplete)
        {
            move(target, seconds, onComplete, currentAlpha);
        }

        public void move(Rect target, float seconds, float alpha)
        {
            move(target, seconds, null, alpha);
        }

        /// <summary>
        /// Tweens the box and alpha to the targets over the given seconds, then calls onComplete.
        /// A new move replaces one still running, with its callback.
        /// </summary>
        public void move(Rect target, float seconds, ReturnFunction onComplete, float alpha)
        {
            moveFrom = containingBox;
            moveTo = target;
            alphaFrom = currentAlpha;
            alphaTo = alpha;
            moveTime = 0;
            moveDuration = seconds;
            onMoveComplete = onComplete;
            currentMovementState = EMoveState.MOVING;
        }

        public virtual void update()
        {
            if (currentMovementState == EMoveState.NONE)
            {
                return;
            }
            moveTime += Time.deltaTime;
            float t = moveDuration <= 0 ? 1 : Mathf.Min(1, moveTime / moveDuration);
            containingBox = new Rect(Mathf.Lerp(moveFrom.x, moveTo.x, t), Mathf.Lerp(moveFrom.y, moveTo.y, t), Mathf.Lerp(moveFrom.width, moveTo.width, t), Mathf.Lerp(moveFrom.height, moveTo.height, t));
            currentAlpha = Mathf.Lerp(alphaFrom, alphaTo, t);
            if (t >= 1)
            {
                currentMovementState = EMoveState.NONE;
                ReturnFunction onComplete = onMoveComplete;
                onMoveComplete = null;
                if (onComplete != null)
                {
                    onComplete();
                }
            }
        }

        /// <summary>
        /// Draws with this object's skin and its alpha applied to the GUI colour; nothing when
        /// hidden or fully transparent.
        /// </summary>
        public virtual void onGUI()
        {
            if (!isVisible || currentAlpha <= 0)
            {
                return;
            }
            GUISkin oldSkin = GUI.skin;
            Color oldColor = GUI.color;
            TreeItem skinItem = skinPath.Length == 0 ? null : FacadeManager.Instance.getItem(skinPath);
            if (skinItem != null)
            {
                GUI.skin = skinItem.Value.GUISkin;
            }
            Color color = oldColor;
            color.a *= currentAlpha;
            GUI.color = color;
            draw();
            GUI.skin = oldSkin;
            GUI.color = oldColor;
        }

        protected virtual void draw()
        {
            GUI.Label(containingBox, labelText, guiStyleName);
        }
    }

    /// <summary>
    /// A display object holding others, which are placed and drawn inside its box.
    /// </summary>
    public class ComponentGroup : DisplayObject
    {
        private List<DisplayObject> displayObjects = new List<DisplayObject>();

        public ComponentGroup createGroup(string name, Rect box, string guiStyleName)
        {
            return add(create<ComponentGroup>(parentScreen, name, box, string.Empty, skinPath, guiStyleName));
        }

        public AnimatedComponentGroup createAnimation(string name, Rect box, string guiStyleName, int fps)
        {
            return add(AnimatedComponentGroup.create(parentScreen, name, box, skinPath, guiStyleName, fps));
        }

        public ButtonSuperclass createButton(string name, Rect box, string guiStyleName, string labelText)
        {
            return createButton(name, box, guiStyleName, labelText, null);
        }

        public ButtonSuperclass createButton(string name, Rect box, string guiStyleName, string labelText, ButtonSuperclass.ClickReturnFunction onClick)
        {
            return add(ButtonSuperclass.create(parentScreen, name, box, labelText, skinPath, guiStyleName, onClick));
        }

        public void addButton(ButtonSuperclass button)
        {
            addDisplayObject(button);
        }

        public void addDisplayObject(DisplayObject displayObject)
        {
            displayObjects.Add(displayObject);
        }

        private T add<T>(T displayObject) where T : DisplayObject
        {
            addDisplayObject(displayObject);
            return displayObject;
        }

        public override void update()
        {
            base.update();
            foreach (DisplayObject displayObject in displayObjects.ToArray())
            {
                displayObject.update();
            }
        }

        protected override void draw()
        {
            base.draw();
            GUI.BeginGroup(containingBox);
            foreach (DisplayObject displayObject in displayObjects.ToArray())
            {
                displayObject.onGUI();
            }
            GUI.EndGroup();
        }
    }

    /// <summary>
    /// A group that also shows one frame of a sprite sheet. Each state has its sheet; frames are
    /// cells the size of the box, counted from 1, row by row. The first animation added plays.
    /// </summary>
    public class AnimatedComponentGroup : ComponentGroup
    {
        private class SpriteSheet
        {
            public Rect sheet;
            public string guiStyleName;
            public int frames;
        }

        public bool doPingPongMainLoop;

        private Dictionary<EAnimationState, SpriteSheet> animations = new Dictionary<EAnimationState, SpriteSheet>();
        private EAnimationState currentState;
        private int currentFrame = 1;
        private int direction = 1;
        private bool isPlaying;
        private int fps;
        private float frameTime;

        public static AnimatedComponentGroup create(ScreenSuperclass parentScreen, string name, Rect box, string skinPath, string guiStyleName, int fps)
        {
            AnimatedComponentGroup group = create<AnimatedComponentGroup>(parentScreen, name, box, string.Empty, skinPath, guiStyleName);
            group.changeFPS(fps);
            return group;
        }

        public void addAnimation(EAnimationState state, Rect sheet, string guiStyleName, int frames)
        {
            SpriteSheet spriteSheet = new SpriteSheet();
            spriteSheet.sheet = sheet;
            spriteSheet.guiStyleName = guiStyleName;
            spriteSheet.frames = frames;
            if (animations.Count == 0)
            {
                goToAndPlay(state, 1);
            }
            animations[state] = spriteSheet;
        }

        public void goToAndStop(EAnimationState state, int frame)
        {
            currentState = state;
            currentFrame = frame;
            isPlaying = false;
        }

        public void goToAndPlay(EAnimationState state, int frame)
        {
            currentState = state;
            currentFrame = frame;
            direction = 1;
            isPlaying = true;
        }

        public void changeFPS(int fps)
        {
            this.fps = fps;
        }

        public override void update()
        {
            base.update();
            SpriteSheet spriteSheet;
            if (!isPlaying || fps <= 0 || !animations.TryGetValue(currentState, out spriteSheet))
            {
                return;
            }
            frameTime += Time.deltaTime;
            for (; frameTime >= 1f / fps; frameTime -= 1f / fps)
            {
                currentFrame += direction;
                if (currentFrame <= spriteSheet.frames && currentFrame >= 1)
                {
                    continue;
                }
                if (currentState == EAnimationState.STOP_AT_END)
                {
                    currentFrame = spriteSheet.frames;
                    isPlaying = false;
                    return;
                }
                if (doPingPongMainLoop)
                {
                    direction = -direction;
                    currentFrame += 2 * direction;
                }
                else
                {
                    currentFrame = 1;
                }
            }
        }

        protected override void draw()
        {
            base.draw();
            SpriteSheet spriteSheet;
            if (!animations.TryGetValue(currentState, out spriteSheet))
            {
                return;
            }
            int frame = Mathf.Clamp(currentFrame, 1, spriteSheet.frames) - 1;
            int columns = Mathf.Max(1, Mathf.FloorToInt(spriteSheet.sheet.width / containingBox.width));
            GUI.BeginGroup(containingBox);
            GUI.Label(new Rect(-(frame % columns) * containingBox.width, -(frame / columns) * containingBox.height, spriteSheet.sheet.width, spriteSheet.sheet.height), string.Empty, spriteSheet.guiStyleName);
            GUI.EndGroup();
        }
    }

    /// <summary>
    /// A click on an unlocked button calls its ClickReturnFunction, or the parent screen's
    /// onButtonPress when it has none. A locked button is drawn as a label.
    /// </summary>
    public class ButtonSuperclass : DisplayObject
    {
        public delegate void ClickReturnFunction(ButtonSuperclass btnPressed);

        public ClickReturnFunction onClick;
        public bool isLocked;

        public static ButtonSuperclass create(ScreenSuperclass parentScreen, string name, Rect box, string labelText, string skinPath, string guiStyleName, ClickReturnFunction onClick)
        {
            ButtonSuperclass button = create<ButtonSuperclass>(parentScreen, name, box, labelText, skinPath, guiStyleName);
            button.onClick = onClick;
            return button;
        }

        public void setLock(bool isLocked)
        {
            this.isLocked = isLocked;
        }

        public void setButtonSkin(string guiStyleName)
        {
            this.guiStyleName = guiStyleName;
        }

        protected override void draw()
        {
            if (isLocked)
            {
                base.draw();
            }
            else if (GUI.Button(containingBox, labelText, guiStyleName))
            {
                if (onClick != null)
                {
                    onClick(this);
                }
                else if (parentScreen != null)
                {
                    parentScreen.onButtonPress(this);
                }
            }
        }
    }

    /// <summary>
    /// A text field; the scripts only declare one.
    /// </summary>
    public class TextFieldSuperclass : DisplayObject
    {
    }
}
