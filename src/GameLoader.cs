/*
 * Draws a 497×158 logo label centred on screen on each GUI pass, using the assigned skin's
 * DUG_logo style.
 */
using UnityEngine;

public class GameLoader : MonoBehaviour
{
	
	public GUISkin mySkin;
	
	void OnGUI()
	{
		Vector2 logoSize = new Vector2(497,158);
		Rect thisRect = new Rect(Screen.width/2 - logoSize.x/2,Screen.height/2 - logoSize.y/2,logoSize.x,logoSize.y);
		GUI.skin = mySkin;
		GUI.Label(thisRect,"","DUG_logo");
	}
}
