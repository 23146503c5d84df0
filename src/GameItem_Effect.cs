/*
 * Turns a particle effect on and off, through "show" and "hide" events or direct calls. A legacy
 * particle emitter is toggled when present. Otherwise the particle system's emission rate switches
 * between normalEmmisionRate and 0.
 */
using System;
using DeepThought;
using UnityEngine;

public class GameItem_Effect : GameItem
{
    public int normalEmmisionRate = 10;

    public override void receiveEvent(TreeItem eventTreeItem)
    {
        string eventName = eventTreeItem.getItem("event").Value.String;
        switch (eventName)
        {
            case "show":
                show();
                break;
            case "hide":
                hide();
                break;
        }

        base.receiveEvent(eventTreeItem);
    }

    public void show()
    {
        if (particleEmitter != null)
        {
            particleEmitter.emit = true;
        }
        else
        {
            particleSystem.emissionRate = normalEmmisionRate;
        }
    }

    public void hide()
    {
        if (particleEmitter != null)
        {
            particleEmitter.emit = false;
        }
        else
        {
            particleSystem.emissionRate = 0;
        }
    }
}
