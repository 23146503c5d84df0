/*
 * Runs a mixing mini game in which the player moves the mouse to fill a progress bar. The cafe
 * type of the order in progress sets which mouse axes count and which props are shown: a cake bowl
 * and spoon, an ice-cream machine or a blender. showScreen resets state and slides the props and
 * bar in, and its move callback onShowScreenComplete shows any help before setting isPlaying, so
 * update ignores input during the slide. Each update turns mouse travel into progress, drains
 * progress after a pause, widens the bar's mask and sets prop animation speed from a ten-frame
 * average. Reaching the controller's mouseMovementRequired plays a sound, marks help used and
 * hides the screen. The controller is told through miniGameFinished only after the HUD has hidden.
 */
using UnityEngine;
using System;
using DeepThought;
using System.Collections.Generic;

public class MiniGameScreen : FriendsScreen
{
    #region style names

    private const string PROGRESS_BAR_BG_STYLE_NAME = "CAF_ProgressBG";
    private const string PROGRESS_BAR_STYLE_NAME = "CAF_Progress";
    private const string CAKE_BOWL_STYLE = "CAF_CakeBowl";
    private const string CAKE_SPOON_STYLE = "CAF_Spoon";
    private const string ICE_CREAM_MACHINE_STYLE = "CAF_IceCreamMachine";
    private const string ICE_CREAM_HANDLE = "CAF_IceCreamHandle";
    private const string ICE_CREAM = "CAF_IceCream";
    private const string BLENDER_STYLE = "CAF_Blender";
    private const string MIXER_STYLE_NAME = "Mixer";
    private const string BLANK_STYLE_NAME = "DUG_empty";
    private const string SWOOSH_STYLE_NAME = "DUG_swoosh";

    #endregion

    #region layout screen positions

    static Vector2 mixerSize = new Vector2(129,111);
    static Vector2 progressBarSize = new Vector2(588, 30);
    static Vector2 progressBarBGSize = new Vector2(610, 50);

    /// <summary>
    /// Each prop is placed around the screen centre; for example, the bowl's x is Screen.width/2 −
    /// 202.5 (half its 405 width), and +60 puts it 60 pixels below centre. These are static, so
    /// they use the screen size seen when the class is first used.
    /// </summary>
    static Rect cakeBowl = new Rect(Screen.width / 2f - 202.5f, Screen.height / 2f - 101.5f + 60f, 405, 203);
    static Rect cakeSpoon = new Rect(Screen.width / 2f - 160f, Screen.height / 2f - 97f - 90f, 320, 194);
    static Rect smoothieBlender = new Rect(Screen.width / 2f - 98f, Screen.height / 2f - 177f, 196, 354);
    static Rect iceCreamMachine = new Rect(Screen.width / 2f - 170f, Screen.height / 2f - 210.5f, 340, 421);
    static Rect iceCreamHandle = new Rect(Screen.width / 2f - 17f + 63f, Screen.height / 2f - 141f -50f, 34, 282);
    static Rect iceCreamIceCream = new Rect(Screen.width / 2f - 13f -36f, Screen.height / 2f + 21, 26, 180);

    static Rect mixerHolderOnScreen = new Rect(0, 0, Screen.width, Screen.height);
    /// <summary>
    /// One full screen height lower than the on-screen rect, so mixerHolder slides up from below.
    /// </summary>
    static Rect mixerHolderOffScreen = new Rect(0, Screen.height, Screen.width, Screen.height);
    /// <summary>
    /// Centred horizontally, with its middle at 95% of screen height; on a 768-pixel-high screen, y
    /// = 729.6 − 25 = 704.6.
    /// </summary>
    static Rect progressBGOnScreen = new Rect(Screen.width / 2f - progressBarBGSize.x / 2f, Screen.height * 0.95f - progressBarBGSize.y / 2f, progressBarBGSize.x, progressBarBGSize.y);
    static Rect progressBGOffScreen = new Rect(Screen.width / 2f - progressBarBGSize.x / 2f, Screen.height, progressBarBGSize.x, progressBarBGSize.y);


    #endregion

    /// <summary>
    /// Relative to the background: x = 305 − 294 = 11 and y = 25 − 15 − 2 = 8. The width starts at
    /// 0, and only this mask's width changes as progress grows, while the full-length bar sits
    /// inside it.
    /// </summary>
    private Rect progressBarRect = new Rect(progressBarBGSize.x / 2f - progressBarSize.x / 2f, progressBarBGSize.y / 2f - progressBarSize.y / 2f - 2  , 0, progressBarSize.y);

    #region help arrow rects

    private Rect upDownRect = new Rect(80, Screen.height / 2f - 200f, 94, 351);
    private Rect leftRightRect = new Rect(Screen.width / 2f - 165f, Screen.height * 0.55f, 331, 97);
    private Rect rotateRect = new Rect(Screen.width / 2f - 92f, 255, 185, 160);
    private Rect mouseRect = new Rect(0, 0, 66, 86);

    #endregion

    #region member field

    /// <summary>
    /// Seconds without counted mouse movement before progress starts draining.
    /// </summary>
    private float actionIdleTime = 2f;

    private ComponentGroup cakeBowlGroup;
    private ComponentGroup iceCreamMachineGroup;
    private ComponentGroup mixerHolder;
    private ComponentGroup progressBar;
    private ComponentGroup progressBarMask;
    private ComponentGroup progressBarBG;
    private ComponentGroup helpArrowRotate;
    private AnimatedComponentGroup cakeSpoonGroup;
    private AnimatedComponentGroup smoothieBlenderGroup;
    private AnimatedComponentGroup iceCreamHandleGroup;
    private AnimatedComponentGroup iceCreamIceCreamGroup;

    private bool isPlaying;
    private bool doUseVertical;
    private bool doUseHorizontal;
    private bool isIceCream;
    private bool isSmoothie;
    private bool isCake;
    private float progress;
    private float timeSinceAction;
    private Vector2 oldMousePos;
    /// <summary>
    /// Per-frame animation speeds for at most the last ten frames, summed in update to smooth the
    /// prop animations.
    /// </summary>
    private List<float> frameMovements;

    #endregion

    #region help arrow members

    private HelpArrowComponent helpArrowLeftRight;
    private HelpArrowComponent helpArrowUpDown;
    private CircularMotionComponent helpArrowRotateMouse;

    #endregion

    public override void init()
    {
        frameMovements = new List<float>();
        screenName = "MiniGameScreen";
        base.init();

        mixerHolder = createGroup("mixer", mixerHolderOffScreen , BLANK_STYLE_NAME);
        cakeBowlGroup = mixerHolder.createGroup("cakeBowl", cakeBowl , CAKE_BOWL_STYLE);
        
        cakeSpoonGroup = mixerHolder.createAnimation("spoon", cakeSpoon, BLANK_STYLE_NAME, 25);
        cakeSpoonGroup.addAnimation(EAnimationState.ACTIVE, new Rect(0,0,1600, 1746), CAKE_SPOON_STYLE, 45);

        iceCreamMachineGroup = mixerHolder.createGroup("iceCreamMachine", iceCreamMachine, ICE_CREAM_MACHINE_STYLE);
        iceCreamHandleGroup = mixerHolder.createAnimation("iceCreamHandle", iceCreamHandle, BLANK_STYLE_NAME, 25);
        iceCreamHandleGroup.addAnimation(EAnimationState.ACTIVE, new Rect(0, 0, 510, 282), ICE_CREAM_HANDLE, 15);
        iceCreamHandleGroup.doPingPongMainLoop = true;
        iceCreamIceCreamGroup = mixerHolder.createAnimation("iceCream", iceCreamIceCream, BLANK_STYLE_NAME, 25);
        iceCreamIceCreamGroup.addAnimation(EAnimationState.ACTIVE, new Rect(0, 0, 390, 360), ICE_CREAM, 20);

        smoothieBlenderGroup = mixerHolder.createAnimation("blender", smoothieBlender, BLANK_STYLE_NAME, 25);
        smoothieBlenderGroup.addAnimation(EAnimationState.ACTIVE, new Rect(0, 0, 980, 708), BLENDER_STYLE, 9);

        progressBarBG = createGroup("progressBarBG", progressBGOffScreen, PROGRESS_BAR_BG_STYLE_NAME);
        progressBarMask = progressBarBG.createGroup("progressBarMask", progressBarRect, BLANK_STYLE_NAME);
        progressBar = progressBarMask.createGroup("progressBar", new Rect(0, 0, progressBarSize.x, progressBarSize.y), PROGRESS_BAR_STYLE_NAME);

        helpArrowUpDown = HelpArrowComponent.create();
        addComponentGroup(helpArrowUpDown);
        helpArrowUpDown.init("helpArrowUpDown", this, upDownRect, "", skinPath, "CAF_helpUpDown");
        
        helpArrowLeftRight = HelpArrowComponent.create();
        addComponentGroup(helpArrowLeftRight);
        helpArrowLeftRight.init("helpArrowLeftRight", this, leftRightRect, "", skinPath, "CAF_helpLeftRight");
        // This arrow is switched from the default up/down motion to left/right.
        helpArrowLeftRight.isUpDown = false;
        helpArrowLeftRight.isLeftRight = true;

        helpArrowRotate = createGroup("helpArrowRotate", rotateRect, "CAF_helpRotate");
        // Starts fully transparent; onShowScreenComplete fades it to alpha 1 and hideScreen back
        // to 0.
        helpArrowRotate.currentAlpha = 0f;
        helpArrowRotateMouse = CircularMotionComponent.create();
        addComponentGroup(helpArrowRotateMouse);
        // The mouse icon circles the centre of rotateRect, (x + width/2, y + height/2).
        helpArrowRotateMouse.init("helpArrowRotateMouse", this, new Vector2(rotateRect.x + rotateRect.width / 2, rotateRect.y + rotateRect.height /2), mouseRect, "", skinPath, "CAF_helpMouse");
    }

    override public void showScreen()
    {
        // Cleared so that speeds from the previous round do not carry into this one.
        frameMovements.Clear();
        base.showScreen();

        progressBarBG.move(progressBGOnScreen, tweenSpeed, onShowScreenComplete);
        mixerHolder.move(mixerHolderOnScreen, tweenSpeed);

        progress = 0;
        timeSinceAction = 0;
        isPlaying = false;

        // The mask width is reset to 0 so the bar starts empty.
        Rect mask = progressBarMask.containingBox;
        mask.width = 0;
        progressBarMask.containingBox = mask;


        // An order must be in progress before showing; its skinIdx picks the cafe type, whose
        // flags decide which mouse axes count.
        CustomerOrder order = Facades<GameControllerFacade>.Instance.customerOrderInProgress;
        CafeOrderType type = Facades<GameControllerFacade>.Instance.getCafeOrderType(order.skinIdx);
        doUseVertical = type.doUseVertical;
        doUseHorizontal = type.doUseHorizontal;

        isIceCream = false;
        isCake = false;
        isSmoothie = false;

        AnalyticsWrapper.Custom("Game Screen", "Mini Game " + type.skinName + " plays");

        // Any other skinName leaves all three flags false, so no props show and no animation is
        // driven, though the bar still fills.
        switch (type.skinName)
        {
            case "iceCream" :
                isIceCream = true;
                break;
            case "smoothies" :
                isSmoothie = true;
                break;
            case "cakes" :
                isCake = true;
                break;
        }


        //------------- Set Up Visual Elements---------------//
        //---cake--//
        cakeBowlGroup.setVisiblity(isCake);
        cakeSpoonGroup.setVisiblity(isCake);
        // An FPS of 0 holds each animation still until the player moves the mouse.
        cakeSpoonGroup.changeFPS(0);
        //---ice cream---//
        iceCreamMachineGroup.setVisiblity(isIceCream);
        iceCreamHandleGroup.setVisiblity(isIceCream);
        iceCreamHandleGroup.changeFPS(0);
        iceCreamIceCreamGroup.setVisiblity(isIceCream);
        iceCreamIceCreamGroup.changeFPS(0);
        //---smoothies---//
        smoothieBlenderGroup.setVisiblity(isSmoothie);
        smoothieBlenderGroup.changeFPS(0);
    }

    public void onShowScreenComplete()
    {
        // Ice cream gets the up/down arrow, smoothies the left/right arrow (under the
        // MINI_GAME_MILKSHAKES key) and cakes the fading rotate image with the circling mouse.
        if (isIceCream && helpFacade.needsHelp(HelpFacade.MINI_GAME_ICECREAMS))
            helpArrowUpDown.show();
        if (isSmoothie && helpFacade.needsHelp(HelpFacade.MINI_GAME_MILKSHAKES))
            helpArrowLeftRight.show();
        if (isCake && helpFacade.needsHelp(HelpFacade.MINI_GAME_CAKES))
        {
            helpArrowRotate.move(rotateRect, tweenSpeed, 1f);
            helpArrowRotateMouse.show();
        }

        // Starts from the mouse's current place, so the first frame counts no jump since the last
        // round.
        oldMousePos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
        // Set only after the slide-in has finished, so update starts counting movement once the
        // props are in place.
        isPlaying = true;
    }

    override public void hideScreen()
    {
        // Does nothing when the screen is not visible.
        if (isVisible == false)
            return;

        helpArrowUpDown.hide();
        helpArrowLeftRight.hide();
        helpArrowRotate.move(rotateRect, tweenSpeed, 0f);
        helpArrowRotateMouse.hide();

        // Cleared before the slide-out, so update stops counting movement and cannot complete
        // again while hiding.
        isPlaying = false;

        hideHud (onHideComplete);
        progressBarBG.move(progressBGOffScreen, tweenSpeed);
        mixerHolder.move(mixerHolderOffScreen, tweenSpeed);

    }

    private void onHideComplete()
    {
        // Runs after the HUD hide animation finishes, so the controller moves on only once the
        // screen has left.
        Facades<GameControllerFacade>.Instance.miniGameFinished();
        base.hideScreen();
    }

    override public void update(int elapsedTime)
    {
        base.update(elapsedTime);

        if (isVisible == false || isPlaying == false)
            return;

        float movementThisFrame = 0;

        Vector2 mousePos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
        // Screen-pixel travel since the last frame; only the axes enabled by the cafe type are
        // added, as absolute values.
        Vector2 difference = mousePos - oldMousePos;
        oldMousePos = mousePos;

        if (doUseVertical)
            movementThisFrame += Mathf.Abs(difference.y);
        if (doUseHorizontal)
            movementThisFrame += Mathf.Abs(difference.x);

        // For example, moving 10 pixels right and 5 up with both axes enabled adds (10 + 5) × 2 =
        // 30 to progress.
        movementThisFrame *= 2f;

        progress += movementThisFrame;

        // Any counted movement resets the idle timer; otherwise it accumulates real seconds.
        if (movementThisFrame != 0)
            timeSinceAction = 0;
        else
            timeSinceAction += Time.deltaTime;

        // After 2 idle seconds, progress drains at 500 per second and is floored at 0 below.
        if (timeSinceAction > actionIdleTime)
            progress -= Time.deltaTime * 500;

        if (progress < 0)
            progress = 0;

        Rect mask = progressBarMask.containingBox;
        // The width is the fraction of required movement done; with 3000 required and progress
        // 1500, the mask is 588 × 0.5 = 294 pixels wide.
        mask.width = progressBarSize.x * (progress / Facades<GameControllerFacade>.Instance.mouseMovementRequired);
        progressBarMask.containingBox = mask;

        // Half of this frame's movement; 30 units of movement gives 15.
        float animationFPS = 50 * (movementThisFrame / 100f);
        frameMovements.Add(animationFPS);

        // Adding an eleventh entry drops the oldest, so the list holds at most ten frames.
        if(frameMovements.Count == 11)
        {
            frameMovements.RemoveAt(0);
        }

        animationFPS = 0;
        for(int i =0 ; i < 10; i++)
        {
            if(i < frameMovements.Count)
            {
                animationFPS += frameMovements[i];
            }
        }

        // The sum of up to ten frames divided by 20 is half their average; ten frames of 15 give
        // 150 / 20 = 7.5, which becomes 7 after the int cast, or 11 for the spoon after the 1.5
        // multiplier.
        animationFPS /= 20;

        if (isCake)
        {
            cakeSpoonGroup.changeFPS((int)(animationFPS*1.5f));
        }
        else if (isIceCream)
        {
            iceCreamHandleGroup.changeFPS((int)animationFPS);
            iceCreamIceCreamGroup.changeFPS((int)animationFPS);
        }
        else if (isSmoothie)
        {
            smoothieBlenderGroup.changeFPS((int)animationFPS);
        }

        // Checked after the bar and animations are updated, so the bar reaches full width on the
        // finishing frame.
        if (progress >= Facades<GameControllerFacade>.Instance.mouseMovementRequired)
            miniGameCompeted();

    }

    /// <summary>
    /// Marks the help for the played type as used, so its arrow is skipped on later rounds.
    /// Clearing isPlaying stops update from counting movement during the hide.
    /// </summary>
    private void miniGameCompeted()
    {
        playSuccessSound();
        if (isIceCream)
            helpFacade.usedHelp(HelpFacade.MINI_GAME_ICECREAMS);
        if (isSmoothie)
            helpFacade.usedHelp(HelpFacade.MINI_GAME_MILKSHAKES);
        if (isCake)
            helpFacade.usedHelp(HelpFacade.MINI_GAME_CAKES);

        isPlaying = false;
        hideScreen();
    }
}
