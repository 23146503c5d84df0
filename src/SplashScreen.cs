/*
 * Shows a centred logo until a hideLogo event arrives. The next update then tweens the splash
 * group out, and when that tween ends it dispatches cafe.showMainMenu and hides the screen.
 */
using DeepThought;
using System;
using UnityEngine;


public class SplashScreen : FriendsScreen
{
	private Rect screenSize = new Rect(0, 0, Screen.width, Screen.height);
	static Vector2 logoSize = new Vector2(497, 158);

	private Rect friendsLogoRect;

	private ComponentGroup splashGroup;

	private bool isHudReady;

	private bool isStarted;

	public SplashScreen()
	{
   	}
	
	public override void init() 
	{
		base.init();

		// Centred on centreX and centerY; for the 497 by 158 logo the left edge is centreX -
		// 248.5.
		friendsLogoRect = new Rect(centreX - logoSize.x/2, centerY - logoSize.y/2, logoSize.x, logoSize.y);
		
		screenName = "SplashScreen";
		
		splashGroup = createGroup("splashGroup", screenSize, "DUG_empty");

		splashGroup.createGroup("friendsLogo", friendsLogoRect, "DUG_logo");

	}


	public override void receiveEvent(TreeItem eventTreeItem)
	{
		switch (eventTreeItem.getItem("event").Value.String) 
		{
			case("hideLogo"):
				// Only a flag is set here; the hide itself runs on the next update.
				isHudReady = true;
				break;
		}
		
		base.receiveEvent(eventTreeItem);
	}
	
	public override void hideScreen()
	{
		splashGroup.move(screenSize, tweenSpeed, hideComplete, 0);
	}
	
	private void hideComplete() 
	{
		dispatchEvent("cafe.showMainMenu");
		base.hideScreen();
	}
	
	
	
	public override void update(int elapsedTime) 
	{
		base.update(elapsedTime);
		
		if (isVisible == false)
		{
			return;
		}
		
		if (isStarted == false)
		{
			isStarted = true;
		}

		if (isHudReady == true) 
		{
			isHudReady = false;
			hideScreen();
		}
	}

}
