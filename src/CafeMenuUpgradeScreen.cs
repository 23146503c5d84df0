/*
 * Shows a screen with only the submit button on its HUD. Pressing submit fades the HUD out, and
 * once that finishes the screen closes and the cafe returns to its menu camera and main menu.
 */
using UnityEngine;
using DeepThought;


public class CafeMenuUpgradeScreen : FriendsScreen
{
    
    public override void init() {
        screenName = "CafeMenuUpgradeScreen";

        base.init();
    }
    
    public override void update(int elapsedTime) {
        base.update(elapsedTime);
    }

    public override void onButtonPress(ButtonSuperclass btnPressed) {
        switch(btnPressed.name) {
            case "btnSubmit":
                hideScreen();
            break;
        }
    }

    public override void showScreen() {
        base.showScreen();
        reset();
        doDisplayBack = false;
        doDisplaySubmit = true;
        doDisplayScore = false;

        showHud();
    }

    public override void hideScreen() {
        hideHud(hideComplete); // on complete, hide screen
    }
    
    /// <summary>
    /// Runs as the HUD-hide callback, so the base screen is hidden before the two events fire, in
    /// this order.
    /// </summary>
    void hideComplete() {
        base.hideScreen();

        dispatchEvent("cafe.gameMenuCam");
        dispatchEvent("cafe.showMainMenu");
    }

}
