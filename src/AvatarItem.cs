using UnityEngine;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using DeepThought;

/// <summary>
/// One avatar: skin colour, face materials and one apparel item per reel, the face reel last.
/// </summary>
public class AvatarItem : TreeItem {

	public string avatarName = string.Empty;
	public bool isRealFriend;
	public Color skinColor = Color.white;
	public List<ApparelItem> apparelItems = new List<ApparelItem>();
	/// <summary>
	/// Three materials for the face; the first holds the eye colour.
	/// </summary>
	public List<Material> faceMaterials = new List<Material>();
	
	/// <summary>
	/// The name is the item's id; the apparel items are its ApparelItem children in order.
	/// </summary>
	public override void init ()
	{
		base.init ();
		
		avatarName = getId();
		skinColor = ColorPalette.parseColor(getItem("skinColor").Value.String);
		
		foreach(TreeItem item in items) {
			if (item is ApparelItem) {
				((ApparelItem)item).setup();
				apparelItems.Add((ApparelItem)item);
			}
		}
		
		for (int i = 0; i < 3; i++) {
			faceMaterials.Add(new Material(Shader.Find("Custom/FriendsShader")));
		}
		setSkinColor(skinColor);
	}
	
	public void setSkinColor(Color colour) {
		skinColor = colour;
		foreach(Material mat in faceMaterials) {
			mat.SetColor("_SkinColor", colour);
		}
	}
	
	public void setEyeColor(Color colour) {
		faceMaterials[0].SetColor("_ClothingColor", colour);
	}
	
	public void updatePart(int reelID, ApparelItem apparelItem) {
		apparelItems[reelID] = apparelItem.getCopy();
	}
	
	/// <summary>
	/// Reads a saved avatar:
	/// &lt;avatar name="Mia" skinColor="r,g,b"&gt;&lt;part reel="0" mesh="H_Hair" color="r,g,b"/&gt;&lt;/avatar&gt;
	/// Each part replaces the mesh and colour of that reel's item. Throws on a malformed avatar.
	/// </summary>
	public void load(string xml) {
		
		XmlDocument xmlDoc = new XmlDocument();
		xmlDoc.XmlResolver = null;
		xmlDoc.LoadXml(xml);
		XmlElement avatarNode = xmlDoc.DocumentElement;
		
		if (avatarNode.GetAttribute("name").Length > 0) {
			avatarName = avatarNode.GetAttribute("name");
		}
		setSkinColor(ColorPalette.parseColor(avatarNode.GetAttribute("skinColor")));
		
		foreach(XmlElement part in avatarNode.GetElementsByTagName("part")) {
			int reelID = int.Parse(part.GetAttribute("reel"), CultureInfo.InvariantCulture);
			ApparelItem apparelItem = apparelItems[reelID].getCopy();
			apparelItem.MeshName = part.GetAttribute("mesh");
			apparelItem.Color = ColorPalette.parseColor(part.GetAttribute("color"));
			apparelItems[reelID] = apparelItem;
		}
		
		isRealFriend = true;
	}
	
	public AvatarItem getCopy() {
		
		AvatarItem copy = new AvatarItem();
		copy.id = id;
		copy.avatarName = avatarName;
		copy.isRealFriend = isRealFriend;
		copy.skinColor = skinColor;
		foreach(ApparelItem apparelItem in apparelItems) {
			copy.apparelItems.Add(apparelItem.getCopy());
		}
		foreach(Material mat in faceMaterials) {
			copy.faceMaterials.Add(new Material(mat));
		}
		return copy;
	}
	
}
