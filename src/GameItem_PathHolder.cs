/*
 * Data for a walk path: ordered nodes, a loop flag, and events for the first and last node.
 */
using DeepThought;
using UnityEngine;

public class GameItem_PathHolder : GameItem
{
    public GameItem_PathLocator[] nodes;
    public bool doLoop = false;
    public string firstNodeEvent = string.Empty;
    public string lastNodeEvent = string.Empty;
    public float time = 3;
}
