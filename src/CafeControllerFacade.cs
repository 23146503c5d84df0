/*
 * Runs the café scene: it seats customers, moves them out and keeps the menu board current.
 * startDay must run first; it collects four seat locators and four customer avatars from the scene
 * by numbered names. After that, update is meant to run each frame. It releases queued leaving
 * customers one at a time and tries to spawn a new customer every couple of seconds. Scene events
 * arrive as named strings in receiveEvent, which routes them to seating, reset, show/hide, hover
 * and menu-board handlers. SeatNodes index i belongs to seat number i+1, and a customer's seatID
 * links it to its seat and its enter and exit paths.
 */
using UnityEngine;
using DeepThought;
using System.Collections.Generic;

public class CafeControllerFacade : TreeItem
{
	private string cookName = "Nina";
	private string waitressName = "Stephanie";
	/// <summary>
	/// Seconds between spawn attempts while the game is running.
	/// </summary>
	private float customerSpawnTime = 2f;
	/// <summary>
	/// Seconds that must pass after one queued customer leaves before the next one is released.
	/// </summary>
	private float exitWaitTime = 10f;

	public GameItem_Avatar Waitress;
	public GameItem_Avatar Cook;

	public List<GameItem_Customer> Customers;
	public List<GameItem_Customer> ExitCustomers;
	[HideInInspector]
	public List<GameItem_PathLocator> SeatNodes;
	private FriendsGameSceneFacade gameSceneFacade;

	[HideInInspector]
	public List<string> categoriesPurchased = new List<string>();

	/// <summary>
	/// Accumulates frame time toward the next spawn attempt.
	/// </summary>
	private float customerDelay;
	/// <summary>
	/// Counts down the wait between exits; while positive, the exit queue is not processed.
	/// </summary>
	private float exitTimer;

	private GameItem_Effect hoverEffect;

	public CafeControllerFacade ()
	{
	}

	public override void init ()
	{
		base.init ();
		gameSceneFacade = Facades<FriendsGameSceneFacade>.Instance;

		SeatNodes = new List<GameItem_PathLocator>();
		Customers = new List<GameItem_Customer>();
		ExitCustomers = new List<GameItem_Customer>();
	}

	/// <summary>
	/// Rebuilds the lists on every call, so scene items from an earlier day are dropped rather than
	/// duplicated. Items named 1 through 4 are looked up, so SeatNodes[0] is seat 1.
	/// </summary>
	public void startDay()
	{
		SeatNodes = new List<GameItem_PathLocator>();
		Customers = new List<GameItem_Customer>();
		ExitCustomers = new List<GameItem_Customer>();

		for (int i = 1; i < 5; i++)
		{
			SeatNodes.Add((GameItem_PathLocator)gameSceneFacade.getGameItemReference("PathLocator_SeatNode"+i).Value.GameItem);
			GameItem_Customer customer = (GameItem_Customer)gameSceneFacade.getGameItemReference("Avatar_Customer"+i).Value.GameItem;
			Customers.Add(customer);
		}

		Waitress = (GameItem_Avatar)gameSceneFacade.getGameItemReference("Avatar_Waitress").Value.GameItem;
		Cook = (GameItem_Avatar)gameSceneFacade.getGameItemReference("Avatar_Cook").Value.GameItem;

		// Starting at the full spawn time means the first update that adds any positive frame time
		// passes the threshold, so a customer spawns at once if the game is running.
		customerDelay = customerSpawnTime;
	}

	public void update()
	{
		// The exit branch handles at most one customer per frame. The early returns also skip the
		// spawn timer for that frame.
		if (exitTimer > 0)
		{
			exitTimer -=Time.deltaTime;
		} else if (ExitCustomers.Count > 0){
			GameItem_Customer exitCustomer = ExitCustomers[0];
			foreach(GameItem_Customer customer in Customers)
			{
				// The head of the queue waits while any walking customer is within 6 units of it,
				// so no two customers cross on the paths.
				if (customer.isWalking && distanceBetweenCustomers(exitCustomer, customer) < 6)
				{
					return;
				}
			}

			// The customer leaves the queue and the timer restarts before the isBeingServed check,
			// so a customer being served is dropped from the queue without walking out.
			exitTimer = exitWaitTime;
			ExitCustomers.Remove(exitCustomer);

			if (exitCustomer.isBeingServed)
			{
				return;
			}

			Facades<GameControllerFacade>.Instance.customerTimedOut(exitCustomer);

			// Frees the seat so spawnCustomer can pick it again. The exit path's final event
			// reports the customer's 1-based position in Customers.
			SeatNodes[exitCustomer.seatID-1].isInUse = false;
			GameItem_PathHolder exitPath = (GameItem_PathHolder)gameSceneFacade.getGameItemReference("PathHolder_ExitSeat"+exitCustomer.seatID).Value.GameItem;
			exitPath.lastNodeEvent = "cafe.customer"+(Customers.IndexOf(exitCustomer)+1)+"Finished";
			exitCustomer.startNodeWalking(exitPath);
			exitCustomer.exitCafe();
		}

		customerDelay +=Time.deltaTime;
		if (customerDelay > customerSpawnTime && Facades<GameControllerFacade>.Instance.isGameRunning)
		{
			spawnCustomer ();
			customerDelay = 0;
		}
	}

	private float distanceBetweenCustomers(GameItem_Customer customerA, GameItem_Customer customerB)
	{
		// Uses only x and y, so depth differences along z do not count toward the distance.
		return Vector2.Distance(new Vector2(customerA.transform.position.x,customerA.transform.position.y), new Vector2(customerB.transform.position.x,customerB.transform.position.y));
	}

	public override void receiveEvent(TreeItem eventTreeItem)
	{		
		base.receiveEvent(eventTreeItem);
		string eventType = eventTreeItem.getItem("event").Value.String;
		switch(eventType)
		{
		case "startDay":
			startDay();
			break;
		case "customerSatDown":
			int id = eventTreeItem.getItem("customerID").Value.Int;
			// customerID is used directly as a 0-based index into Customers.
			GameItem_Customer cust = Customers[id];
			cust.sittingDown();
			Facades<GameControllerFacade>.Instance.customerSatDown(cust);
			break;
		case "customerFinished":
			int cId = eventTreeItem.getItem("customerID").Value.Int;
			GameItem_Customer c = Customers[cId];
			c.finished();
			break;
		case "resetCustomers":
			GameItem node = eventTreeItem.getItem("node").Value.GameItem;
			// A reset parks every customer at the given node, empties the exit queue and frees all
			// seats, so the next spawn starts from an empty café.
			foreach (GameItem_Customer customer in Customers)
			{
				customer.reset();
				customer.moveToNode(node.transform);
			}
			ExitCustomers.Clear();
			foreach (GameItem_PathLocator loc in SeatNodes)
			{
				loc.isInUse = false;
			}
			break;
		case "hide":
			string hideId = eventTreeItem.getItem("item").Value.String;
			GameItem_General gi = (GameItem_General)gameSceneFacade.getGameItemReference(hideId).Value.GameItem;
			gi.hide();
			break;
		case "show":
			string showId = eventTreeItem.getItem("item").Value.String;
			GameItem_General gi2 = (GameItem_General)gameSceneFacade.getGameItemReference(showId).Value.GameItem;
			gi2.show();
			break;
		case "updateMenuBoard":
			updateMenuBoard();
			break;
		case "setCookAvatar":
			setCookAvatar();
			break;
		case "hoverItem":
			// The hover effect is looked up on first use and cached. noHover does nothing until a
			// hover has happened.
			if (hoverEffect == null)
			{
				hoverEffect = (GameItem_Effect)gameSceneFacade.getGameItemReference("GameItem_Effect_hover").Value.GameItem;
			}
			GameItem hoverItem = eventTreeItem.getItem("item").Value.GameItem;
			hoverEffect.transform.position = hoverItem.transform.position;
			hoverEffect.show();
			break;
		case "noHover":
			noHover();
			break;
		case "showMenuBoardEffect":
			// Each purchased category gets its own menu effect event and a bounce on the number
			// plane that shares its name.
			foreach(string category in categoriesPurchased)
			{
				this.dispatchEvent ("cafe.showMenuEffect_" + category);
				GameItem item = gameSceneFacade.getGameItemReference("numberPlane_" +category).Value.GameItem;
				item.animation.Play ("bounceNumber");
			}
			break;
		}
	}

	public void noHover()
	{
		if (hoverEffect != null)
		{
			hoverEffect.hide();
		}
	}

	public void setCookAvatar(string _cookName)
	{
		this.cookName = _cookName;
		setCookAvatar();
	}

	public void setCookAvatar()
	{
		Waitress = (GameItem_Avatar)gameSceneFacade.getGameItemReference("Avatar_Waitress").Value.GameItem;
		Cook = (GameItem_Avatar)gameSceneFacade.getGameItemReference("Avatar_Cook").Value.GameItem;

		Cook.makeGirlFromAvatar (cookName);

		// Picks random names until one differs from the cook's. The avatar pool must offer at
		// least one other name, or the loop never ends.
		do{
			waitressName = Facades<AvatarFacade>.Instance.getRandomAvatarName();
		}while(waitressName == cookName);

		Waitress.makeGirlFromAvatar (waitressName);
	}

	public void spawnCustomer()
	{
		// Random.Range with int bounds excludes the upper bound, so seat is 1 to 4. If that seat
		// is taken, this attempt is skipped, and update still resets the delay.
		int seat = Random.Range(1, 5);
		if (SeatNodes[seat-1].isInUse)
		{
			return;
		}

		//find an empty customer
		int customerInt = -1;
		// The first customer with isInUse false is reused. If all four are busy, no one spawns.
		for (int i = 0; i < Customers.Count; i ++)
		{
			GameItem_Customer cust = Customers[i];
			if (cust.isInUse == false)
			{
				customerInt = i;
				break;
			}
		}
		if (customerInt == -1)
		{
			return;
		}

		SeatNodes[seat-1].isInUse = true;

		if ( FriendsKickstart.DO_DEBUG )
			Debug.Log("CUSTOMER WALKING TO - SEAT " + seat);
		GameItem_PathHolder path = (GameItem_PathHolder)gameSceneFacade.getGameItemReference("PathHolder_EnterSeat"+seat).Value.GameItem;
		// The arrival event names the customer by 1-based position, e.g. index 0 sends
		// "cafe.customer1SatDown".
		path.lastNodeEvent = "cafe.customer"+(customerInt+1)+"SatDown";
		GameItem_Customer customer = Customers[customerInt];
		customer.makeRandomAvatar();
		customer.seatID = seat;
		customer.isInUse = true;
		customer.startNodeWalking(path);

		dispatchEvent("cafe.customerSpawned");
	}

	public void exitCustomer(GameItem_Customer customer)
	{
		// Guards against a customer being queued twice, which would make it walk out twice.
		if (ExitCustomers.Contains(customer) == false)
		{
			ExitCustomers.Add(customer);
		}
	}

	public void waitressToCustomer(GameItem_Customer customer)
	{
		if ( FriendsKickstart.DO_DEBUG )
			Debug.Log(" SSSSSSSSSSSSSSEEEEEEEEEEEEEEAAAAAAAAAAAATTTTTTTTTTTTTTTTTTT "+customer.seatID);
		dispatchEvent("cafe.seatCloseUp"+customer.seatID);
	}

	public void waitressToTill()
	{

	}

	public void updateMenuBoard()
	{
		// For each order type, the count of unlocked recipes picks a number material, e.g. 2
		// unlocked recipes select "prototypes.MenuBoard.number2". A material must exist for every
		// possible count.
		CafeOrderType[] types = Facades<GameControllerFacade>.Instance.getCafeOrderTypes();
		foreach(CafeOrderType type in types)
		{
			int avalibleOrders = 0;
			foreach(Recipe recipe in type.getRecipies())
			{
				if (recipe.isLocked == false)
				{
					avalibleOrders ++;
				}
			}
			string numberPlaneName = "numberPlane_"+type.skinName;
			if ( FriendsKickstart.DO_DEBUG )
				Debug.Log("looking for... "+numberPlaneName);
			TreeItem t = gameSceneFacade.getGameItemReference(numberPlaneName);
			if (t == null)
			{
				Debug.Log ("NULL... "+numberPlaneName);
			} else {
				GameItem gameItem = t.Value.GameItem;
				gameItem.renderer.material = FacadeManager.Instance.getItem("prototypes.MenuBoard.number"+avalibleOrders).Value.Material;
			}
		}
	}
}
