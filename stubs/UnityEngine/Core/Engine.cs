// Stand-in for the Unity engine (UnityEngine): the internal object registry, message dispatch, lifecycle, Invoke, coroutines and Destroy.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    internal static class Engine
    {
        internal sealed class Messages
        {
            internal MethodInfo Awake, OnEnable, Start, Update, FixedUpdate, LateUpdate, OnDestroy;
        }

        sealed class Invocation
        {
            internal MonoBehaviour owner;
            internal string name;
            internal double due;
            internal float rate;
            internal bool repeat;
            internal bool cancelled;
        }

        const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        const double Eps = 1e-6;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Component> components = new List<Component>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Invocation> invokes = new List<Invocation>();
        static readonly List<Object> toDestroy = new List<Object>();
        static readonly List<KeyValuePair<Object, double>> timedDestroys = new List<KeyValuePair<Object, double>>();
        static readonly List<MonoBehaviour> deferred = new List<MonoBehaviour>();
        static readonly Dictionary<Type, Messages> messageCache = new Dictionary<Type, Messages>();
        static readonly Dictionary<(Type, string), MethodInfo[]> namedCache = new Dictionary<(Type, string), MethodInfo[]>();
        static readonly Dictionary<Type, KeyValuePair<int, List<Component>>> byType = new Dictionary<Type, KeyValuePair<int, List<Component>>>();
        static int version;
        internal static int deferDepth;
        internal static long frame;
        internal static bool inFrame;
        static bool dirty;

        internal static void Register(GameObject go)
        {
            objects.Add(go);
        }

        internal static void Register(Component c)
        {
            components.Add(c);
            version++;
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null)
            {
                mb.msgs = MessagesOf(mb.GetType());
                behaviours.Add(mb);
            }
        }

        internal static object Create(Type type)
        {
            try
            {
                return Activator.CreateInstance(type, true);
            }
            catch (TargetInvocationException e) when (e.InnerException != null)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }

        // The registered components of a type (kept until components are added or dropped).
        internal static List<Component> OfType(Type type)
        {
            KeyValuePair<int, List<Component>> entry;
            if (byType.TryGetValue(type, out entry) && entry.Key == version)
                return entry.Value;
            List<Component> list = new List<Component>();
            foreach (Component c in components)
            {
                if (type.IsInstanceOfType(c))
                    list.Add(c);
            }
            byType[type] = new KeyValuePair<int, List<Component>>(version, list);
            return list;
        }

        internal static bool Live(GameObject go)
        {
            return (object)go != null && !go.destroyed && go.activeInHierarchy && go.inScene;
        }

        internal static bool CanRun(MonoBehaviour b)
        {
            return !b.destroyed && b.awoken && b.enabledFlag && Live(b.go);
        }

        // ---- messages ----

        internal static Messages MessagesOf(Type type)
        {
            Messages m;
            if (!messageCache.TryGetValue(type, out m))
            {
                m = new Messages
                {
                    Awake = FindMessage(type, "Awake"),
                    OnEnable = FindMessage(type, "OnEnable"),
                    Start = FindMessage(type, "Start"),
                    Update = FindMessage(type, "Update"),
                    FixedUpdate = FindMessage(type, "FixedUpdate"),
                    LateUpdate = FindMessage(type, "LateUpdate"),
                    OnDestroy = FindMessage(type, "OnDestroy"),
                };
                messageCache[type] = m;
            }
            return m;
        }

        // A parameterless method of that name, any access, on the type or a base.
        internal static MethodInfo FindMessage(Type type, string name)
        {
            foreach (MethodInfo m in Named(type, name))
            {
                if (m.GetParameters().Length == 0)
                    return m;
            }
            return null;
        }

        // Methods of that name with no or one parameter, most derived first.
        static MethodInfo[] Named(Type type, string name)
        {
            MethodInfo[] found;
            if (!namedCache.TryGetValue((type, name), out found))
            {
                List<MethodInfo> list = new List<MethodInfo>();
                for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
                {
                    foreach (MethodInfo m in t.GetMethods(Declared))
                    {
                        if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition)
                            list.Add(m);
                    }
                }
                found = list.ToArray();
                namedCache[(type, name)] = found;
            }
            return found;
        }

        internal static object Call(object target, MethodInfo method, params object[] args)
        {
            if (method == null)
                return null;
            try
            {
                return method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
            }
            catch (TargetInvocationException e) when (e.InnerException != null)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }

        // Calls the method of that name if the behaviour has one taking no argument or the one given.
        internal static bool Send(MonoBehaviour b, string name, object arg, bool hasArg)
        {
            MethodInfo none = null, one = null;
            foreach (MethodInfo m in Named(b.GetType(), name))
            {
                ParameterInfo[] ps = m.GetParameters();
                if (ps.Length == 0)
                {
                    if (none == null)
                        none = m;
                }
                else if (one == null)
                {
                    Type pt = ps[0].ParameterType;
                    if (!hasArg || (arg == null ? !pt.IsValueType : pt.IsInstanceOfType(arg)))
                        one = m;
                }
            }
            if (hasArg && one != null)
                Call(b, one, new object[] { arg });
            else if (none != null)
                Call(b, none);
            else if (one != null)
            {
                Type pt = one.GetParameters()[0].ParameterType;
                Call(b, one, new object[] { pt.IsValueType ? Activator.CreateInstance(pt) : null });
            }
            else
                return false;
            return true;
        }

        internal static void Broadcast(GameObject go, string name, object arg, bool hasArg)
        {
            if (BroadcastTo(go, name, arg, hasArg) == 0)
                Debug.LogError("BroadcastMessage " + name + " has no receiver!");
        }

        static int BroadcastTo(GameObject go, string name, object arg, bool hasArg)
        {
            int receivers = 0;
            foreach (Component c in go.comps.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null && !mb.destroyed && Send(mb, name, arg, hasArg))
                    receivers++;
            }
            foreach (Transform child in go.tr.children.ToArray())
            {
                if (child.go.active && !child.go.destroyed)
                    receivers += BroadcastTo(child.go, name, arg, hasArg);
            }
            return receivers;
        }

        // ---- lifecycle ----

        // Awake once, then OnEnable if enabled; held back while a scene is being built.
        internal static void Wake(MonoBehaviour b)
        {
            if (deferDepth > 0)
            {
                if (!b.queued)
                {
                    b.queued = true;
                    deferred.Add(b);
                }
                return;
            }
            if (b.destroyed || !Live(b.go))
                return;
            if (!b.awoken)
            {
                b.awoken = true;
                Call(b, b.msgs.Awake);
                if (b.destroyed || !Live(b.go))
                    return;
            }
            if (b.enabledFlag)
                Enable(b);
        }

        // The object went out of the running scene: its coroutines stop.
        internal static void Sleep(MonoBehaviour b)
        {
            StopCoroutines(b);
            Disable(b);
        }

        internal static void Enable(MonoBehaviour b)
        {
            if (b.running)
                return;
            b.running = true;
            Call(b, b.msgs.OnEnable);
        }

        /// <summary>
        /// No OnDisable message is ever sent in this stub, since Messages has no entry for it;
        /// Unity calls OnDisable when a behaviour is disabled, when its object goes inactive and
        /// before OnDestroy.
        /// </summary>
        internal static void Disable(MonoBehaviour b)
        {
            b.running = false;
        }

        // Runs a change to the hierarchy, then wakes or puts to sleep the behaviours it brought in or out of the running scene.
        internal static void Change(GameObject root, Action change)
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            List<bool> was = new List<bool>();
            foreach (GameObject g in Subtree(root))
            {
                bool live = Live(g);
                foreach (Component c in g.comps)
                {
                    if (c is MonoBehaviour mb)
                    {
                        list.Add(mb);
                        was.Add(live);
                    }
                }
            }
            change();
            for (int i = 0; i < list.Count; i++)
            {
                bool now = Live(list[i].go);
                if (now && !was[i])
                    Wake(list[i]);
                else if (!now && was[i])
                    Sleep(list[i]);
            }
        }

        internal static List<GameObject> Subtree(GameObject root)
        {
            List<GameObject> list = new List<GameObject>();
            AddSubtree(root.tr, list);
            return list;
        }

        static void AddSubtree(Transform t, List<GameObject> list)
        {
            list.Add(t.go);
            foreach (Transform child in t.children)
                AddSubtree(child, list);
        }

        // Awake/OnEnable for everything created inside, once build returns (as a scene load does).
        internal static void Build(Action build)
        {
            deferDepth++;
            try
            {
                build();
            }
            finally
            {
                deferDepth--;
            }
            if (deferDepth > 0)
                return;
            for (int i = 0; i < deferred.Count; i++)
            {
                deferred[i].queued = false;
                Wake(deferred[i]);
            }
            deferred.Clear();
        }

        // ---- frame phases ----

        internal static void StartPhase()
        {
            foreach (MonoBehaviour b in behaviours.ToArray())
            {
                if (b.started || !CanRun(b))
                    continue;
                b.started = true;
                Call(b, b.msgs.Start);
            }
        }

        internal static void UpdatePhase(Func<Messages, MethodInfo> which)
        {
            foreach (MonoBehaviour b in behaviours.ToArray())
            {
                MethodInfo m = which(b.msgs);
                if (m != null && b.started && CanRun(b))
                    Call(b, m);
            }
        }

        // ---- Invoke ----

        internal static void AddInvoke(MonoBehaviour b, string name, float time, float rate, bool repeat)
        {
            invokes.Add(new Invocation { owner = b, name = name, due = Time.now + time, rate = rate, repeat = repeat && rate > 0f });
        }

        internal static void CancelInvokes(MonoBehaviour b)
        {
            foreach (Invocation inv in invokes)
            {
                if (inv.owner == (object)b)
                    inv.cancelled = true;
            }
        }

        internal static void InvokePhase()
        {
            foreach (Invocation inv in invokes.Where(i => !i.cancelled).OrderBy(i => i.due).ToArray())
            {
                if (inv.cancelled)
                    continue;
                if (inv.owner.destroyed || !inv.owner.go.inScene)
                {
                    inv.cancelled = true;
                    continue;
                }
                if (Time.now + Eps < inv.due)
                    continue;
                if (inv.repeat)
                    inv.due += inv.rate;
                else
                    inv.cancelled = true;
                MethodInfo m = FindMessage(inv.owner.GetType(), inv.name);
                if (m == null)
                    Debug.LogError("Trying to Invoke method: " + inv.owner.GetType().Name + "." + inv.name + " couldn't be called.");
                else
                    Call(inv.owner, m);
            }
            invokes.RemoveAll(i => i.cancelled);
        }

        // ---- coroutines ----

        // Runs the coroutine up to its next yield.
        internal static void Advance(Coroutine co)
        {
            if (!co.routine.MoveNext())
                co.done = true;
        }

        internal static void CoroutinePhase()
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done)
                    continue;
                if (co.owner.destroyed || !Live(co.owner.go))
                {
                    co.done = true;
                    continue;
                }
                if (co.frame == frame)
                    continue;
                Advance(co);
            }
            coroutines.RemoveAll(c => c.done);
        }

        internal static void StopCoroutines(MonoBehaviour b)
        {
            foreach (Coroutine co in coroutines)
            {
                if (co.owner == (object)b)
                    co.done = true;
            }
        }

        // ---- Destroy ----

        internal static void Destroy(Object obj, float t)
        {
            if ((object)obj == null || obj.destroyed)
                return;
            if (t > 0f)
                timedDestroys.Add(new KeyValuePair<Object, double>(obj, Time.now + t));
            else
                toDestroy.Add(obj);
        }

        internal static void DestroyPhase()
        {
            for (int i = 0; i < timedDestroys.Count; i++)
            {
                if (timedDestroys[i].Value <= Time.now + Eps)
                {
                    toDestroy.Add(timedDestroys[i].Key);
                    timedDestroys.RemoveAt(i--);
                }
            }
            for (int i = 0; i < toDestroy.Count; i++)
                DestroyNow(toDestroy[i]);
            toDestroy.Clear();
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed)
                return;
            if (obj is GameObject go)
            {
                List<GameObject> all = Subtree(go);
                go.tr.Link(null);
                foreach (GameObject g in all)
                {
                    g.destroyed = true;
                    foreach (Component c in g.comps)
                    {
                        if (c is MonoBehaviour b && b.awoken)
                            Call(b, b.msgs.OnDestroy);
                        c.destroyed = true;
                    }
                }
            }
            else if (obj is Transform)
            {
                Debug.LogError("Can't destroy Transform component of '" + obj.name + "'. If you want to destroy the game object, please call 'Destroy' on the game object instead.");
                return;
            }
            else if (obj is Component comp)
            {
                // A component destroyed on its own gets no OnDestroy call here, even an awoken
                // MonoBehaviour; Unity calls OnDestroy on a MonoBehaviour destroyed this way.
                comp.destroyed = true;
                comp.go.comps.Remove(comp);
            }
            else
            {
                obj.destroyed = true;
            }
            dirty = true;
        }

        // Drops destroyed things from the registry.
        internal static void Compact()
        {
            if (!dirty)
                return;
            dirty = false;
            objects.RemoveAll(o => o.destroyed);
            components.RemoveAll(c => c.destroyed);
            version++;
            behaviours.RemoveAll(b => b.destroyed);
        }

        internal static void Clear()
        {
            foreach (GameObject go in objects)
                go.destroyed = true;
            foreach (Component c in components)
                c.destroyed = true;
            objects.Clear();
            components.Clear();
            byType.Clear();
            version++;
            behaviours.Clear();
            coroutines.Clear();
            invokes.Clear();
            toDestroy.Clear();
            timedDestroys.Clear();
            deferred.Clear();
            deferDepth = 0;
            frame = 0;
            inFrame = false;
            dirty = false;
        }
    }
}
