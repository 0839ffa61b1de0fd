// Stand-in for the Unity engine (UnityEngine): Input, answering from the host's stand-in keyboard and mouse.
namespace UnityEngine
{
    public static class Input
    {
        public static bool GetKey(KeyCode key)
        {
            // Answers from Host.Press and Host.Release; the Down and Up states hold until the next
            // Host.Step ends.
            return Host.IsHeld(key.ToString());
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return Host.WentDown(key.ToString());
        }

        public static bool GetKeyUp(KeyCode key)
        {
            return Host.WentUp(key.ToString());
        }

        // 0 left ("Mouse0"), 1 right ("Mouse1").
        public static bool GetMouseButton(int button)
        {
            return Host.IsHeld("Mouse" + button);
        }

        public static bool GetMouseButtonDown(int button)
        {
            return Host.WentDown("Mouse" + button);
        }

        public static bool GetMouseButtonUp(int button)
        {
            return Host.WentUp("Mouse" + button);
        }

        public static Vector3 mousePosition
        {
            get { return Host.mousePosition; }
        }
    }
}
