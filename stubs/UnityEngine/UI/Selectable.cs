// Stand-in for the Unity engine (UnityEngine.UI): Selectable and its controls hold their values; Select() moves the selection.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public struct ColorBlock
    {
        public Color normalColor { get; set; }
        public Color highlightedColor { get; set; }
    }

    public class Selectable : UIBehaviour
    {
        // Unity's default block: white, highlighted a light grey.
        public ColorBlock colors { get; set; } = new ColorBlock
        {
            normalColor = new Color(1f, 1f, 1f, 1f),
            highlightedColor = new Color(245f / 255f, 245f / 255f, 245f / 255f, 1f)
        };

        // Makes this the selected object: OnDeselect to the old one, OnSelect to this one, at once.
        public void Select()
        {
            UISelection.Select(gameObject);
        }
    }

    public class Button : Selectable
    {
    }

    public class Toggle : Selectable
    {
        public bool isOn { get; set; }
    }

    public class Slider : Selectable
    {
        public float value { get; set; }
    }

    public class Dropdown : Selectable
    {
        // Replaced, never changed in place, so that an Instantiate copy keeps its own list.
        internal List<string> options = new List<string>();
        int selectedIndex;

        public int value
        {
            get { return selectedIndex; }
            set
            {
                // As Unity: ignored with no options, else clamped to them.
                if (value == selectedIndex || options.Count == 0)
                {
                    return;
                }
                selectedIndex = Math.Clamp(value, 0, options.Count - 1);
            }
        }

        public void AddOptions(List<string> options)
        {
            List<string> all = new List<string>(this.options);
            all.AddRange(options);
            this.options = all;
        }

        public void ClearOptions()
        {
            options = new List<string>();
            selectedIndex = 0;
        }

        // Nothing is drawn here.
        public void RefreshShownValue()
        {
        }
    }
}
