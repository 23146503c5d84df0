/*
 * A GameItem subclass that adds no members or behaviour of its own.
 */
using DeepThought;
using UnityEngine;

public class GameItem_ClickableItem : GameItem
{

}
