// Stand-in for the Unity engine (UnityEngine): Animator records the state played and the parameters set; no clip runs.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        internal string state;
        // Replaced, never changed in place, so that an Instantiate copy keeps its own parameters.
        internal Dictionary<string, float> floats = new Dictionary<string, float>();

        public void Play(string stateName)
        {
            state = stateName;
        }

        public void SetFloat(string name, float value)
        {
            if (floats.TryGetValue(name, out float old) && old == value)
            {
                return;
            }
            Dictionary<string, float> changed = new Dictionary<string, float>(floats);
            changed[name] = value;
            floats = changed;
        }
    }
}
