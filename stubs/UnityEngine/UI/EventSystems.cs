// Stand-in for the Unity engine (UnityEngine.EventSystems): the UI base class, the event handler interfaces and the selected object.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
    }

    public interface IEventSystemHandler
    {
    }

    public interface ISelectHandler : IEventSystemHandler
    {
        void OnSelect(BaseEventData eventData);
    }

    public interface IDeselectHandler : IEventSystemHandler
    {
        void OnDeselect(BaseEventData eventData);
    }

    public interface IPointerEnterHandler : IEventSystemHandler
    {
        void OnPointerEnter(PointerEventData eventData);
    }

    public interface IPointerExitHandler : IEventSystemHandler
    {
        void OnPointerExit(PointerEventData eventData);
    }

    public class BaseEventData
    {
        /// <summary>
        /// Internal and without arguments here, unlike Unity, where this constructor is public and
        /// takes the EventSystem; only stub code can make one.
        /// </summary>
        internal BaseEventData()
        {
        }
    }

    public class PointerEventData : BaseEventData
    {
        internal PointerEventData()
        {
        }
    }

    // The event system's selected object, as EventSystem.SetSelectedGameObject keeps it.
    internal static class UISelection
    {
        /// <summary>
        /// One static selection for the whole process, where Unity keeps it on each EventSystem
        /// instance and game code reads it through EventSystem.current.
        /// </summary>
        internal static GameObject selected;
        static bool selecting;

        static UISelection()
        {
            Host.Resetting += () => { selected = null; selecting = false; };
        }

        internal static void Select(GameObject target)
        {
            // Unity ignores a Select made while a selection is under way (from an OnSelect/OnDeselect).
            if (selecting || target == selected)
            {
                return;
            }
            selecting = true;
            try
            {
                BaseEventData data = new BaseEventData();
                GameObject previous = selected;
                foreach (IDeselectHandler handler in Handlers<IDeselectHandler>(previous))
                {
                    handler.OnDeselect(data);
                }
                selected = target;
                foreach (ISelectHandler handler in Handlers<ISelectHandler>(target))
                {
                    handler.OnSelect(data);
                }
            }
            finally
            {
                selecting = false;
            }
        }

        // The components of the object itself that take the event: enabled, on an active object.
        static List<T> Handlers<T>(GameObject target)
        {
            List<T> found = new List<T>();
            if (target == null || !target.activeInHierarchy)
            {
                return found;
            }
            foreach (Component component in target.transform.GetComponentsInChildren<Component>())
            {
                if (component.gameObject != target || !(component is T handler))
                {
                    continue;
                }
                if (component is Behaviour behaviour && !behaviour.enabled)
                {
                    continue;
                }
                found.Add(handler);
            }
            return found;
        }
    }
}
