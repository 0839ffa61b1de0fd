/*
 * Inspector pair linking one layout character to the prefab it spawns.
 */
using UnityEngine;

namespace LevelGeneration
{
    public class RoomSymbol : MonoBehaviour
    {
        public char symbol;
        public GameObject prefab;
    }
}
