// Stand-in for the Unity engine (UnityEngine, UnityEngine.UI): ScrollRect, GridLayoutGroup, CanvasGroup and Canvas hold what the code writes; no layout is computed.
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour
    {
    }

    public class GridLayoutGroup : UIBehaviour
    {
        public enum Constraint
        {
            Flexible,
            FixedColumnCount,
            FixedRowCount
        }

        public Vector2 cellSize { get; set; } = new Vector2(100f, 100f);
        public Constraint constraint { get; set; }
        public int constraintCount { get; set; } = 2;
    }
}

namespace UnityEngine
{
    public class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
    }

    public class Canvas : Behaviour
    {
        // Nothing is laid out, so nothing to update.
        public static void ForceUpdateCanvases()
        {
        }
    }
}
