/*
 * Serializable copy of a position, rotation and scale, set through its constructor.
 */
using UnityEngine;

[System.Serializable]
public class SavedTransform
{
	public Vector3 position;
	public Quaternion rotation;
	public Vector3 scale;

	public SavedTransform(Vector3 position, Quaternion rotation, Vector3 scale)
	{
		this.position = position;
		this.rotation = rotation;
		this.scale = scale;
	}
}
