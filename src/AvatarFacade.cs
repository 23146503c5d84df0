using UnityEngine;
using System.Collections.Generic;
using DeepThought;

/// <summary>
/// The avatars (children of "avatars"), the skin and eye palettes, and a colour palette per body
/// part reel (children of "bodyPartColours", in reel order).
/// </summary>
public class AvatarFacade : TreeItem {

	public ColorPalette skinPalette;
	public ColorPalette eyePalette;
	
	private List<AvatarItem> avatars;
	private List<ColorPalette> bodyPartColours;
	
	public override void init ()
	{
		base.init ();
		
		avatars = new List<AvatarItem>();
		foreach(TreeItem avatar in getItem("avatars").items) {
			avatars.Add((AvatarItem)avatar);
		}
		
		skinPalette = (ColorPalette)getItem("skinPalette");
		eyePalette = (ColorPalette)getItem("eyePalette");
		
		bodyPartColours = new List<ColorPalette>();
		foreach(TreeItem palette in getItem("bodyPartColours").items) {
			bodyPartColours.Add((ColorPalette)palette);
		}
	}
	
	public AvatarItem this[string avatarName] {
		get {
			return avatars.Find(avatar => avatar.avatarName == avatarName);
		}
	}
	
	/// <summary>
	/// An avatar of a name already held replaces it, so loaded avatars win over templates.
	/// </summary>
	public void addAvatar(AvatarItem avatarItem) {
		int idx = avatars.FindIndex(avatar => avatar.avatarName == avatarItem.avatarName);
		if (idx >= 0) {
			avatars[idx] = avatarItem;
		}
		else {
			avatars.Add(avatarItem);
		}
	}
	
	public string getRandomAvatarName() {
		return avatars[UnityEngine.Random.Range(0, avatars.Count)].avatarName;
	}
	
	/// <summary>
	/// A copy, so callers can dress it without changing the held avatar.
	/// </summary>
	public AvatarItem getRandomAvatar() {
		return avatars[UnityEngine.Random.Range(0, avatars.Count)].getCopy();
	}
	
	public Color getRandomColourForBodyPart(int reelID) {
		return bodyPartColours[reelID].getRandomColor();
	}
	
}
