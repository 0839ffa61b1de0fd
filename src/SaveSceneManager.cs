/*
 * Serializable list of saved scenes plus the last scene name and start point; Reset replaces only
 * the scene list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class SaveSceneManager
{
	public List<SavedScene> scenes;
	public string lastSceneName;
	public string lastStartPoint;

	public SaveSceneManager()
	{
		this.Reset();
	}

	public void Reset()
	{
		this.scenes = new List<SavedScene>();
	}
}
