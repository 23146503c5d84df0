/*
 * Keeps a local score and passes each change made through its methods to an external currency
 * service as a deposit or withdrawal with no callbacks. The addToScore event adds its score value,
 * and addLatestScore adds the game controller's playerCurrencyEarned, which endGame sets.
 */
using UnityEngine;
using System;
using DeepThought;

public class PlayerDataFacade : TreeItem {

	public string avatarImage = string.Empty;
	
	public int Score;
	
	public override void receiveEvent (TreeItem eventTreeItem)
	{
		base.receiveEvent (eventTreeItem);
		
		switch(eventTreeItem.getItem("event").Value.String) {
		case "addToScore":
			addToScore(eventTreeItem.getItem("score").Value.Int);
			break;
		case "addLatestScore":
			addToScore(Facades<GameControllerFacade>.Instance.playerCurrencyEarned);
			break;
		}
	}
	
	public void addToScore(int val) {
		
		Score += val;
		
		LegoAPI.Instance.DepositCurrency(val, null, null);
		
	}
	
	public void subtractFromScore(int val) {

		Score -= val;
		
		LegoAPI.Instance.WithdrawCurrency(val, null, null);
	}
	
}
