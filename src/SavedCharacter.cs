/*
 * Serializable character snapshot: transform, names, health and energy, six attributes,
 * experience, level and seven skill ranks. Reset is virtual and runs from the constructor, so a
 * subclass's override also runs during construction.
 */
using System;
using UnityEngine;

[Serializable]
public class SavedCharacter
{
	public SavedTransform transform;
	public string firstName;
	public string lastName;
	public string identity;
	public float maxHP;
	public float currentHP;
	public float maxEnergy;
	public float currentEnergy;
	public float agility;
	public float constitution;
	public float dexterity;
	public float strength;
	public float intelligence;
	public float power;
	public float currentXp;
	public int level;
	//Skills
	public int acrobatics;
	public int traps;
	public int featStrength;
	public int toughness;
	public int medicine;
	public int consecration;
	public int rhetoric;

	public SavedCharacter()
	{
		this.Reset();
	}

	public virtual void Reset()
	{
        // Names, HP and energy are left untouched; only the transform, identity, level, XP,
        // attributes and skills are reset.
        this.transform = null;
        this.identity = null;
        this.level = 1;
        this.currentXp = 0f;
        
        this.agility = 8.0f;
        this.constitution = 4.0f;
        this.dexterity = 4.0f;
        this.strength = 4.0f;
        this.intelligence = 8.0f;
        this.power = 4.0f;
        
        this.acrobatics = this.traps = this.featStrength = this.toughness = this.medicine = this.consecration
			= this.rhetoric = 0;
	}
}
