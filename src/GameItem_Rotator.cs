/*
 * Rotates by angleSpeed Euler degrees every frame, so the speed follows the frame rate.
 */
using DeepThought;
using UnityEngine;

public class GameItem_Rotator : GameItem
{
	public Vector3 angleSpeed = new Vector3();
	
	public void Update()
	{
		transform.Rotate(angleSpeed);
	}
}
