/*
 * Serializable record of one scene name, kept in SaveSceneManager's list.
 */
using System;
using UnityEngine;

[Serializable]
public class SavedScene
{
	public string sceneName;
}
