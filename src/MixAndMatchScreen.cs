/*
 * Runs the mix-and-match minigame. For each of numSlots slots it builds a row of buttons: the
 * order's correct style sits at a random position, and randomly drawn wrong styles fill the rest.
 * Slots are brought on one at a time. A button press starts that slot's timer, and when the timer
 * fires onTimerComplete judges the choice. A correct pick plays a success animation whose
 * completion callback, slotMovedOut, advances currentSlot and brings in the next slot, and after
 * the last slot the screen hides and tells the game controller. currentSlot of -1 marks the game
 * as over or hidden, and the callbacks return early on it.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using DeepThought;
using UnityEngine;

public class MixAndMatchScreen : FriendsScreen
{
    private const string BLANK_STYLE_NAME = "DUG_empty";
    private const string SWOOSH_STYLE     = "DUG_swoosh";
    private const string HELP_STYLE_NAME  = "DUG_btnHelp";

    public int numSlots = 3;
    public const float BAR_GAP = 5;
    private const float ICON_PADDING = 10;

    private int[] slotLengths;

    private List<string> slot1StyleNames;
    private List<string> slot2StyleNames;
    private List<string> slot3StyleNames;

    private ComponentSlot[] mixAndMatchSlots;
    private HelpArrowComponent      helpArrowHint;
    private HelpArrowComponent      helpArrowMixMatch;
    /// <summary>
    /// Index of the slot being played; -1 once finished or hidden, which makes onTimerComplete and
    /// slotMovedOut return without doing anything.
    /// </summary>
    public int currentSlot;
    private bool isItemValid;
    /// <summary>
    /// Name of the last pressed slot button, kept so onTimerComplete can judge it once the timer
    /// ends.
    /// </summary>
    private string slotBeingChecked;
    /// <summary>
    /// Seconds of hint flash left; set to 1 on a wrong pick and run down in onGUI.
    /// </summary>
    private float  hintFlashTimer;

	public MixAndMatchScreen()
	{
	}

    public override void init()
    {
        screenName = "MixAndMatchScreen";

        base.init();

        // Create hint help arrow.
        helpArrowHint  = (HelpArrowComponent) createDisplayObject("helpArrowHint",  new Rect (48, ICON_PADDING, 52, 46), "CAF_helpArrow", "HelpArrowComponent", string.Empty);
        // Starts fully transparent; hudShown reveals it only if the hint help is still needed.
        helpArrowHint.currentAlpha = 0;
        helpArrowHint.position = new Vector2(48, ICON_PADDING);

        // Create Mix and Match help arrow.
        helpArrowMixMatch  = (HelpArrowComponent) createDisplayObject("helpArrowMixMatch",  new Rect (48, ICON_PADDING, 52, 46), "CAF_helpArrow", "HelpArrowComponent", string.Empty);
        // Also starts transparent; slotMovedIn moves it over the correct button before showing it.
        helpArrowMixMatch.currentAlpha = 0;
    }

    public override void showScreen()
    {
	    base.showScreen();

        isVisible = true;
        currentSlot = 0;
        hintFlashTimer = 0;

        // Slots are rebuilt on every show, so each visit gets a new random layout.
        mixAndMatchSlots = new ComponentSlot[numSlots];
	    for (int i = 0; i < numSlots; i++)
        {
            // Get available styles, leaving out the correct output.
			List<string> availableStyles = Facades<GameControllerFacade>.Instance.getCurrentInvalidGUIStyleNames(i);
            // One extra button for the correct style. Example: 4 wrong styles give 5 buttons; if
            // rand is 2, buttons 0, 1, 3 and 4 get wrong styles and button 2 gets the correct one.
            // With no wrong styles there is a single button and rand is always 0.
            int numComponents = availableStyles.Count + 1;

            // Create new slot with relevant style names.
            mixAndMatchSlots[i] = new ComponentSlot();
			mixAndMatchSlots[i].slotButtons = new ButtonSuperclass[numComponents];
            mixAndMatchSlots[i].slotNumber = i;
            mixAndMatchSlots[i].buttonStyleNames = new List<string>();

            // Random.value may be exactly 1, so keep the index in range.
            int rand = Mathf.Min(Mathf.FloorToInt(UnityEngine.Random.value * numComponents), numComponents - 1);
            for (int j = 0; j < numComponents; j++)
            {
                if(rand == j)
                {
					mixAndMatchSlots[i].buttonStyleNames.Add(Facades<GameControllerFacade>.Instance.customerOrderInProgress.slotInfo[i]);
                }
                else
                {
                    // Each wrong style is drawn at random and removed, so no wrong style repeats
                    // within a slot, and the list holds exactly enough entries for the
                    // numComponents - 1 other positions.
                    int thisIndex = Mathf.Min(Mathf.FloorToInt(UnityEngine.Random.value * availableStyles.Count), availableStyles.Count - 1);
                    mixAndMatchSlots[i].buttonStyleNames.Add(availableStyles[thisIndex]);
                    availableStyles.RemoveAt(thisIndex);
                }
            }

			// Every slot gets onButtonPress as its press handler, so all slot buttons report back
			// to this screen.
			mixAndMatchSlots[i].init(skinPath, onButtonPress, this);
        }

		// Only the first slot is brought on here; later slots follow from slotMovedOut.
		mixAndMatchSlots[0].setVisible(true);
		mixAndMatchSlots[0].moveOnScreen(slotMovedIn);

        doDisplayScore = false;
        doDisplayHint = true;

        showHud(hudShown);

        hideSwoosh();
    }

    private void hudShown()
    {
        // Show first helper if required.
        if (helpFacade.needsHelp(HelpFacade.HINT))
        {
            // Shown once the HUD has finished appearing, and only if the hint help is still
            // needed.
            helpArrowHint.show();
        }
    }

    public override void hideScreen()
    {
       if (isVisible == false)
        {
            return;
        }

        // Set before the slots move off so any pending timer or move-out callback returns early.
        currentSlot = -1;
        base.hideScreen();

        for (int i = 0; i < mixAndMatchSlots.Length; i++)
        {
            mixAndMatchSlots[i].moveOffScreen(null);
        }

        hideHud();
        helpArrowHint.hide();
        helpArrowMixMatch.hide();
        // Turn this off so we don't see it during transition.
        doShowHintEffect = false;
    }

    // Used as a workaround for the mix and match game.
    public void hideScreenNotSwoosh()
    {
        if (isVisible == false)
        {
            return;
        }

        currentSlot = -1;
        base.hideScreen();

        for (int i = 0; i < mixAndMatchSlots.Length; i++)
        {
            mixAndMatchSlots[i].moveOffScreen(null);
        }

        // Hides only the score, where hideScreen hides the whole HUD.
        hideScore();

        helpArrowHint.hide();
        helpArrowMixMatch.hide();
        // Turn this off so we don't see it during transition.
        doShowHintEffect = false;
    }

    public override void onGUI()
    {
        if (isVisible == false)
        {
            return;
        }

        base.onGUI();

        if (mixAndMatchSlots == null)
        {
            return;
        }

        // Kept within onGUI for red flashes.
        if (hintFlashTimer > 0)
        {
            hintFlashTimer -= Time.deltaTime;
        }

        if (hintFlashTimer < 0)
        {
            hintFlashTimer = 0;
        }

        // The hint effect stays on while the timer is positive.
        doShowHintEffect = (hintFlashTimer > 0);

        for (int i = 0; i < mixAndMatchSlots.Length; i++)
        {
	        mixAndMatchSlots[i].onGUI();
        }

        // Show help arrows.
        helpArrowMixMatch.onGUI();
    }

    public override void update(int elapsedTime)
    {
        if (isVisible == false)
        {
            return;
        }

        base.update(elapsedTime);

        if (mixAndMatchSlots == null)
        {
            return;
        }

        for (int i = 0; i < mixAndMatchSlots.Length; i++)
        {
            mixAndMatchSlots[i].update();
        }
    }

    public void onTimerComplete()
    {
        if (currentSlot == -1)
        {
            return;
        }

        // The assignment also stores the result in isItemValid. On success all buttons in the slot
        // are locked and slotMovedOut is passed as the completion callback, which moves the game
        // on. On failure the slot stays open for another pick and the one-second flash restarts.
        if (isItemValid = checkIfItemValid(slotBeingChecked))
        {
            AnalyticsWrapper.Custom("Game Screen", "Ingredient Correct");
            playSuccessSound();
            mixAndMatchSlots[currentSlot].showSucess(slotBeingChecked, slotMovedOut);
            mixAndMatchSlots[currentSlot].setLocksOnAll(true);
        }
        else
        {
            AnalyticsWrapper.Custom("Game Screen", "Ingredient Wrong");
            playFailureSound();
            mixAndMatchSlots[currentSlot].showFail(slotBeingChecked);
			hintFlashTimer = 1;
            helpArrowHint.show();
        }
    }

    private void slotMovedIn()
    {
        // Places the mix-and-match arrow over the valid button. x is the group offset plus the
        // button's left edge plus half its width, minus 26, which is half of the arrow's 52-pixel
        // width, so the arrow is centred. y is the button's top. If several buttons are valid, the
        // last one wins.
        foreach (ButtonSuperclass btn in mixAndMatchSlots[currentSlot].slotButtons)
        {
            if (checkIfItemValid(btn.name))
            {
                helpArrowMixMatch.position = new Vector2 (
                    mixAndMatchSlots[currentSlot].buttonGroup.containingBox.x + btn.containingBox.x + btn.containingBox.width/2 - 26,
                    mixAndMatchSlots[currentSlot].buttonGroup.containingBox.y + btn.containingBox.y);
            }
        }

        // Show next helper if required.
        if (helpFacade.needsHelp(HelpFacade.MIX_AND_MATCH))
        {
            helpArrowMixMatch.show();
        }
    }

    private void slotMovedOut()
    {
        if (currentSlot == -1)
        {
            return;
        }

        // Example: with numSlots 3, finishing slot 2 makes currentSlot 3, which ends the game.
        currentSlot++;

        if (currentSlot >= numSlots)
        {
            Debug.Log("Mix and match complete at slot [" + (currentSlot - 1) + "]");

            currentSlot = -1;

            // MIX_AND_MATCH help is marked used only when every slot has been finished.
            helpFacade.usedHelp(HelpFacade.MIX_AND_MATCH);
            hideScreenNotSwoosh();
			Facades<GameControllerFacade>.Instance.mixAndMatchFinished();
            return;
        }

        Debug.Log("Moving on to slot [" + currentSlot + "]");

        mixAndMatchSlots[currentSlot].setVisible(true);
		mixAndMatchSlots[currentSlot].moveOnScreen(slotMovedIn);
    }

    private bool checkIfItemValid(string buttonName)
    {
        // The fifth character of the button name is read as a one-based slot digit; a '2' there
        // checks slot index 1. Names shorter than five characters make Substring throw, and a
        // non-digit makes Int32.Parse throw.
        int slotNumber = Int32.Parse(buttonName.Substring(4, 1));

        // A digit of 0 maps to no slot and counts as invalid.
        if (slotNumber <= 0)
        {
            return false;
        }

		bool isValid = Facades<GameControllerFacade>.Instance.isValidComponent(slotNumber - 1, buttonName);
        Debug.Log("Checking if [" + buttonName + "] is valid: [" + isValid + "]");
        return isValid;
    }

    public override void onButtonPress(ButtonSuperclass btnPressed)
    {
        playClickSound();

        switch(btnPressed.name)
        {
            case ("btnHint"):
			    AnalyticsWrapper.Custom("Game Screen", "Hint Button");

                // Pressing the hint hides the hint arrow and records the HINT help as used.
                helpArrowHint.hide();
                helpFacade.usedHelp(HelpFacade.HINT);

			    Facades<GameControllerFacade>.Instance.showHintClicked();

                dispatchEvent("cafe.hintStart");
                break;
            // Any button other than btnHint is treated as a slot choice.
            default:
                slotBeingChecked = btnPressed.name;
                // The choice is only judged when the timer ends, in onTimerComplete; pressing the
                // correct button only hides the help arrow right away.
                mixAndMatchSlots[currentSlot].startTimer(slotBeingChecked, Facades<GameControllerFacade>.Instance.selectionTime, onTimerComplete);

                if (checkIfItemValid(slotBeingChecked))
                {
                    helpArrowMixMatch.hide();
                }
                break;
        }
    }
}
