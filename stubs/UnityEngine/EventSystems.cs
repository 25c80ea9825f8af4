// Stand-in for the Unity engine's event system, written for this project. The host picks the object under the pointer
// and calls EventSystem.Click. No scene holds an EventSystem object, so current is null, as the game's input code allows.
using System;
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface ICancelHandler : IEventSystemHandler { void OnCancel(BaseEventData eventData); }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
    }

    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current { get; }

        public bool IsPointerOverGameObject() { return false; }

        // A press and release on go: pointer down goes to the nearest object (go or a parent) with an active down
        // handler, up to that same object (or to the click handler when nothing took the press), and click to it
        // when it is still the nearest click handler. Returns whether anything took the press.
        public static bool Click(GameObject go)
        {
            if (go == null || !go.activeInHierarchy) return false;
            var data = new PointerEventData(current);
            GameObject press = HandlerObject<IPointerDownHandler>(go);
            GameObject clickAtPress = HandlerObject<IPointerClickHandler>(go);
            Execute<IPointerDownHandler>(press, h => h.OnPointerDown(data));
            if (press == null) press = clickAtPress;
            if (press == null) return false;
            Execute<IPointerUpHandler>(press, h => h.OnPointerUp(data));
            if (HandlerObject<IPointerClickHandler>(go) == press) Execute<IPointerClickHandler>(press, h => h.OnPointerClick(data));
            return true;
        }

        static List<T> Handlers<T>(GameObject go) where T : class
        {
            var list = new List<T>();
            if (go == null) return list;
            foreach (Component c in go.GetComponents<Component>())
            {
                if (c == null || !(c is T h)) continue;
                if (c is Behaviour b ? b.isActiveAndEnabled : c.gameObject.activeInHierarchy) list.Add(h);
            }
            return list;
        }

        static GameObject HandlerObject<T>(GameObject go) where T : class
        {
            for (Transform t = go.transform; t != null; t = t.parent)
                if (Handlers<T>(t.gameObject).Count > 0) return t.gameObject;
            return null;
        }

        static void Execute<T>(GameObject target, Action<T> call) where T : class
        {
            foreach (T h in Handlers<T>(target))
            {
                try { call(h); }
                catch (Exception e) { EngineHost.Report(e); }
            }
        }
    }
}
