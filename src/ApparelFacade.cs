/*
 * Builds, at init, one array per child reel holding that reel's items after calling setup on each,
 * and returns a copy of a random item from the chosen reel.
 */
using UnityEngine;
using System.Collections.Generic;
using DeepThought;

public class ApparelFacade : TreeItem {

	public List<ApparelItem[]> apparelItems;
	
	public override void init ()
	{
		base.init ();
		
		apparelItems = new List<ApparelItem[]>();
		
		foreach(TreeItem reel in items) {
			
			List<ApparelItem> reelItems = new List<ApparelItem>();
			
			foreach(TreeItem apparel in reel.items) {
				ApparelItem apparelItem = (ApparelItem)apparel;
				apparelItem.setup();
				reelItems.Add (apparelItem);
			}
			
			apparelItems.Add (reelItems.ToArray());
		}
	}
	
	public ApparelItem getRandomItem(int reelID) {
		int amountOfItemsInReel = apparelItems[reelID].Length;
		// Integer Range excludes its upper bound, so every index in the reel can be picked; the
		// reel must not be empty.
		return apparelItems[reelID][UnityEngine.Random.Range (0, amountOfItemsInReel)].getCopy ();
	}
	
}
