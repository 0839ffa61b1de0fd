/*
 * Serializable item stack holding an id, a quantity and a position. The parameterless form marks
 * an empty slot with id -1 and quantity 0; the one-argument form makes a single item at position
 * 0.
 */
using UnityEngine;

[System.Serializable]
public class SavedItem
{
	public int id;
	public int quantity;
	public int position;

	public SavedItem()
	{
		this.id = -1;
		this.quantity = 0;
		this.position = 0;
	}

	public SavedItem(int id, int quantity, int position)
	{
		this.id = id;
		this.quantity = quantity;
		this.position = position;
	}

	public SavedItem(int id, int quantity)
	{
		this.id = id;
		this.quantity = quantity;
		this.position = 0;
	}

    public SavedItem(int id)
    {
        this.id = id;
        this.quantity = 1;
        this.position = 0;
    }
}
