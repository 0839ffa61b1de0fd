// Stand-in for the Unity engine (UnityEngine): Animator; no clip runs.
namespace UnityEngine
{
    public class Animator : Behaviour
    {
        public void Play(string stateName)
        {
        }

        public void SetFloat(string name, float value)
        {
        }
    }
}
