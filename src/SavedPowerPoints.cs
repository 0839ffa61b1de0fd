/*
 * Serializable pair of a power id and its point count; the default form uses id -1 and 0 points.
 */
using UnityEngine;

[System.Serializable]
public class SavedPowerPoints
{
	public int id;
	public int points;

	public SavedPowerPoints()
	{
		this.id = -1;
		this.points = 0;
	}

	public SavedPowerPoints(int id, int points)
	{
		this.id = id;
		this.points = points;
	}
}
