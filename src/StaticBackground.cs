/*
 * A camera effect that, when switched on and given a texture, copies it into the active render
 * target before each render, in edit mode as well.
 */
using UnityEngine;

[ExecuteInEditMode()]
[AddComponentMenu("Image Effects/Static Background")]
public class StaticBackground : MonoBehaviour 
{
	public bool isOn;
	public Texture2D background;

	private void OnPreRender()
	{
		if (background != null && isOn)
		{
			Graphics.Blit(background, RenderTexture.active);
		}
	}


	private void Update()
	{

	}

}
