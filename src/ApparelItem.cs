using UnityEngine;
using System.Globalization;
using DeepThought;

/// <summary>
/// One piece of clothing on a reel: the mesh it shows, its material and its colour.
/// </summary>
public class ApparelItem : TreeItem {

	public Color Color = Color.white;
	public string MeshName = string.Empty;
	public string materialLocation = string.Empty;
	public Material material;
	/// <summary>
	/// A face item may carry a mesh that only donates its materials.
	/// </summary>
	public GameObject mesh;
	
	/// <summary>
	/// Reads meshName, and the optional material and color children.
	/// </summary>
	public void setup() {
		
		MeshName = getItem("meshName").Value.String;
		
		TreeItem materialItem = getItem("material");
		if (materialItem != null) {
			materialLocation = materialItem.Value.String;
			material = materialItem.Value.Material;
		}
		
		TreeItem colorItem = getItem("color");
		if (colorItem != null) {
			Color = ColorPalette.parseColor(colorItem.Value.String);
		}
	}
	
	public ApparelItem getCopy() {
		
		ApparelItem copy = new ApparelItem();
		copy.id = id;
		copy.Color = Color;
		copy.MeshName = MeshName;
		copy.materialLocation = materialLocation;
		copy.material = material;
		copy.mesh = mesh;
		return copy;
	}
	
}

/// <summary>
/// A list of colours, one child each, written "r,g,b" from 0 to 1.
/// </summary>
public class ColorPalette : TreeItem {
	
	public Color getColor(int idx) {
		return parseColor(items[idx].Value.String);
	}
	
	public Color getRandomColor() {
		return getColor(UnityEngine.Random.Range(0, items.Count));
	}
	
	public static Color parseColor(string rgb) {
		string[] parts = rgb.Split(',');
		return new Color(float.Parse(parts[0], CultureInfo.InvariantCulture), float.Parse(parts[1], CultureInfo.InvariantCulture), float.Parse(parts[2], CultureInfo.InvariantCulture));
	}
	
}
