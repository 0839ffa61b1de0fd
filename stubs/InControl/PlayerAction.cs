// Stand-in for InControl (InControl): actions bound to the stand-in devices' keys, mouse buttons and gamepad controls.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace InControl
{
    public class PlayerAction : OneAxisInputControl
    {
        // Each binding is a set of control names (Host control names) that must all be held.
        readonly List<string[]> bindings = new List<string[]>();

        /// <summary>
        /// The name is dropped here. InControl's PlayerAction keeps it as Name and is created with
        /// its owning PlayerActionSet.
        /// </summary>
        internal PlayerAction(string name)
        {
        }

        public void AddDefaultBinding(InputControlType control)
        {
            if (control != InputControlType.None)
            {
                bindings.Add(new string[] { control.ToString() });
            }
        }

        public void AddDefaultBinding(params Key[] keys)
        {
            List<string> names = new List<string>();
            foreach (Key key in keys)
            {
                if (key != Key.None)
                {
                    names.Add(key.ToString());
                }
            }
            if (names.Count > 0)
            {
                bindings.Add(names.ToArray());
            }
        }

        /// <summary>
        /// Only the left and right buttons get a binding; any other Mouse value binds nothing.
        /// InControl can also bind the middle button and the wheel.
        /// </summary>
        public void AddDefaultBinding(Mouse button)
        {
            if (button == Mouse.LeftButton)
            {
                bindings.Add(new string[] { "Mouse0" });
            }
            else if (button == Mouse.RightButton)
            {
                bindings.Add(new string[] { "Mouse1" });
            }
        }

        internal override bool Held()
        {
            foreach (string[] binding in bindings)
            {
                if (Array.TrueForAll(binding, Host.IsHeld))
                {
                    return true;
                }
            }
            return false;
        }

        // A binding goes down in the frame its last control went down while the others are held.
        internal override bool Down()
        {
            foreach (string[] binding in bindings)
            {
                bool down = Array.Exists(binding, Host.WentDown);
                bool all = Array.TrueForAll(binding, control => Host.IsHeld(control) || Host.WentDown(control));
                if (down && all)
                {
                    return true;
                }
            }
            return false;
        }
    }

    public class PlayerTwoAxisAction : TwoAxisInputControl
    {
        readonly PlayerAction negativeX;
        readonly PlayerAction positiveX;
        readonly PlayerAction negativeY;
        readonly PlayerAction positiveY;

        internal PlayerTwoAxisAction(PlayerAction negativeX, PlayerAction positiveX, PlayerAction negativeY, PlayerAction positiveY)
        {
            this.negativeX = negativeX;
            this.positiveX = positiveX;
            this.negativeY = negativeY;
            this.positiveY = positiveY;
        }

        /// <summary>
        /// This stub only gives -1, 0 or 1, while InControl passes analog amounts from sticks
        /// through.
        /// </summary>
        internal override float GetX()
        {
            return (positiveX.IsPressed ? 1f : 0f) - (negativeX.IsPressed ? 1f : 0f);
        }

        internal override float GetY()
        {
            return (positiveY.IsPressed ? 1f : 0f) - (negativeY.IsPressed ? 1f : 0f);
        }

        // Pressed this frame: non-zero now, zero from the actions that were already held.
        internal override bool Down()
        {
            bool now = GetX() != 0f || GetY() != 0f;
            bool before = Before(positiveX) != Before(negativeX) || Before(positiveY) != Before(negativeY);
            return now && !before;
        }

        static bool Before(PlayerAction action)
        {
            return action.IsPressed && !action.WasPressed;
        }
    }
}
