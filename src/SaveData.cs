/*
 * Serializable progress record for one save: currencies, keys, equipped weapon and power ids,
 * tutorial flags, current world and lap, lifetime statistics and four upgrade lists. Reset
 * restores new-game values and draws a fresh uniqueId. Only the constructor sets version, so a
 * reset keeps whatever version was loaded.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class SaveData
{
	public string uniqueId;
	public float version;
	public List<SavedUpgrade> upgrades;
	public List<SavedUpgrade> weaponUpgrades;
	public List<SavedUpgrade> petUpgrades;
	public List<SavedUpgrade> skins;
	public int keys;
	public int eyecoins;
	public int eyecoinsPremium;
	public int weaponId;
	public int powerId;
	public bool tutorialCompleted;
	public bool tutorialKeyCompleted;
	public long lastRewardAd;
    public int world;
    public int lap;

    public int nbDied;
    public float totalGameTime;
    public int totalEnemiesDefeated;
    public int totalEyecoins;

	public SaveData()
	{
        // The lists must exist before Reset runs, because Reset clears them rather than recreating
        // them.
        this.upgrades = new List<SavedUpgrade>();
        this.weaponUpgrades = new List<SavedUpgrade>();
        this.petUpgrades = new List<SavedUpgrade>();
        this.skins = new List<SavedUpgrade>();
		this.Reset();

        this.version = 0.0f;
	}

	public void Reset()
	{
		this.uniqueId = Guid.NewGuid().ToString("N");
        this.upgrades.Clear();
        this.weaponUpgrades.Clear();
        this.petUpgrades.Clear();
        this.skins.Clear();
        this.eyecoins = 0;
        this.eyecoinsPremium = 0;
        this.keys = 0;
        this.tutorialCompleted = false;
        this.tutorialKeyCompleted = false;
        this.weaponId = 0;
        this.powerId = 0;
        this.nbDied = 0;
        this.totalGameTime = 0.0f;
        this.totalEnemiesDefeated = 0;
        this.totalEyecoins = 0;
        this.lastRewardAd = 0;
        this.world = 1;
        this.lap = 1;
    }
}
