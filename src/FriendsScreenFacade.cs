/*
 * Top-level screen facade. It handles changeScreen by optionally hiding every screen and then
 * showing the named one, and forwards startUpMode and reset to each child screen. On every GUI
 * pass it draws a mute toggle in the top-right corner.
 */
using UnityEngine;
using DeepThought;

public class FriendsScreenFacade : ScreenFacade
{

    private const string MUTE_STYLE_NAME="DUG_btnAudioOn";
	private const string UNMUTE_STYLE_NAME="DUG_btnAudioOff";
	
	/// <summary>
	/// A 46-pixel square 10 pixels in from the right edge, fixed when the type is initialised.
	/// </summary>
	private static Rect muteRect = new Rect( (Screen.width-46-10), 0,46,46);
	
	public override void receiveEvent (TreeItem eventTreeItem)
	{
		string eventName = eventTreeItem.getItem("event").Value.String;
		switch( eventName )
		{
		case "changeScreen":
			string screenName = eventTreeItem.getItem ("screen").Value.String;
			TreeItem screenItem = getItem (screenName);
			
			// hideAll is honoured only when the target screen exists, yet showScreen is called
			// with the name either way.
			if (screenItem != null && eventTreeItem.getItem ("hideAll") != null && eventTreeItem.getItem ("hideAll").Value.Bool) {
				hideAll ();
			}

			showScreen (screenName);
			break;
		case "startUpMode": 
			foreach (TreeItem item in items) {
				ScreenSuperclass screen = (item as ScreenSuperclass);
				screen.receiveEvent (eventTreeItem);
			}
			break;
		case "reset": 
			foreach (TreeItem item in items) {
				ScreenSuperclass screen = (item as ScreenSuperclass);
				screen.receiveEvent (eventTreeItem);
			}
			break;
		case "initLocalisation":
			initLocalisation ();
			break;
		}
		base.receiveEvent( eventTreeItem );
	}
	
	public override void onGUI ()
	{
		
		base.onGUI ();
		
		GUI.skin = FacadeManager.Instance.getItem( defaultSkinPath ).Value.GUISkin;
		
		if( GUI.Button(muteRect, string.Empty, Facades<AudioFacade>.Instance.isMute ? UNMUTE_STYLE_NAME : MUTE_STYLE_NAME) )
		{
			Facades< AudioFacade >.Instance.isMute = !Facades< AudioFacade >.Instance.isMute;
		}
		
	}
	
}
