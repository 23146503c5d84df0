using System;
using System.Collections.Generic;
using UnityEngine;
using DeepThought;
/// <summary>
/// One row of ingredient buttons with its own pick timer and tick/cross effects. slotButtons and
/// buttonStyleNames must be assigned, with at least as many names as buttons, before init runs.
/// </summary>
public class ComponentSlot
{
	
	private const string CROSS_STYLE_NAME = "CAF_cross";
	private const string TICK_STYLE_NAME = "CAF_tick";
	private const string BUTTON_STYLE_NAME = "CAF_IngredientButton";
	private const string BLANK_STYLE_NAME = "DUG_empty";
	private const string TIMER_STYLE_NAME = "CAF_SelectTimer";
	private const string BACKGROUND_STYLE_NAME = "DUG_empty";

	public static Vector2 CROSS_SIZE = new Vector2(75, 74);
	public static Vector2 TICK_SIZE = new Vector2(92, 74);
	public static Vector2 BUTTON_SIZE = new Vector2(134, 134);
	public static float CROSS_TIME = 1.4f;
	public static float TICK_TIME = 1.4f;
	/// <summary>
	/// Spreads six buttons across the screen width with five equal gaps, e.g. a 1024-wide screen
	/// gives (1024 - 804) / 5 = 44 px per gap. Any other button count leaves the row unevenly
	/// filled.
	/// </summary>
	public static float BUTTON_GAP = (Screen.width-(ComponentSlot.BUTTON_SIZE.x*6))/5;
	public static float BACKGROUND_ALPHA = 0.5f;
	
		
	public ButtonSuperclass[] slotButtons;
	public List<string> buttonStyleNames;
	private List<int> failedButtons;
	protected float tweenSpeed = 0.4f;
	
	private AnimatedComponentGroup timerGroup;
	public ComponentGroup buttonGroup;
	public ComponentGroup overlayGroup;
	public string mixType;
	public int buttonIdx = -1;
	public int tickIdx, crossIdx;
	public int slotNumber;
	private Vector2 tickCurrentSize = Vector2.zero;
	private Vector2 crossCurrentSize = Vector2.zero;
	private Rect positionOnScreen, positionOffScreenStart, positionOffScreenEnd;
	private float tickTimer, crossTimer;
	private float duration;
	private float timer;
	private bool doneMoveOut;
	private DisplayObject.ReturnFunction returnFunctionOnTimerFinish, returnFunctionOnMoveOut, returnFunctionOnMoveOn;
	
	public void init(string skinPath, ButtonSuperclass.ClickReturnFunction onButtonPress, ScreenSuperclass screen){
		
		failedButtons = new List<int>();
		
		float screenWidth = Screen.width;
		// The row starts one screen width to the left and slides in. It leaves by dropping one
		// button height below the bottom edge.
		positionOffScreenStart  = new Rect(-screenWidth, Screen.height-ComponentSlot.BUTTON_SIZE.y, screenWidth, ComponentSlot.BUTTON_SIZE.y );
		positionOnScreen 		= new Rect(0, Screen.height-ComponentSlot.BUTTON_SIZE.y, screenWidth, ComponentSlot.BUTTON_SIZE.y);
		positionOffScreenEnd 	= new Rect(0, Screen.height+ComponentSlot.BUTTON_SIZE.y, screenWidth, ComponentSlot.BUTTON_SIZE.y );
		
		// mixType is built from slotNumber at this point, so slotNumber must be set before init is
		// called.
		mixType = "slot"+this.slotNumber;
		
		//Get the order skin path
		string orderSkinPath = DeepThought.Facades<GameControllerFacade>.Instance.getCurrentOrderSkinLocation();
		
		//Create timer
		timerGroup = new AnimatedComponentGroup();
		timerGroup.parentScreen = screen;
		timerGroup.init("timer", new Rect(0, 0, BUTTON_SIZE.x, BUTTON_SIZE.y), string.Empty,  skinPath, BLANK_STYLE_NAME);
		timerGroup.changeFPS(1);
		// The timer strip is 100 frames held at one frame per second. onGUI picks the frame
		// directly from the elapsed fraction instead of letting it play.
		timerGroup.addAnimation(EAnimationState.STOP_AT_END, new Rect(0, 0, BUTTON_SIZE.x * 10, BUTTON_SIZE.y * 10), TIMER_STYLE_NAME, 100);
		
		//Create button group
		buttonGroup = new ComponentGroup();
		buttonGroup.parentScreen = screen;
		buttonGroup.init("ComponentSlot", this.positionOffScreenStart,  string.Empty,  skinPath, BLANK_STYLE_NAME);
		
		//Create overlay group
		overlayGroup = new ComponentGroup();
		overlayGroup.parentScreen = screen;
		overlayGroup.init("OverlaySlot", this.positionOffScreenStart, string.Empty,  skinPath, BLANK_STYLE_NAME);
		
		for(int i = 0; i < this.slotButtons.Length; i++)
		{
			//Create the button
			this.slotButtons[i] = new ButtonSuperclass();
			this.slotButtons[i].parentScreen = screen;
			this.slotButtons[i].init(this.buttonStyleNames[i], new Rect(i*ComponentSlot.BUTTON_SIZE.x+i*ComponentSlot.BUTTON_GAP, 0, ComponentSlot.BUTTON_SIZE.x, ComponentSlot.BUTTON_SIZE.y), string.Empty, skinPath, ComponentSlot.BUTTON_STYLE_NAME);
			// Buttons stay locked until the slide-in finishes; moveOnScreenComplete unlocks them.
			this.slotButtons[i].setLock(true);
			this.buttonGroup.addButton(this.slotButtons[i]);
			
			
			//Create a Overlay for this button
			ComponentGroup buttonOverlayGroup = new ComponentGroup();
			buttonOverlayGroup.parentScreen = screen;
			// Each overlay takes the button's rect and the order skin, so the ingredient picture
			// sits over its button and moves with overlayGroup.
			buttonOverlayGroup.init("Overlay", this.slotButtons[i].containingBox, string.Empty, orderSkinPath, buttonStyleNames[i] + "_Button");
			Debug.Log("--------------" + buttonStyleNames[i]);
			
			buttonOverlayGroup.skinPath = orderSkinPath;
			
			this.overlayGroup.addDisplayObject(buttonOverlayGroup);
		}
		
	}
	
	public void moveOnScreen(DisplayObject.ReturnFunction _returnFunctionOnMoveOn){
		returnFunctionOnMoveOn = _returnFunctionOnMoveOn;
		Debug.Log("Group ["+slotNumber+"] moving on screen");
		buttonGroup.move(positionOnScreen, tweenSpeed, moveOnScreenComplete);
		overlayGroup.move(positionOnScreen, tweenSpeed);
	}
	
	private void moveOnScreenComplete()
	{
		if(returnFunctionOnMoveOn != null)
		{
			returnFunctionOnMoveOn();
		}
		Debug.Log("Group ["+slotNumber+"] on screen");
		// The move-on callback runs before the buttons are unlocked, so the callback still sees
		// every button locked.
		setLocksOnAll(false);
	}
	
	public void moveOffScreen(DisplayObject.ReturnFunction returnFunctionOnMoveOut){
		buttonGroup.move(positionOffScreenEnd, tweenSpeed, returnFunctionOnMoveOut);
		overlayGroup.move(positionOffScreenEnd, tweenSpeed);
		setLocksOnAll(true);
		// This flag is never cleared, so update starts the move-out at most once per slot
		// instance.
		doneMoveOut = true;
	}
	
	public void setLocksOnAll(bool doLock){
		for(int i = 0; i < slotButtons.Length; i++){
			// Buttons in failedButtons stay locked for good, whatever doLock is. Any later unlock
			// skips them.
			if(!failedButtons.Contains(i)){
				slotButtons[i].setLock(doLock);
			}
		}
	}
		
	public void startTimer(string buttonName, float time, DisplayObject.ReturnFunction returnFunctionOnTimerFinish){
		// If no button has this name, the method returns without locking anything, and the timer
		// and callback are left as they were.
		buttonIdx = -1;
		//Find the button who is being pressed
		for(int i = 0; i < slotButtons.Length; i++){
			if(this.slotButtons[i].name == buttonName){
				buttonIdx = i;
				break;
			}
		}
		
		if(buttonIdx == -1)
		{
			return;
		}
		
		//Lock All buttons
		setLocksOnAll(true);
		
		//Save a return function for later when the timer completed
		this.returnFunctionOnTimerFinish = returnFunctionOnTimerFinish;
		
		//Save the duration
		this.duration = time;
		//Start the timer
		this.timer = time;
	}
	
	public void setVisible(bool isVisible){
		buttonGroup.setVisiblity(isVisible);
		overlayGroup.setVisiblity(isVisible);
		timerGroup.setVisiblity(isVisible);
	}
	
	public void showSucess(string btnName, DisplayObject.ReturnFunction returnFunctionOnMoveOut)
	{
		this.returnFunctionOnMoveOut = returnFunctionOnMoveOut;
		//Start the correct tick
		
		//Find the Tick button who is being pressed
		for(int i = 0; i < slotButtons.Length; i++){
			if(this.slotButtons[i].name == btnName){
				// Unlike showFail there is no break, so if names repeat the last match wins. With
				// no match the tick never starts and the row never moves out.
				this.tickIdx = i;
				this.tickTimer = ComponentSlot.TICK_TIME;
			}
		}
	}
	
	public void showFail(string btnName)
	{
		//Start the correct Cross
		//Find the Cross button who is being pressed
		for(int i = 0; i < slotButtons.Length; i++){
			if(this.slotButtons[i].name == btnName){
				//Lock this button
				this.slotButtons[i].setLock(true);
				//Add it to the list of failed buttons
				this.failedButtons.Add(i);
				
				this.crossIdx = i;
				this.crossTimer = ComponentSlot.CROSS_TIME;
				break;
			}
		}
	}
	
	public void onGUI(){
		//Save the current GUI Skin Lcoation
		this.buttonGroup.onGUI();
		GUISkin guiSkin = GUI.skin;
		
		//Start a GUI group
		if(this.timer > 0)
		{
			// The fraction of time used so far, 0 to 1. For example, 0.75 s left of 3 s gives
			// frame 75.
			float percent = 1 - Mathf.Max(0, this.timer/this.duration);
			//Position the Timer
			GUI.BeginGroup(buttonGroup.containingBox);
			// Drawn inside the button group, so the button's local rect is enough to lay the timer
			// over the pressed button.
			this.timerGroup.containingBox =  slotButtons[buttonIdx].containingBox;
			this.timerGroup.goToAndStop(EAnimationState.STOP_AT_END, Mathf.FloorToInt(percent*100));
			this.timerGroup.onGUI();
			GUI.EndGroup();
		}
		
		this.overlayGroup.onGUI();
		
		if(crossTimer > 0)
		{
			//------ GET A RECT OF THE CORRECT SIZE FOR THE CROSS
			//Start with the position of the button this is corresponds to
			Rect boundingBox = new Rect(this.slotButtons[crossIdx].containingBox.x, this.slotButtons[crossIdx].containingBox.y, this.slotButtons[crossIdx].containingBox.width, this.slotButtons[crossIdx].containingBox.height);
			//Swap the orginal center pos for the new center pos
			boundingBox.x += ComponentSlot.BUTTON_SIZE.x/2 - this.crossCurrentSize.x/2;
			boundingBox.y += ComponentSlot.BUTTON_SIZE.y/2 - this.crossCurrentSize.y/2;
			//And the correct Size
			boundingBox.width = this.crossCurrentSize.x;
			boundingBox.height = this.crossCurrentSize.y;
			//------ RESET GUISKINS AND BEGIN GROUP
			GUI.skin = guiSkin;
			GUI.BeginGroup(this.buttonGroup.containingBox);
			//------ DRAW THE CROSS LABEL
			GUI.Label(boundingBox, string.Empty, ComponentSlot.CROSS_STYLE_NAME);
			//------ RESET THE GROUPS
			GUI.EndGroup();
		}
		
		if(tickTimer > 0)
		{
			//------ GET A RECT OF THE CORRECT SIZE FOR THE TICK
			//Start with the position of the button this is corresponds to
			Rect boundingBox = new Rect(this.slotButtons[tickIdx].containingBox.x, this.slotButtons[tickIdx].containingBox.y, this.slotButtons[tickIdx].containingBox.width, this.slotButtons[tickIdx].containingBox.height);
			//Swap the orginal center pos for the new center pos
			boundingBox.x += ComponentSlot.BUTTON_SIZE.x/2 - this.tickCurrentSize.x/2;
			boundingBox.y += ComponentSlot.BUTTON_SIZE.y/2 - this.tickCurrentSize.y/2;
			//And the correct Size
			boundingBox.width = this.tickCurrentSize.x;
			boundingBox.height = this.tickCurrentSize.y;
			//------ RESET GUISKINS AND BEGIN GROUP
			GUI.skin = guiSkin;
			GUI.BeginGroup(this.buttonGroup.containingBox);
			//------ DRAW THE TICK LABEL
			GUI.Label(boundingBox, string.Empty, TICK_STYLE_NAME);
			//------ RESET THE GROUPS
			GUI.EndGroup();
		}
	}
	
	public void update(){
		if(this.timer > 0)
		{
			this.timer -= Time.deltaTime;
			// Buttons are unlocked before the callback runs, so the callback can lock them again.
			if(this.timer <= 0)
			{
				//Unlock All Buttons buttons
				setLocksOnAll(false);
				if(returnFunctionOnTimerFinish != null)
				{
					returnFunctionOnTimerFinish();
				}
			}
		}
		
		if(crossTimer > 0)
		{
			crossTimer -= Time.deltaTime;
			// The cross grows over the first 30% of CROSS_TIME, holds full size until 66.6%, then
			// shrinks back to zero.
			float percent = 1 - this.crossTimer/CROSS_TIME;
			if(percent < 0.3f)
			{
				// 3.333 * 120 maps 0 to 0.3 onto 0 to 120 degrees. Multiplying by 1.154 (about
				// 1/sin 60) makes it end at full size, after peaking near 1.15x at 90 degrees.
				crossCurrentSize =  CROSS_SIZE * (Mathf.Sin(percent*3.333f*120*Mathf.Deg2Rad))*1.154f; 
			}
			else if(percent < 0.666f)
			{
				crossCurrentSize =  CROSS_SIZE;
			}
			else
			{
				// Goes from sin 90 = 1 at 66.6% down to roughly sin 0 at the end, so the icon
				// shrinks to nothing.
				crossCurrentSize =  CROSS_SIZE * (Mathf.Sin((90-((percent-0.666f)*3)*90)*Mathf.Deg2Rad));
			}
		}
		
		if(tickTimer > 0)
		{
			tickTimer -= Time.deltaTime;
			float percent = 1 - this.tickTimer/TICK_TIME;
			if(percent < 0.3f)
			{
				tickCurrentSize =  TICK_SIZE * (Mathf.Sin(percent*3.333f*120*Mathf.Deg2Rad))*1.154f; 
			}
			else if(percent < 0.666f)
			{
				tickCurrentSize =  TICK_SIZE;
			}
			else
			{
				// The move-off starts as the tick begins to shrink, so the row slides out while
				// the tick fades.
				if(!this.doneMoveOut)
				{
					moveOffScreen(returnFunctionOnMoveOut);
				}
				tickCurrentSize =  TICK_SIZE * (Mathf.Sin((90-((percent-0.666f)*3)*90)*Mathf.Deg2Rad));
			}
		} 
		
		this.buttonGroup.update();
		this.overlayGroup.update();
	}
	
}
