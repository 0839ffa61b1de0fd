// Stand-in for InControl (InControl): the one- and two-axis controls that player actions are.
namespace InControl
{
    public class OneAxisInputControl
    {
        internal OneAxisInputControl()
        {
        }

        public bool IsPressed
        {
            get { return Held(); }
        }

        // True only during the frame one of its bindings went down.
        public bool WasPressed
        {
            get { return Down(); }
        }

        internal virtual bool Held()
        {
            return false;
        }

        internal virtual bool Down()
        {
            return false;
        }

        /// <summary>
        /// A null control converts to false in this stub; InControl's operator reads the control's
        /// state, so it throws on null.
        /// </summary>
        public static implicit operator bool(OneAxisInputControl control)
        {
            return !ReferenceEquals(control, null) && control.IsPressed;
        }
    }

    public class TwoAxisInputControl
    {
        internal TwoAxisInputControl()
        {
        }

        public float X
        {
            get { return GetX(); }
        }

        public float Y
        {
            get { return GetY(); }
        }

        public bool WasPressed
        {
            get { return Down(); }
        }

        internal virtual float GetX()
        {
            return 0f;
        }

        internal virtual float GetY()
        {
            return 0f;
        }

        internal virtual bool Down()
        {
            return false;
        }
    }
}
