/*
 * Shows or hides an object by enabling or disabling renderers: its own renderer if it has one,
 * otherwise every renderer found in its children.
 */
using DeepThought;
using UnityEngine;

public class GameItem_General : GameItem
{
    public GameItem_General()
	{
	}
	
	public void hide()
	{
		setVisible(false);
	}

    public void show()
    {
        setVisible(true);
    }

    private void setVisible(bool isVisible)
    {
        if (renderer == null)
        {

            Renderer[] rs = GetComponentsInChildren<Renderer>();
            foreach (Renderer r in rs)
            {
                r.enabled = isVisible;
            }
        }
        else
        {
            renderer.enabled = isVisible;
        }
    }
}
