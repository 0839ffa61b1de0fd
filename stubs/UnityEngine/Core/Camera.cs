// Stand-in for the Unity engine (UnityEngine): Camera. Nothing is drawn.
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

        // A plain ray from the camera along its forward.
        public Ray ScreenPointToRay(Vector3 pos)
        {
            return new Ray(transform.position, transform.forward);
        }
    }
}
