/*
 * Extends the avatar into a cafe customer. sittingDown places it on its numbered seat and starts a
 * random sit timer. Update runs the avatar's own update first, then counts that timer while the
 * customer is not being served and calls exitCustomer when it runs out. finishedBeingServed ends a
 * sitting early in the same way, and reset clears timers, seat, path and walk so the object can be
 * reused.
 */
using System;
using DeepThought;
using UnityEngine;

public class GameItem_Customer : GameItem_Avatar
{
    private float sittingTime;
    private float sittingTimeTotal;
    /// <summary>
    /// -1 means no seat; sittingDown needs a real seat id.
    /// </summary>
    public int seatID = -1;

    public bool isBeingServed;
    public bool isInUse;

    public Transform headPosition;

    private CafeControllerFacade cafeControllerFacade;

    public override void init(TreeItem treeItemReference)
    {
        base.init(treeItemReference);
        cafeControllerFacade = Facades<CafeControllerFacade>.Instance;
        isInUse = false;
        headPosition = transform;

        // The head marker is the first child whose name includes "Head_end", replacing the
        // transform fallback.
        headPosition = findAllChildrenWhosNameIncludes(gameObject, "Head_end")[0].transform;
    }

    /// <summary>
    /// Searches direct children only for an exact name match and returns null if none is found.
    /// </summary>
    private Transform getChildByString(Transform parent, string childName)
    {
        for (int i = 0; i < parent.childCount; i++)
        {
            if (parent.GetChild(i).gameObject.name == childName)
            {
                return parent.GetChild(i);
            }
        }
        return null;
    }


    private void Update()
    {
        base.Update();

        if (isBeingServed) return;

        // The timer runs only while sittingTimeTotal is positive, and zeroing it on exit makes
        // exitCustomer fire once per sitting.
        if (sittingTimeTotal > 0)
        {
            sittingTime += Time.deltaTime;

            if (sittingTime > sittingTimeTotal)
            {
                sittingTimeTotal = 0;
                sittingTime = 0;

                cafeControllerFacade.exitCustomer(this);
            }
        }
    }

    public Vector2 getHeadScreenPosition()
    {
        Vector3 headScreenPosition = GameItem_CameraManager.GetSelectedCamera().WorldToScreenPoint(headPosition.position);
        // WorldToScreenPoint counts y from the bottom of the screen, while GUI space counts from
        // the top. On a 768-pixel screen, y 700 becomes 68.
        return new Vector2(headScreenPosition.x, Screen.height - headScreenPosition.y);
    }

    public void startBeingServed()
    {
        isBeingServed = true;
    }

    public void finishedBeingServed()
    {
        isBeingServed = false;
        // Clearing the timer keeps Update from calling exitCustomer a second time.
        sittingTimeTotal = 0;
        sittingTime = 0;
        cafeControllerFacade.exitCustomer(this);
        animationName = "nina@sitting";
    }

    public void sittingDown()
    {
        sittingTime = 0;
        // Integer Random.Range excludes 10, so the sit lasts 3 to 9 whole seconds.
        sittingTimeTotal = UnityEngine.Random.Range(3, 10);

        // The seat locator is found by name; for example, seatID 2 reads "PathLocator_SeatNode2".
        GameItem_PathLocator loc = (GameItem_PathLocator)gameSceneFacade.getGameItemReference("PathLocator_SeatNode" + seatID).Value.GameItem;
        transform.position = loc.transform.position;

        state = "sitting";

        // Seats 1 and 3 face yaw 270, and every other seat faces yaw 90.
        bool isDirectionLeft = seatID == 1 || seatID == 3;
        animationName = isDirectionLeft ? "nina@sitting" : "nina@sitting";
        girlPrefab.animation.Play(animationName);
        transform.eulerAngles = new Vector3(0, (isDirectionLeft) ? 270 : 90, 0);

        var effectGO = (GameObject)Resources.Load("SeatEffect");
        GameObject seatEffect = (GameObject)GameObject.Instantiate(effectGO);
        seatEffect.transform.position = transform.position;

    }

    public void exitCafe()
    {
        transform.eulerAngles = new Vector3(0, 90, 0);
        seatID = -1;
    }

    public void finished()
    {
        isInUse = false;
    }

    public void reset()
    {
        isBeingServed = false;
        sittingTimeTotal = 0;
        sittingTime = 0;
        seatID = -1;
        isInUse = false;
        // Setting PathHolder to null makes its next read fall back to the scene's "PathHolder"
        // reference.
        PathHolder = null;
        stopNodeWalk();
        finishedEventName = string.Empty;
    }
}
