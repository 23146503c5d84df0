/*
 * Builds the café's order catalogue from configuration tree items. CafeOrderType.init reads one
 * order type's settings and its recipes numbered recipe1, recipe2 and so on. It then sorts the GUI
 * skin's custom styles into three ingredient slots by the "Slot1"/"Slot2"/"Slot3" name prefix.
 * Recipe wraps one recipe item, and its isLocked and money properties read and write straight
 * through to the tree, so changes persist in the shared data. The styles named by locked recipes
 * are removed from each slot's available list, and the difficulty value follows the number of
 * available styles.
 */
using UnityEngine;
using System.Collections.Generic;
using DeepThought;

public class Recipe
{
	public CafeOrderType parent;
	private TreeItem _recipeItem;
	private TreeItem _isLockedItem;
	private TreeItem _moneyItem;

	public string container = string.Empty;
	public string filling = string.Empty;
	public string topping = string.Empty;
	public string name = string.Empty;

	public Recipe (TreeItem recipe)
	{
		this.name = recipe.getId();
		this._recipeItem = recipe;

		this._isLockedItem	= recipe.getItem("isLocked");
		this._moneyItem		= recipe.getItem("money");

		foreach(TreeItem ingredient in recipe.items)
		{
			if (ingredient.getId() == "ingredient")
			{
				// Ingredient values must be at least five characters long, since the first five
				// characters choose the slot. Values with any other prefix are ignored.
				switch(ingredient.Value.String.Substring(0, 5))
				{
				case "Slot1":
					container = ingredient.Value.String;
					break;
				case "Slot2":
					filling = ingredient.Value.String;
					break;
				case "Slot3":
					topping = ingredient.Value.String;
					break;
				}
			}
		}
	}

	public bool isLocked
	{
		get {
			return this._isLockedItem.Value.Bool;
		}
		set
		{
			this._isLockedItem.Value.Bool = value;
		}
	}

	public int money
	{
		get {
			return this._moneyItem.Value.Int;
		}
		set
		{
			this._moneyItem.Value.Int = value;
		}
	}

	public override string ToString ()
	{
		return string.Format ("[Recipe: parentName={3} container={0}, filling={1}, topping={2}]", container, filling, topping, parent.skinName);
	}

	public string getName()
	{
		return parent.skinName + " " + this.name;
	}
}

public class CafeOrderType
{
	public string skinName;
	public TreeItem mixAndMatchItem;
	public GUISkin mixAndMatchSkin;
	public List<string>[] slotGUIStyles;
	private List<string>[] unlockedStyleNames;
	private List<Recipe> _recipes;

	private TreeItem _difficulty;
	public int difficulty
	{
		get {
			// A missing difficulty item reads as 3 and makes the setter do nothing. slots works
			// the same way.
			return _difficulty == null? 3 : _difficulty.Value.Int;
		}
		set
		{
			if (_difficulty != null)
			{
				_difficulty.Value.Int = value;
			}
		}
	}

	private TreeItem _slots;
	public int slots
	{
		get {
			return _slots == null? 3 : _slots.Value.Int;
		}
		set
		{
			if (_slots != null)
			{
				_slots.Value.Int = value;
			}
		}
	}

	private TreeItem _doUseVertical;
	public bool doUseVertical
	{
		get {
			return _doUseVertical == null? false : _doUseVertical.Value.Bool;
		}
	}

	private TreeItem _doUseHorizontal;
	public bool doUseHorizontal
	{
		get {
			return _doUseHorizontal == null? false : _doUseHorizontal.Value.Bool;
		}
	}

	public CafeOrderType()
	{

	}

	public void init(TreeItem type)
	{
		skinName = type.getId();
		mixAndMatchItem = type;

		_difficulty = mixAndMatchItem.getItem ("difficulty");
		_slots = mixAndMatchItem.getItem ("slots");
		_doUseVertical = mixAndMatchItem.getItem ("doUseVerticalMixing");
		_doUseHorizontal = mixAndMatchItem.getItem ("doUseHorizontalMixing");

		_recipes = new List<Recipe>();
		int i = 1;
		// Recipes are read in number order until the first missing number, so a gap (recipe1,
		// recipe3) stops the list after recipe1.
		TreeItem recipeItem = mixAndMatchItem.getItem("recipe" + i);
		if (recipeItem != null)
		{
			do
			{
				Recipe r = new Recipe(recipeItem);
				r.parent = this;
				_recipes.Add(r);
				i ++;
				recipeItem = mixAndMatchItem.getItem("recipe" + i);
			} while (recipeItem != null);
		}

		parseGUISkin();
	}

	private void parseGUISkin()
	{
		mixAndMatchSkin = mixAndMatchItem.Value.GUISkin;
		// Without a skin, the style arrays stay null, so getAvalibleStyleNames must not be called
		// for this type.
		if (mixAndMatchSkin == null)
		{
			Debug.LogError("GameController: GUISkin not found at [" + mixAndMatchItem.getPath() + "]!");
			return;
		}

		slotGUIStyles = new List<string>[3];
		unlockedStyleNames = new List<string>[3];
		slotGUIStyles[0] = new List<string>();
		slotGUIStyles[1] = new List<string>();
		slotGUIStyles[2] = new List<string>();
		foreach(GUIStyle style in mixAndMatchSkin.customStyles)
		{
			// Styles whose description contains "Button" are not ingredient choices, so they are
			// left out of every slot list.
			if(style.ToString().Contains("Button"))
			{
				continue;
			}
			switch(style.name.Substring(0, 5))
			{
			case "Slot1":
				slotGUIStyles[0].Add(style.name);
				break;
			case "Slot2":
				slotGUIStyles[1].Add(style.name);
				break;
			case "Slot3":
				slotGUIStyles[2].Add(style.name);
				break;
			}
		}

		checkLockedSkins(0);
		checkLockedSkins(1);
		checkLockedSkins(2);
	}

	private void checkLockedSkins(int slot)
	{
		// Takes back this slot's previous unlocked count before recounting, so repeated calls do
		// not add up. Example: difficulty 3, slot with 4 styles, one used by a locked recipe; the
		// first call gives 3 - 0 + 3 = 6, and a repeat gives 6 - 3 + 3 = 6.
		difficulty -= unlockedStyleNames[slot] == null? 0:unlockedStyleNames[slot].Count;
		unlockedStyleNames[slot] = new List<string>(slotGUIStyles[slot]);
		// Only styles named by a locked recipe are removed; each recipe can remove at most one
		// entry per ingredient.
		foreach (Recipe recipe in _recipes)
		{
			if (recipe.isLocked)
			{
				if (unlockedStyleNames[slot].Contains(recipe.container))
				{
					unlockedStyleNames[slot].Remove(recipe.container);
				}
				if (unlockedStyleNames[slot].Contains(recipe.filling))
				{
					unlockedStyleNames[slot].Remove(recipe.filling);
				}
				if (unlockedStyleNames[slot].Contains(recipe.topping))
				{
					unlockedStyleNames[slot].Remove(recipe.topping);
				}
			}
		}
		difficulty += unlockedStyleNames[slot].Count;
	}

	public List<string> getAvalibleStyleNames(int slot)
	{
		// Recounts first so that recipes unlocked since the last call show up, and returns a copy
		// so callers cannot alter the cached list.
		checkLockedSkins(slot);
		return new List<string> (unlockedStyleNames [slot]);
	}

	public List<Recipe> getRecipies()
	{
		return new List<Recipe> (_recipes);
	}

	public Recipe getRecipe(string _name)
	{
		foreach(Recipe recipe in getRecipies())
		{
			if (recipe.name == _name)
			{
				return recipe;
			}
		}

		return null;
	}
}

public class CustomerOrder
{
	public int id;
	public string[] slotInfo;
	public int skinIdx;
	public GameItem_Customer relatedCustomer;
	public CustomerOrder ()
	{
	}

}
