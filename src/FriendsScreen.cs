/*
 * Builds and drives a game HUD screen. init creates the swoosh, action, score, timer, timer-icon
 * and event groups offscreen, along with their buttons and pulse animations. Later calls tween
 * those groups between paired ONSCREEN and OFFSCREEN rects at tweenSpeed. Events arriving through
 * receiveEvent set the doDisplay flags and trigger moves, while onGUI reapplies those flags every
 * pass, so the flags decide what stays shown. Each update turns B, N and H key releases into
 * button presses, copies the player score into the number display and steps the timer animation
 * from game progress.
 */
using UnityEngine;
using DeepThought;

public class FriendsScreen : ScreenSuperclass
{

	public static string SCREEN_NAME = "friendsScreen";
	public static string SKIN_PATH = "prototypes.additionalAssets.DefaultGUISkin";

	/// <summary>
	/// Pixel sizes for the bottom buttons; btnOffset is the gap that the buttons and the timer keep
	/// from their nearest screen edges.
	/// </summary>
	protected const int btnWidth = 133;
	protected const int btnHeight = 111;
	protected const int btnOffset = 10;
	/// <summary>
	/// Set in init from integer division of the screen size, so an odd width such as 1025 gives
	/// 512, not 512.5.
	/// </summary>
	protected float centreX;
	protected float centerY;

	protected AnimatedComponentGroup timerGrp;
	/// <summary>
	/// The pulse overlays' visibility follows doShowScoreEffect in onGUI and doShowHintEffect in
	/// update, so set those flags instead of calling setVisiblity on them.
	/// </summary>
	protected AnimatedComponentGroup btnScoreEffect;
	protected AnimatedComponentGroup btnHintEffect;

	protected ComponentGroup actionGrp;
	protected ComponentGroup swooshGrp;
	protected ComponentGroup scoreGrp;
	protected ComponentGroup timerIconGrp;
	protected ComponentGroup eventGrp;

	protected ButtonSuperclass btnSubmit;
	protected ButtonSuperclass btnBack;
	protected ButtonSuperclass btnScore;
	protected ButtonSuperclass btnHint;
	protected ButtonSuperclass btnKeypress;
	protected ButtonSuperclass btnAudio;
	protected ButtonSuperclass btnTimerIcon;

	protected NumberComponent scoreNumber;

	protected FriendsGameSceneFacade gameSceneFacade;
	protected GameControllerFacade gameControllerFacade;
	protected PlayerDataFacade playerDataFacade;
	protected AudioFacade audioFacade;
	protected HelpFacade helpFacade;

	/// <summary>
	/// onGUI reads these every pass and applies them to the matching buttons and groups; a
	/// visibility change made any other way lasts only until the next onGUI.
	/// </summary>
	protected bool doDisplaySubmit;
	protected bool doDisplayBack;
	protected bool doDisplayTimer;
	protected bool doDisplayHint;
	protected bool doDisplayScore;

	protected bool lastFrameOverHud;

	protected bool doShowHintEffect;
	protected bool doShowScoreEffect;

	/// <summary>
	/// Passed as the speed argument to every move call in this class, so all HUD parts slide in
	/// step.
	/// </summary>
	protected float tweenSpeed = .4f;

	/// <summary>
	/// These rects are computed once, when the object is constructed, from the screen size at that
	/// moment, so a later resolution change does not move them. Each pair is an ONSCREEN target and
	/// an OFFSCREEN parking spot that the show and hide methods tween between.
	/// </summary>
	protected Rect swoosh_ONSCREEN = new Rect(-1, Screen.height - 130, Screen.width + 2, 152);
	protected Rect swoosh_OFFSCREEN = new Rect(-1, Screen.height + 10, Screen.width + 2, 152);

	protected Rect action_ONSCREEN = new Rect(0, 0, Screen.width, Screen.height);
	protected Rect action_OFFSCREEN = new Rect( 0, 200 , Screen.width, Screen.height);                                      

	protected Rect score_ONSCREEN = new Rect(0, 0, Screen.width, Screen.height);
	protected Rect score_OFFSCREEN = new Rect( 0, -200 , Screen.width, Screen.height ); 

	/// <summary>
	/// The timer sits in the top-right corner; OFFSCREEN keeps the same x and lifts it above the
	/// top edge, to y -190.
	/// </summary>
	protected Rect timer_ONSCREEN = new Rect( Screen.width - 128 - btnOffset, btnOffset, 127, 134 );
	protected Rect timer_OFFSCREEN = new Rect( Screen.width - 128 - btnOffset, -180 - btnOffset, 127, 134 );

	/// <summary>
	/// Must run before any event or frame reaches the screen, since every other method uses the
	/// groups and facades assigned here.
	/// </summary>
	public override void init ()
	{
		skinPath = SKIN_PATH;
		this.initChildren ();
		centreX = Screen.width / 2;
		centerY = Screen.height / 2;
		gameSceneFacade = Facades<FriendsGameSceneFacade>.Instance;
		gameControllerFacade = Facades<GameControllerFacade>.Instance;
		playerDataFacade = Facades<PlayerDataFacade>.Instance;
		audioFacade = Facades<DeepThought.AudioFacade>.Instance;
		helpFacade = Facades<HelpFacade>.Instance;
		
		int buttonSize = 190;
		int buttonSizeLandscape = 200;
		// The timer starts parked offscreen, stopped on frame 1 of its SHOW animation and hidden
		// until doDisplayTimer turns it on.
		timerGrp = createAnimation ("timerGrp", this.timer_OFFSCREEN, "DUG_empty", 30 ); 
		timerGrp.addAnimation(DeepThought.EAnimationState.SHOW, new Rect( 0, 0, 1016, 938 ), "DUG_timer", 50);
		timerGrp.goToAndStop( DeepThought.EAnimationState.SHOW, 1);
		timerGrp.setVisiblity(false);

		swooshGrp = createGroup ("swooshGrp", swoosh_OFFSCREEN, "DUG_swoosh"); 
		// bottom image
		swooshGrp.createAnimation("swooshLock", action_OFFSCREEN, "DUG_empty", 1).setVisiblity(false);
		
		actionGrp = createGroup ("actionGrp", action_OFFSCREEN, "DUG_empty");
		
		// top image
		scoreGrp = createGroup ("scoreGrp", score_OFFSCREEN, "DUG_empty"); 

		// minigame timer
		timerIconGrp = createGroup ("timerIconGrp", score_OFFSCREEN, "DUG_empty"); 
		// The timer icon and event groups start at the same offscreen rect as the score group;
		// eventGrp carries the finished callback of showHud and hideHud.
		eventGrp = createGroup ("eventGrp", score_OFFSCREEN, "DUG_empty"); 
		
		// The number display is added to this screen before its init call. Its area is then set to
		// the same rect as btnScore, so the value lines up over the score button.
		scoreNumber = new NumberComponent(); 
		this.addComponentGroup(scoreNumber);
		scoreNumber.init("moneyGrp", this, score_OFFSCREEN, SKIN_PATH, "DUG_empty");
		scoreNumber.area = new Rect( Screen.width - btnOffset - 127, btnOffset, 127, 134 );

		btnScoreEffect = createAnimation("btnScoreEffect", new Rect(Screen.width - buttonSize + 25, -25, buttonSize, buttonSizeLandscape), "DUG_empty", 18);
		btnScoreEffect.addAnimation(DeepThought.EAnimationState.SHOW, new Rect(0, 0, 570, 600), "DUG_BrickCountPulse", 9);
		btnScoreEffect.setVisiblity(false);
		doShowScoreEffect = false;
		doDisplayScore = true;
		
		// The score and timer icon buttons are created with a null handler and marked locked, so
		// they only display.
		btnScore = scoreGrp.createButton ("btnScore", new Rect( Screen.width - btnOffset - 127, btnOffset, 127, 134 ), "DUG_score", string.Empty, null); 
		btnScore.isLocked = true;
		
		btnTimerIcon = timerIconGrp.createButton ("btnTimerIcon", timer_ONSCREEN, "DUG_btnTimerIcon", string.Empty, null); 
		btnTimerIcon.isLocked = true;
		
		// All three of these buttons report to onButtonPress, which subclasses extend.
		btnBack = actionGrp.createButton ("btnBack", new Rect ( btnOffset, Screen.height - btnHeight - btnOffset, btnWidth, btnHeight ), "DUG_btnExit", string.Empty, onButtonPress); 
		btnSubmit = actionGrp.createButton ("btnSubmit", new Rect ( Screen.width - btnWidth - btnOffset, Screen.height - btnHeight - btnOffset, btnWidth, btnHeight ), "DUG_btnConfirm", string.Empty, onButtonPress); 
		btnHint = scoreGrp.createButton ("btnHint", new Rect (btnOffset, btnOffset, 127, 134 ), "DUG_btnHelp", string.Empty, onButtonPress);

		int heartBeatSize = 205, heartBeatSizeLandscape = 180;
		// The offset roughly centres the larger pulse on the hint button: the button's centre x is
		// 10 + 127/2 = 73.5, the pulse's is -27 + 205/2 = 75.5.
		btnHintEffect = createAnimation("btnHintEffect", new Rect( -27, -12, heartBeatSize, heartBeatSizeLandscape), "DUG_empty", 18);
		btnHintEffect.addAnimation(DeepThought.EAnimationState.SHOW, new Rect( 0, 0, 615, 540 ), "DUG_heartPulse", 9);
		btnHintEffect.setVisiblity(false);
		doShowHintEffect = false;

		// This hidden 1x1 button far off the screen is used only by update. Its name "-" means no
		// key is pending, and a key release renames it to a real button name so the press goes
		// through onButtonPress like a click.
		btnKeypress = scoreGrp.createButton( "-", new Rect (-1000, -1000, 1, 1), "DUG_empty", string.Empty, null); 
	}

	public delegate void ReturnFunction();

	/// <summary>
	/// Reads the "event" string and handles the HUD events it knows, then always passes the item on
	/// to the base; unknown names reach the base only.
	/// </summary>
	public override void receiveEvent (TreeItem eventTreeItem)
	{
		string eventName = eventTreeItem.getItem("event").Value.String;
		switch( eventName )
		{
		case "showScreen" :
			showScreen();
			break;
		case "showAction" :
			showAction();
			break;
		case "showHud" :
			showHud();
			break;
		case "hideHud":
			hideHud();
			break;
		// The submit events move the whole action group, so they show or hide back along with
		// submit.
		case "showSubmit" :
			showAction();
			break;
		case "hideSubmit" :
			hideAction();
			break;
		case "showScore" :
			showScore();
			break;
		case "hideScore" :
			hideScore();
			break;
		// Only visibility is switched here; the timer stays wherever it was last moved, and the
		// flag keeps onGUI from hiding it again.
		case "showTimer" :
			doDisplayTimer = true;
			timerGrp.setVisiblity( true );
			timerIconGrp.setVisiblity( true );
			break;
		case "showHint" :
			doDisplayHint = true;
			btnHint.setVisiblity( doDisplayHint );
			break;
		case "showScoreEffect" :
			doShowScoreEffect = true;
			if( btnScoreEffect != null )
				btnScoreEffect.goToAndPlay( EAnimationState.SHOW, 1 );
			break;
		case "hideScoreEffect" :
			doShowScoreEffect = false;
			break;
		// Cut-scene mode clears every doDisplay flag except submit. Submit is reskinned as a skip
		// button and brought in with the action group, while the score and swoosh slide out.
		case "showCutScene" :
			Debug.Log( "%%%%%%% %%%%%%%%%%%% %%%%%%%%%% %%%%%%%%%%% %%%%%%%%%% %%%%%%%%  ------   showCutScene" );
			hideScore();
			doDisplayBack = false;
			doDisplayTimer = false;
			doDisplayHint = false;
			doDisplayScore = false;
			gameSceneFacade.isCutSceneMode = true;
			doDisplaySubmit = true;
			setSkipButon();
			btnSubmit.setVisiblity( doDisplaySubmit );
			showAction();
			hideSwoosh();
			break;
		case "reset" :
			reset();
			break;

		}
		base.receiveEvent( eventTreeItem );
	}

	/// <summary>
	/// Runs the base first and does nothing else while the screen is hidden.
	/// </summary>
	public override void update (int elapsedTime)
	{
		base.update (elapsedTime);
		if (!isVisible)  {
			return;
		}

		// The else-if chain takes at most one key per frame, B before N before H.
		if ( Input.GetKeyUp(KeyCode.B) )
		{
			btnKeypress.name = "btnBack";
		}
		else if ( Input.GetKeyUp(KeyCode.N) )
		{
			btnKeypress.name = "btnSubmit";
		}
		else if ( Input.GetKeyUp(KeyCode.H) )
		{
			btnKeypress.name = "btnHint";
		}
		// A renamed keypress button is handled and reset to "-" in the same frame, so each key
		// release fires once.
		if( btnKeypress.name != "-" )
		{
			onButtonPress( btnKeypress );
			btnKeypress.name = "-";
		}
		
		scoreNumber.NumberValue = playerDataFacade.Score;
		
		// Maps progress 0..1 to a frame 0..50: for 0.37, FloorToInt(37.0) is 37, and integer
		// division by 2 gives 18.
		int minuteProgress = Mathf.FloorToInt( gameControllerFacade.gameTimeProgressAsDecimal * 100 ) / 2;
		if( timerGrp != null )
			timerGrp.goToAndStop( EAnimationState.SHOW, minuteProgress );
		
		if( scoreGrp != null )
		{
			// The hint pulse shows while the flag is set and the score group rests, so it stays over
			// the hint button.
			btnHintEffect.setVisiblity( doShowHintEffect && scoreGrp.currentMovementState == EMoveState.NONE );
		}
	}



	/// <summary>
	/// Calls the base first, then handles only the audio toggle, flipping mute and matching
	/// btnAudio's skin to the new state. Back, submit and hint presses also arrive here and fall
	/// through.
	/// </summary>
	public override void onButtonPress (ButtonSuperclass btnPressed)
	{
		base.onButtonPress (btnPressed);
		switch( btnPressed.name )
		{
		case "btnAudio":
			audioFacade.setMute(!audioFacade.isMute);
			btnAudio.setButtonSkin( (audioFacade.isMute) ? "DUG_btnAudioOff" : "DUG_btnAudioOn");
			break;
		}
	}
	
	/// <summary>
	/// Pushes each flag onto its button or group on every GUI pass while visible, which is why
	/// event handlers change the flags and not only the visibility.
	/// </summary>
	public override void onGUI ()
	{
		base.onGUI ();
		if ( !isVisible )  {
			return;
		}
		
		btnSubmit.setVisiblity( doDisplaySubmit );
		btnBack.setVisiblity( doDisplayBack );

		timerGrp.setVisiblity( doDisplayTimer );
		timerIconGrp.setVisiblity( doDisplayTimer );
		
		btnHint.setVisiblity( doDisplayHint );
		btnScore.setVisiblity( doDisplayScore );
		
		scoreNumber.setVisiblity( doDisplayScore );
		btnScoreEffect.setVisiblity( doShowScoreEffect );
	}
	
	/// <summary>
	/// The score pulse is shown only if its flag was already set; reset then clears that flag, so
	/// onGUI hides it on the next pass.
	/// </summary>
	public override void showScreen ()
	{
		base.showScreen ();
		
		btnScoreEffect.setVisiblity( doShowScoreEffect ) ;
		btnHintEffect.setVisiblity( false );
		
		reset();
		
		// set this to FALSE
		gameSceneFacade.isOverHUD = false;
	}
	
	public virtual void showHud()
	{
		showHud (null);	
	}
	
	/// <summary>
	/// The finished callback is attached only to eventGrp's move, which runs at the same tweenSpeed
	/// as the other groups. The audio button is shown only in the web player or the editor, and
	/// only when btnAudio has been assigned.
	/// </summary>
	public virtual void showHud(DisplayObject.ReturnFunction finishedFunction)
	{
		eventGrp.move( swoosh_ONSCREEN, tweenSpeed, finishedFunction );
		swooshGrp.move( swoosh_ONSCREEN, tweenSpeed );
		actionGrp.move( action_ONSCREEN, tweenSpeed );
		scoreGrp.move( score_ONSCREEN, tweenSpeed );
		scoreNumber.move( score_ONSCREEN, tweenSpeed );
		
		if (btnAudio != null) {
			btnAudio.setVisiblity(Application.isWebPlayer || Application.isEditor);
		}
	}

	public virtual void hideHud()
	{
		hideHud (null);
	}

	/// <summary>
	/// Also clears doShowHintEffect, so the hint pulse is not left behind when the HUD slides away.
	/// </summary>
	public virtual void hideHud(DisplayObject.ReturnFunction finishedFunction)
	{
		doShowHintEffect = false;
		eventGrp.move( swoosh_OFFSCREEN, tweenSpeed, finishedFunction );
		swooshGrp.move( swoosh_OFFSCREEN, tweenSpeed );
		actionGrp.move( action_OFFSCREEN, tweenSpeed );
		scoreGrp.move( score_OFFSCREEN, tweenSpeed );
		scoreNumber.move( score_OFFSCREEN, tweenSpeed );
	}
	
	
	public virtual void showAction()
	{
		actionGrp.move( action_ONSCREEN, tweenSpeed );
	}
	public virtual void hideAction()
	{
		doShowHintEffect = false;
		actionGrp.move( action_OFFSCREEN, tweenSpeed );
	}
	
	
	public virtual void showScore()
	{
		scoreGrp.move( score_ONSCREEN, tweenSpeed );
		scoreNumber.move( score_ONSCREEN, tweenSpeed );
	}
	public virtual void hideScore()
	{
		scoreGrp.move( score_OFFSCREEN, tweenSpeed );
		scoreNumber.move( score_OFFSCREEN, tweenSpeed );
	}	
	
	/// <summary>
	/// The icon group uses the full-screen score rects, while the timer uses the corner rects;
	/// btnTimerIcon was created at timer_ONSCREEN inside that group.
	/// </summary>
	public void showTimer()
	{
		timerGrp.move( timer_ONSCREEN, tweenSpeed );
		timerIconGrp.move( score_ONSCREEN, tweenSpeed );
	}
	
	public void hideTimer()
	{
		timerGrp.move( timer_OFFSCREEN, tweenSpeed );
		timerIconGrp.move( score_OFFSCREEN, tweenSpeed );
	}

	public void showSwoosh()
	{
		swooshGrp.move( swoosh_ONSCREEN, tweenSpeed );
	}
	
	public void hideSwoosh()
	{
		swooshGrp.move( swoosh_OFFSCREEN, tweenSpeed );
	}
	
	/// <summary>
	/// These setters only swap the skin of btnBack, btnSubmit or btnHint. The button keeps its
	/// name, so presses still arrive as btnBack, btnSubmit or btnHint whatever skin it shows.
	/// </summary>
	public void setBackButon()
	{
		btnBack.setButtonSkin( "DUG_btnBack" );
	}
	
	public void setExitButon()
	{
		btnBack.setButtonSkin( "DUG_btnExit" );
	}
	
	public void setSubmitButon()
	{
		btnSubmit.setButtonSkin( "DUG_btnConfirm" );
	}
	
    public void setSkipButon()
    {
        btnSubmit.setButtonSkin("DUG_btnSkip");
    }

	public void setSubmitButonDisabled()
	{
		btnSubmit.setButtonSkin( "DUG_btnConfirmDisabled" );
	}

	public void setPurchase()
	{
		btnSubmit.setButtonSkin( "DUG_btnPurchase" );
	}

	public void setPurchaseLocked()
	{
		btnSubmit.setButtonSkin( "DUG_btnPurchaseLocked" );
	}

	public void setItemLocked()
	{
		btnSubmit.setButtonSkin( "DUG_greenBtnLocked" );
	}

	public void setHelpButton()
	{
		btnBack.setButtonSkin( "DUG_btnHelp" );
	}
	
	public void setPlayButton()
	{
		btnSubmit.setButtonSkin( "DUG_btnPlay" );
	}

	public void setFreestyleButton()
	{
		btnBack.setButtonSkin( "DUG_btnFreestyle" );
	}

	public void setCustomiseButton()
	{
		btnBack.setButtonSkin( "CAF_btnCustomise" );
	}

	public void setUnlockCodeButton()
	{
		btnHint.setButtonSkin( "DUG_btnUnlockCode" );
	}

	/// <summary>
	/// Stops the timer on frame 1 and clears both pulse flags. It then assigns the offscreen rects
	/// straight to containingBox for the score, number and action parts instead of tweening them,
	/// so the next show slides them in from outside. The swoosh, timer and event groups are left
	/// where they are.
	/// </summary>
	protected virtual void reset()
	{
		if( timerGrp != null )
			timerGrp.goToAndStop( EAnimationState.SHOW, 1 );

		doShowScoreEffect = false;
		doShowHintEffect = false;
		
		scoreGrp.containingBox = score_OFFSCREEN;
		scoreNumber.containingBox = score_OFFSCREEN;
		actionGrp.containingBox = action_OFFSCREEN;
	}

	/// <summary>
	/// Each helper plays one effect by key through the audio facade; the click and swoosh helpers
	/// use the piece keys shown.
	/// </summary>
	protected void playGameStartSound()
	{
		audioFacade.PlaySFX("game_start");
	}
	protected void playTransitionSound()
	{
		audioFacade.PlaySFX("button_transition");
	}
	protected void playRolloverSound()
	{
		audioFacade.PlaySFX("button_rollover");
	}
	protected void playCashSound()
	{
		audioFacade.PlaySFX("cash");
	}
	protected void playSuccessSound()
	{
		audioFacade.PlaySFX("success");
	}
	protected void playFailureSound()
	{
		audioFacade.PlaySFX("failure");
	}
	
	protected void playClickSound()
	{
		audioFacade.PlaySFX("attach_piece");
	}

	protected void playSwooshSound()
	{
		audioFacade.PlaySFX("rotate_piece");
	}

	
}
