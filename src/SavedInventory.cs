/*
 * Serializable inventory: a bag list, main and off hand, an armor list, two consumable slots and a
 * helmet visibility flag. Reset builds fresh lists with one starting bag item (id 27) and seven
 * armor entries, each with quantity 1. Empty hand and consumable slots use SavedItem's id of -1.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class SavedInventory
{
	public List<SavedItem> items;
	public SavedItem mainHand;
	public SavedItem offHand;
	public List<SavedItem> armors;
	public SavedItem consumable1;
	public SavedItem consumable2;
    public bool showHelmet;

	public SavedInventory()
	{
		this.Reset();
    }

	public void Reset()
	{
		this.items = new List<SavedItem>();
        this.items.Add(new SavedItem(27));
		this.mainHand = new SavedItem();
        this.offHand = new SavedItem();
        this.armors = new List<SavedItem>();
        this.showHelmet = false;
        this.armors.Add(new SavedItem(29));
        this.armors.Add(new SavedItem(14));
        this.armors.Add(new SavedItem(10));
        this.armors.Add(new SavedItem(15));
        this.armors.Add(new SavedItem(11));
        this.armors.Add(new SavedItem(13));
        this.armors.Add(new SavedItem(12));
        this.consumable1 = new SavedItem();
        this.consumable2 = new SavedItem();
    }
}
