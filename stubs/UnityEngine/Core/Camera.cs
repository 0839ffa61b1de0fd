// Stand-in for the Unity engine (UnityEngine): Camera. Nothing is drawn.
using System;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        // The first enabled camera on an active object of the running scene.
        public static Camera main
        {
            get
            {
                foreach (Camera c in Host.FindAll<Camera>())
                {
                    if (c.enabled)
                        return c;
                }
                return null;
            }
        }

        // The ray from the camera through a screen point (pixels, origin bottom left): a perspective projection
        // with Unity's default vertical field of view of 60 degrees over the screen's resolution.
        public Ray ScreenPointToRay(Vector3 pos)
        {
            Resolution screen = Screen.currentResolution;
            float half = (float)Math.Tan(Math.PI / 6);
            float x = (pos.x / screen.width * 2f - 1f) * half * screen.width / screen.height;
            float y = (pos.y / screen.height * 2f - 1f) * half;
            return new Ray(transform.position, transform.forward + transform.right * x + transform.up * y);
        }
    }
}
