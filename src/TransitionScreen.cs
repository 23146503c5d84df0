/*
 * A full-screen fade overlay for scene transitions. Events set the colour and the target, update
 * moves fadeAlpha toward targetAlpha, and onGUI draws the texture whenever it is not fully clear.
 * fadeAlpha 1 means clear and 0 means opaque, because the drawn alpha is 1 - fadeAlpha. Reaching
 * opaque dispatches Global.sceneTransitionMidway and reaching clear dispatches
 * Global.sceneTransitionComplete, except during an early fade.
 */
using DeepThought;
using System;
using UnityEngine;


public class TransitionScreen : ScreenSuperclass
{
	private float fadeTime = 2;
	private float fadeAlpha = 1;
	private float targetAlpha = 1;
	private Texture2D fadeTexture;
	
	private Color fadeColour = new Color(0/255f, 0/255f, 0/255f);
	
	string myText = "asdasdasd";
	
	private bool isEarlyFade;
	
	public TransitionScreen()
	{
   	}
	
	public override void init() 
	{
		base.init();
		
		fadeTexture = new Texture2D(1, 1);
		fadeTexture.SetPixel(1, 1, Color.black);
		fadeTexture.Apply();
	}
	
	public override void showScreen() 
	{
		base.showScreen();
		
		targetAlpha = 0;
		isEarlyFade = false;
	}
	
	public override void hideScreen() 
	{
		base.hideScreen();
		
		targetAlpha = 1;
		isEarlyFade = false;
	}
	
	public override void receiveEvent(TreeItem eventTreeItem)
	{
		switch (eventTreeItem.getItem("event").Value.String) 
		{
			case("earlyFade"):
				showScreen();
				// Set after showScreen, which clears it, so this fade ends without dispatching any
				// event.
				isEarlyFade = true;
				break;
			
			case("setToBlack"):
			// Jumps straight to opaque; update then fades toward whatever targetAlpha holds.
			fadeAlpha = 0;
			fadeColour = new Color(0 / 255f, 0 / 255f, 0 / 255f);
			break;
			case("fadeToBlack"):
				fadeColour = new Color(0 / 255f, 0 / 255f, 0 / 255f);
				showScreen();
				break;
			case("fadeToWhite"):
				fadeColour = new Color(1, 1, 1);
				showScreen();
				break;
			case("fadeIn"):
				targetAlpha = 1;
				break;
		}
		
		base.receiveEvent(eventTreeItem);
	}
	
	public override void update(int elapsedTime) 
	{
		base.update(elapsedTime);
		
		if (fadeAlpha != targetAlpha) 
		{
			float timeFactor = (fadeAlpha > targetAlpha ? -1 : 1);
			
			// With fadeTime 2, each frame moves by deltaTime / 2, so a full fade takes two
			// seconds. Stepping past 0 or 1 snaps to the target in targetAlphaReached.
			fadeAlpha += ((timeFactor * Time.deltaTime) / fadeTime);
			
			if ((fadeAlpha < 0 && timeFactor == -1) || (fadeAlpha > 1 && timeFactor == 1)) 
			{
				targetAlphaReached();
			}
			
			fadeColour.a = 1 - fadeAlpha;
			fadeTexture.SetPixel(1, 1, fadeColour);
			fadeTexture.Apply();
		}
	}
	
	private void targetAlphaReached() 
	{
		fadeAlpha = targetAlpha;
		
		if (isEarlyFade == true) 
		{
			return;
		}
		
		if (fadeAlpha == 0) 
		{
			dispatchEvent ("Global.sceneTransitionMidway");
		} 
		else
		{
			dispatchEvent ("Global.sceneTransitionComplete");
		}
	}
	
	public override void onGUI() 
	{
		base.onGUI();
		
		if (fadeAlpha < 1) 
		{
			// Drawn one pixel beyond each screen edge.
			GUI.DrawTexture(new Rect(-1, -1, Screen.width + 2, Screen.height + 2), fadeTexture, ScaleMode.StretchToFill, true);
		}
		
	}
}
