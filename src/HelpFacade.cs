/*
 * Records which help prompts, named by the string constants, the player has already used, so
 * needsHelp reports a prompt as needed only until usedHelp records it. The list is saved as
 * comma-separated text inside a helpFacade element and restored by splitting.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using DeepThought;

public class HelpFacade : TreeItem {

	public static string MAIN_MENU_PLAY = "MAIN_MENU_PLAY";
	public static string MAIN_MENU_CUSTOM = "MAIN_MENU_CUSTOM";
	public static string CUSTOMER_CLICK = "CUSTOMER_CLICK";
	public static string MIX_AND_MATCH = "MIX_AND_MATCH";
	public static string HINT = "HINT";
	public static string MINI_GAME_ICECREAMS = "MINI_GAME_ICECREAMS";
	public static string MINI_GAME_CAKES = "MINI_GAME_CAKES";
	public static string MINI_GAME_MILKSHAKES = "MINI_GAME_MILKSHAKES";
	
	private List<string> help;
	
	public override void init ()
	{
		base.init ();
		
		help = new List<string>();
	}
	
	public void usedHelp(string helpUsed) {
		
		if (help.Contains(helpUsed))
			return;
		
		help.Add(helpUsed);
		
	}
	
	public bool needsHelp(string helpUsed) {
		
		if (help.Contains(helpUsed))
			return false;
		return true;
		
	}
	
	public string xmlSaveString() {
		
		string saveString = "<helpFacade>";
		
		foreach(string helpUsed in help) {
			saveString += helpUsed + ",";
		}
		
		if (saveString.Length > 0 && saveString.Substring(saveString.Length - 1) == ",")
			saveString = saveString.Substring(0, saveString.Length - 1);
		saveString += "</helpFacade>";
		
		return saveString;
		
	}
	
	public void loadString(string loadString) {
		
		// Replaces the whole list, and every comma-separated piece of the given string becomes an
		// entry, duplicates included.
		help = new List<string>(loadString.Split(','));
		
	}
	
	
}
