/*
 * Draws two integers as digit images in the form X/Y, centred in area. The digits of X, a slash
 * image and the digits of Y are laid out left to right with the same overlapping spacing.
 */
using UnityEngine;
using DeepThought;


public class XofYComponent : ComponentGroup
{
    static string NUMBER_SKIN = "DUG_text";

    public int NumberX;

    public int NumberY;

    public Rect area;

    private float[] charWidths = new float[] {
		28,
		18,
		27,
		28,
		28,
		28,
		28,
		28,
		28,
		28,
	};

    private float charW = 28;

    private float charH = 35;
	
	private float charSpecialW = 22;
    
    public void init(string name, ScreenSuperclass parentScreen, Rect box, string skinPath, string guiStyleName) {
		
		// do standard init
		base.init(name, box, string.Empty, skinPath, guiStyleName);
    }
	
	public override void onGUI() {
	    base.onGUI();
		
        if(!isVisible) {
            return;
        }
		
		string numStringX = NumberX.ToString();
        string numStringY = NumberY.ToString();
		
		float totalW = 0;
		
		float charSpacing = -6;
		
		// The width covers the digits of both numbers. For 3 of 10 that is 22+12+22 = 56, and the
		// 22-wide slash brings it to 78.
		foreach(char c in (numStringX + numStringY).ToCharArray()) {
			totalW += charWidths[int.Parse(c.ToString())] + charSpacing; 
		}
		
		totalW += charSpecialW;

		float x = area.x + ((area.width / 2) - (totalW / 2));
		
		// Centres the row vertically in area, and the extra 2 lowers it slightly below that
		// centre.
		float y = area.y + ((area.height / 2) - (charH / 2)) + 2;
		
		foreach(char c in numStringX.ToCharArray()) {
			float charW = charWidths[int.Parse(c.ToString())];
			
			GUI.Label(new Rect(containingBox.x + x, containingBox.y + y, charW, charH), string.Empty, NUMBER_SKIN + c);
			
			x += charW + charSpacing; 
		}
		
		// The slash style is the same prefix with Slash appended. Drawing then moves past it with
		// the usual spacing.
		GUI.Label(new Rect(containingBox.x + x, containingBox.y + y, charSpecialW, charH), string.Empty, NUMBER_SKIN + "Slash");
		
		x += charSpecialW + charSpacing;
		
		foreach(char c in numStringY.ToCharArray()) {
			float charW = charWidths[int.Parse(c.ToString())];
			
			GUI.Label(new Rect(containingBox.x + x, containingBox.y + y, charW, charH), string.Empty, NUMBER_SKIN + c);
			
			x += charW + charSpacing; 
		}
	}
}
