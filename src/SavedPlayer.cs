/*
 * Player snapshot that extends SavedCharacter with karma, a next-level XP value, four equipped
 * power slots, an inventory, new attribute, skill and power points, and per-power points.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class SavedPlayer : SavedCharacter
{
	public int karma;
	public int nextLvlXp;
	public int[] equipedPowers;
	public SavedInventory inventory;
	public int newAttributePoint;
	public int newSkillPoint;
	public int newPowerPoint;
	public List<SavedPowerPoints> powerPoints;
    // auto assign point option
    public bool autoAssign = true;

	/// <summary>
	/// The base constructor already calls this override, so Reset runs twice; both runs give the
	/// same result, and autoAssign keeps its initializer value because Reset never touches it.
	/// </summary>
	public SavedPlayer() { this.Reset(); }

	public override void Reset()
	{
		base.Reset();
		this.karma = this.newAttributePoint = this.newSkillPoint = this.newPowerPoint = 0;
		this.equipedPowers = new int[4];
		this.equipedPowers[0] = this.equipedPowers[1] = this.equipedPowers[2] = this.equipedPowers[3] = -1;
		this.inventory = new SavedInventory();
		this.powerPoints = new List<SavedPowerPoints>();
	}
}
