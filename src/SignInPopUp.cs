/*
 * A sign-in pop-up that, when shown, resets and brings up the HUD with score, back and submit
 * enabled.
 */
using DeepThought;
using UnityEngine;

public class SignInPopUp : FriendsScreen
{
	public SignInPopUp()
	{
   	}
	
	public override void init() 
	{
		screenName = "SignInPopUp";
		
		base.init();
	}
	
	public override void showScreen() 
	{
		base.showScreen();
		
		reset();

		doDisplayScore = true;
		doDisplayBack = true;
		doDisplaySubmit = true;
		
		showHud();
	}
}
