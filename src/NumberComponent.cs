/*
 * Draws an integer as a row of digit images centred in area, with an optional percent sign after
 * it. Each digit is a GUI label whose style name is the skin prefix plus that digit, so '3' uses
 * "DUG_text3".
 */
using UnityEngine;
using DeepThought;


public class NumberComponent : ComponentGroup
{
    static string NUMBER_SKIN = "DUG_text";

    public int NumberValue;

    public bool IsPercentage;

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
	
	private float charSpecialW = 38;
    
    public void init(string name, ScreenSuperclass parentScreen, Rect box, string skinPath, string guiStyleName) {
        this.parentScreen = parentScreen;

		// do standard init
		base.init(name, box, string.Empty, skinPath, guiStyleName);
    }
    
	public override void onGUI() {
	    base.onGUI();
		
        if(!isVisible) {
            return;
        }
		
		string numString = NumberValue.ToString();
		
		float totalW = 0;
		
		// Negative spacing overlaps neighbouring digits. For 12 with a percent sign the width is
		// (28-5)+(18-5)+38 = 74, so drawing starts 37 left of the centre of area, minus a further
		// 3.
		float charSpacing = -5;
		
		foreach(char c in numString.ToCharArray()) {
			// Each character is parsed as a digit to index the width table, so it must be 0 to 9.
			totalW += charWidths[int.Parse(c.ToString())] + charSpacing; 
		}
		
		if(IsPercentage) {
			totalW += charSpecialW; 
		}

		float x = area.x + ((area.width / 2) - (totalW / 2)) - 3;
		
		float y = area.y + ((area.height / 2) - (charH / 2));
		
		foreach(char c in numString.ToCharArray()) {
			float charW = charWidths[int.Parse(c.ToString())];
			
			GUI.Label(new Rect(containingBox.x + x, containingBox.y + y, charW, charH), string.Empty, NUMBER_SKIN + c);
			
			x += charW + charSpacing; 
		}
		
		if(IsPercentage) {
			GUI.Label(new Rect(containingBox.x + x, containingBox.y + y, charSpecialW, charH), string.Empty, NUMBER_SKIN + "Perc");
		}
	}
}
