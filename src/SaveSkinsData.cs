/*
 * Serializable skin lists, paid and shop, plus lastShopGeneration. Reset empties both lists,
 * zeroes lastShopGeneration and draws a new uniqueId; it leaves version as it was.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class SaveSkinsData
{
	public string uniqueId;
	public float version;

    public List<SavedUpgrade> paidSkins;
    public List<SavedUpgrade> shopSkins;
    public long lastShopGeneration;

	public SaveSkinsData()
	{
        this.paidSkins = new List<SavedUpgrade>();
        this.shopSkins = new List<SavedUpgrade>();

        this.Reset();

        this.version = 0.0f;
    }

	public void Reset()
	{
		this.uniqueId = Guid.NewGuid().ToString("N");
        this.paidSkins.Clear();
        this.shopSkins.Clear();
        this.lastShopGeneration = 0;
	}
}
