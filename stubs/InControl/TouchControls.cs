// Stand-in for InControl (InControl): on-screen touch controls; they hold their fields, nothing is drawn.
using System;
using UnityEngine;

namespace InControl
{
    public class TouchManager : MonoBehaviour
    {
        public static TouchManager Instance { get; private set; }

        public bool controlsEnabled = true;
        public bool enableControlsOnTouch = false;

        static TouchManager()
        {
            Host.Resetting += () => Instance = null;
        }

        void Awake()
        {
            Instance = this;
        }
    }

    public abstract class TouchControl : MonoBehaviour
    {
        /// <summary>
        /// Only None is defined in this stub; InControl's ButtonTarget also names the controls a
        /// touch button can drive.
        /// </summary>
        public enum ButtonTarget
        {
            None
        }
    }

    public class TouchButtonControl : TouchControl
    {
        public TouchSprite button = new TouchSprite();
        public ButtonTarget target = ButtonTarget.None;
    }

    [Serializable]
    public class TouchSprite
    {
        public Color BusyColor = new Color(1f, 1f, 1f, 1f);
        public Sprite BusySprite;
        public Color IdleColor = new Color(1f, 1f, 1f, 0.5f);
        public Sprite IdleSprite;
    }
}
