/*
 * Holds three prefabs read from prototypes.MixAndMatchPrefabs at init and builds a cafe item by
 * cloning one of them. It switches off every object in the clone, turns the root back on, then
 * turns on the container, filling and topping children chosen by the arguments.
 */
using UnityEngine;
using DeepThought;

public class RecipeModelFacade : TreeItem {
	
	private TreeItem cakeItem, iceCreamItem, smoothieItem;
	private GameObject cake, iceCream, smoothie;
	
	public override void init ()
	{
		iceCreamItem = FacadeManager.Instance.getItem("prototypes.MixAndMatchPrefabs.iceCream");
		iceCream 	= iceCreamItem.Value.GameObject;
		cakeItem 	= FacadeManager.Instance.getItem("prototypes.MixAndMatchPrefabs.cakes");
		cake 		= cakeItem.Value.GameObject;
		smoothieItem 	= FacadeManager.Instance.getItem("prototypes.MixAndMatchPrefabs.smoothies");
		smoothie 	= smoothieItem.Value.GameObject;
	}
	
	/// <summary>
	/// Type 0 gives a cake, 1 an ice cream, and any other value a smoothie.
	/// </summary>
	public GameObject getCafeItem(int typeIdx, string container, string filling, string topping) {
		
		if (typeIdx == 0)
			return getCake(container, filling, topping);
		
		if (typeIdx == 1)
			return getIceCream(container, filling, topping);
		
		// else smoothie
		return getSmoothie(container, filling, topping);
	}
	
	public GameObject getCake(string container, string filling, string topping) {
		
		GameObject tempCake = (GameObject) GameObject.Instantiate(cake);
		// Hiding every part of the clone means only the three requested parts show once the root
		// is active again.
		tempCake.SetActiveRecursively(false);
		tempCake.active = true;
		
		// Only the last character of each argument is used, e.g. "style12" activates child
		// "container2"; an empty string throws.
		setChildActive(tempCake.transform, "container" + container[container.Length - 1]);
		
		setChildActive(tempCake.transform, "filling" + filling[filling.Length - 1]);
		
		setChildActive(tempCake.transform, "topping" + topping[topping.Length - 1]);
		
		return tempCake;
	}
	
	public GameObject getIceCream(string container, string filling, string topping) {
		
		GameObject tempIceCream = (GameObject) GameObject.Instantiate(iceCream);
		tempIceCream.SetActiveRecursively(false);
		tempIceCream.active = true;
		
		setChildActive(tempIceCream.transform, "container" + container[container.Length - 1]);
		
		setChildActive(tempIceCream.transform, "filling" + filling[filling.Length - 1]);
		
		setChildActive(tempIceCream.transform, "topping" + topping[topping.Length - 1]);
		
		return tempIceCream;
	}
	
	public GameObject getSmoothie(string container, string filling, string topping) {
		
		GameObject tempSmoothie = (GameObject) GameObject.Instantiate(smoothie);
		tempSmoothie.SetActiveRecursively(false);
		tempSmoothie.active = true;
		
		setChildActive(tempSmoothie.transform, "container" + container[container.Length - 1]);
		
		setChildActive(tempSmoothie.transform, "filling" + filling[filling.Length - 1]);
		
		setChildActive(tempSmoothie.transform, "topping" + topping[topping.Length - 1]);
		
		return tempSmoothie;
	}
	
	/// <summary>
	/// Checks direct children only and activates every one with exactly that name; when none
	/// matches, that part stays hidden.
	/// </summary>
	private void setChildActive(Transform parent, string childName) {
		for (int i = 0; i < parent.childCount; i++) {
			if (parent.GetChild(i).gameObject.name == childName) {
				parent.GetChild(i).gameObject.active = true;
			}
		}
	}
	
}
