// Stand-in for the Unity engine (UnityEngine): MonoBehaviour (scripts: messages, Invoke, coroutines) and Coroutine.
using System.Collections;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal Engine.Messages msgs;
        internal bool awoken;
        internal bool started;
        internal bool running;
        internal bool queued;

        public void Invoke(string methodName, float time)
        {
            Engine.AddInvoke(this, methodName, time, 0f, false);
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            Engine.AddInvoke(this, methodName, time, repeatRate, true);
        }

        public void CancelInvoke()
        {
            Engine.CancelInvokes(this);
        }

        // Runs the first step at once, then one step a frame.
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null)
            {
                Debug.LogError("Coroutine routine is null");
                return null;
            }
            if (!Engine.Live(go) || destroyed)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine(this, routine);
            Engine.coroutines.Add(co);
            Engine.Advance(co);
            return co;
        }

        public void StopAllCoroutines()
        {
            Engine.StopCoroutines(this);
        }
    }

    public sealed class Coroutine
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator routine;
        internal readonly long frame;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
            frame = Engine.frame;
        }
    }
}
