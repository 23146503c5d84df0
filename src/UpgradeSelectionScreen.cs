/*
 * A screen type that adds nothing to ScreenSuperclass beyond an empty constructor.
 */
using DeepThought;
using UnityEngine;

public class UpgradeSelectionScreen : ScreenSuperclass
{
	public UpgradeSelectionScreen()
	{
   	}
}
