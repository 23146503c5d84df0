/*
 * A GUI component group whose box circles a fixed screen point. Each update works out the box
 * position again from the real-time clock, so the motion builds up no error and ignores the game
 * time scale. show and hide only fade the alpha.
 */
using UnityEngine;
using DeepThought;


public class CircularMotionComponent : ComponentGroup
{
    private float movementOffset;
    public Vector2 screenPosition;
    private float tweenSpeed = 0.4f;
    public bool isClockWise = true;
    public float speed = 3;
    public float radius = 75;
    
    public static new CircularMotionComponent create() {
        return new CircularMotionComponent();
    }
    
    public static CircularMotionComponent create(string name, ScreenSuperclass parentScreen, Vector2 screenPos, Rect box, string skinPath, string guiStyleName) {
        CircularMotionComponent newComponent = new CircularMotionComponent();
        newComponent.init(name, parentScreen, screenPos, box, string.Empty, skinPath, guiStyleName);
        return newComponent;
    }
    
    public void init(string name, ScreenSuperclass parentScreen, Vector2 screenPos, Rect box, string labelText, string skinPath, string guiStyleName) {
        this.parentScreen = parentScreen;
        
        // do standard init
        init(name, box, string.Empty, skinPath, guiStyleName);

        screenPosition = screenPos;
        setVisiblity(true);
        
        // Make the component transparant
        currentAlpha = 0f;
    }
    
    public override void update() {
        base.update();
        
        Rect b = containingBox;
        // Flipping the sign runs the angle backwards, which reverses the direction of travel.
        float direction = isClockWise ? 1 : -1;
        float val = Time.realtimeSinceStartup * direction;
        
        // Subtracting half the box size puts the box centre, not its corner, on the circle. With
        // speed 3, one turn takes about 2.1 seconds (2π/3).
        Vector2 offset = new Vector2(
            (float)System.Math.Cos(val * speed) * radius - (containingBox.width / 2),
            (float)System.Math.Sin(val * speed) * radius - (containingBox.height / 2)
        );
        
        // MOVE OBJECT
        b.y = screenPosition.y + offset.y;
        b.x = screenPosition.x + offset.x;
        containingBox = b;
    }
    
    /// <summary>
    /// Moves to its current box so that only the alpha tweens, from the 0 set in init up to 1.
    /// </summary>
    public void show() {
        move(containingBox, tweenSpeed, 1f);
    }
    
    public void hide() {
        move(containingBox, tweenSpeed, 0);
    }

}
