/*
 * Maps layout characters to prefabs for predefined rooms. Awake fills the dictionary, and a
 * repeated symbol makes Dictionary.Add throw. Get returns null for unknown characters, which Room
 * skips.
 */
using System.Collections.Generic;
using UnityEngine;

namespace LevelGeneration
{
    public class SymbolsController : MonoBehaviour
    {
        public List<RoomSymbol> roomSymbols;
        private Dictionary<char, GameObject> dict;

        void Awake()
        {
            this.dict = new Dictionary<char, GameObject>();
            foreach (var roomSymbol in roomSymbols)
            {
                this.dict.Add(roomSymbol.symbol,roomSymbol.prefab);
            }
        }

        public GameObject Get(char symbol)
        {
            GameObject pf = null;
            dict.TryGetValue(symbol, out pf);
            return pf;
        }
    }
}
