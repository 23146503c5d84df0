/*
 * A path node with an in-use flag and an optional arrival event.
 */
using DeepThought;
using UnityEngine;

public class GameItem_PathLocator : GameItem_Locator
{
    public bool isInUse = false;
    public string customEvent = string.Empty;
}
