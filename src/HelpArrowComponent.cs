/*
 * An arrow component that bobs around the position of its starting box to draw attention. Each
 * update rebuilds the box from that base point plus a sine offset. show and hide fade it in and
 * out at a quarter of the usual tween time.
 */
using UnityEngine;
using DeepThought;


public class HelpArrowComponent : ComponentGroup
{
    private float movementOffset;
    public Vector2 position;
    public bool isUpDown = true;
    public bool isLeftRight = false;
    private float tweenSpeed = 0.4f;
    public float movementHeight = 6;
    
    public static new HelpArrowComponent create() {
        return new HelpArrowComponent();
    }
    
    public static HelpArrowComponent create(string name, ScreenSuperclass parentScreen, Rect box, string skinPath, string guiStyleName) {
        HelpArrowComponent newComponent = new HelpArrowComponent();
        newComponent.init(name, parentScreen, box, string.Empty, skinPath, guiStyleName);
        return newComponent;
    }
    
    public void init(string name, ScreenSuperclass parentScreen, Rect box, string labelText, string skinPath, string guiStyleName) {
        this.parentScreen = parentScreen;

        // do standard init
        init(name, box, string.Empty, skinPath, guiStyleName);

        // Base point kept from the initial box. Update adds the offset to it each frame, so the
        // bobbing never drifts.
        position = new Vector2(box.x, box.y);
        setVisiblity(true);
        
        // Make the component transparant
        currentAlpha = 0f;
    }
    
    public override void update() {
        base.update();
        
        // Swings between -movementHeight and +movementHeight, six units by default, with one cycle
        // about every 0.79 seconds (2π/8).
        movementOffset = (float)System.Math.Sin(Time.realtimeSinceStartup * 8) * movementHeight;
        
        Rect b = new Rect(containingBox);
        b.y = position.y;
        b.x = position.x;
        if(isUpDown) {
            b.y += movementOffset;
        }
        // If both flags are set, the arrow moves diagonally.
        if(isLeftRight) {
            b.x += movementOffset;
        }
        
        containingBox = b;
    }
    
    public void show() {
        move(containingBox, tweenSpeed / 4f, 1f);
    }
    
    public void hide() {
        move(containingBox, tweenSpeed / 4f, 0f);
    }

}
