/*
 * States the game can be in, with inGame as the default value.
 */
using UnityEngine;

public enum GameStateType
{
    inGame, 
    inDialog,
    inMenu,
    inCinematic,
    inPause,
    inTutorial,
    inDeath
}
