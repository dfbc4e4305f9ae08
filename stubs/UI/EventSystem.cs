// Stand-in for Unity UI (UnityEngine.EventSystems): EventSystem.current, RaycastAll over active Graphics, and the
// pointer device that the host drives, sending pointer and drag events as Unity's ExecuteEvents and its input
// module do.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        public bool IsActive() => isActiveAndEnabled;
    }

    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
    public interface IInitializePotentialDragHandler : IEventSystemHandler { void OnInitializePotentialDrag(PointerEventData eventData); }
    public interface ISubmitHandler : IEventSystemHandler { void OnSubmit(BaseEventData eventData); }

    public class BaseEventData
    {
        /// <summary>
        /// The event system argument is ignored; Unity keeps it for the event's current input
        /// module and selected object.
        /// </summary>
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
        public Vector2 position;
        public Vector2 pressPosition;
        public Vector2 delta;
        public GameObject pointerPress;
        public GameObject pointerClick;
        public GameObject pointerDrag;
        public bool dragging;
        public bool eligibleForClick;
        public bool useDragThreshold = true;
        public RaycastResult pointerCurrentRaycast;
        public bool IsPointerMoving() => delta.sqrMagnitude > 0f;
    }

    public struct RaycastResult
    {
        public GameObject gameObject;
    }

    // Unity's Script Execution Order lists the EventSystem at -1000: touches are handled before the scripts' Update.
    [DefaultExecutionOrder(-1000)]
    public class EventSystem : UIBehaviour
    {
        // As in Unity: the first enabled EventSystem is the current one.
        static readonly List<EventSystem> systems = new List<EventSystem>();
        public static EventSystem current
        {
            get { systems.RemoveAll(s => s == null); return systems.Count > 0 ? systems[0] : null; }
        }
        public int pixelDragThreshold = 10;

        private void OnEnable() { systems.Add(this); }
        private void OnDisable() { systems.Remove(this); }

        // As in Unity, the touches that came since the last frame are handled in the current EventSystem's Update.
        private void Update()
        {
            if (current == this) PointerDevice.Process();
        }

        // Every Graphic that a touch at eventData.position hits, top-most first.
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            var hits = new List<(Graphic g, int order, int depth)>();
            int drawIndex = 0;
            // A graphic counts only under an enabled Canvas; unlike Unity, no GraphicRaycaster is
            // needed on that canvas, and cameras, sorting layers and blocking objects play no
            // part.
            foreach (GameObject root in Engine.LiveObjects().Where(g => g.transform.parent == null && g.activeInHierarchy))
                Collect(root.transform, null, eventData.position, ref drawIndex, hits);
            foreach (var h in hits.OrderByDescending(h => h.order).ThenByDescending(h => h.depth))
                raycastResults.Add(new RaycastResult { gameObject = h.g.gameObject });
        }

        // Walks the hierarchy in draw order (parents before children, earlier siblings first).
        static void Collect(Transform t, Canvas canvas, Vector2 point, ref int drawIndex, List<(Graphic, int, int)> hits)
        {
            if (!t.gameObject.activeInHierarchy) return;
            Canvas own = t.gameObject.GetComponent<Canvas>();
            // Unlike Unity, overrideSorting on a nested canvas is ignored: its graphics always
            // take the root canvas's sortingOrder.
            if (own != null && own.enabled && canvas == null) canvas = own; // a nested canvas sorts with its root
            foreach (Graphic g in t.gameObject.GetComponents<Graphic>())
            {
                if (!g.enabled) continue;
                int depth = drawIndex++;
                if (canvas != null && g.raycastTarget && Hits(g, point)) hits.Add((g, canvas.sortingOrder, depth));
            }
            foreach (Transform c in t.children.ToList()) Collect(c, canvas, point, ref drawIndex, hits);
        }

        static bool Hits(Graphic g, Vector2 point)
        {
            if (!RectTransformUtility.RectangleContainsScreenPoint(g.rectTransform, point)) return false;
            // Content of a ScrollRect is hit only where its viewport shows it.
            for (Transform t = g.transform; t != null; t = t.parent)
            {
                // Unity clips hits by Mask and RectMask2D components, not by ScrollRect; here the
                // viewport of any ScrollRect whose content holds the graphic clips it, with or
                // without a mask.
                ScrollRect sr = t.gameObject.GetComponent<ScrollRect>();
                if (sr != null && sr.content != null && g.transform.IsChildOf(sr.content)
                    && !RectTransformUtility.RectangleContainsScreenPoint(sr.ViewRect, point)) return false;
            }
            return true;
        }
    }

    public static class ExecuteEvents
    {
        public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);
        public static readonly EventFunction<ISubmitHandler> submitHandler = (h, d) => h.OnSubmit(d);
        public static readonly EventFunction<IPointerDownHandler> pointerDownHandler = (h, d) => h.OnPointerDown((PointerEventData)d);
        public static readonly EventFunction<IPointerUpHandler> pointerUpHandler = (h, d) => h.OnPointerUp((PointerEventData)d);
        public static readonly EventFunction<IPointerClickHandler> pointerClickHandler = (h, d) => h.OnPointerClick((PointerEventData)d);
        public static readonly EventFunction<IInitializePotentialDragHandler> initializePotentialDrag = (h, d) => h.OnInitializePotentialDrag((PointerEventData)d);
        public static readonly EventFunction<IBeginDragHandler> beginDragHandler = (h, d) => h.OnBeginDrag((PointerEventData)d);
        public static readonly EventFunction<IDragHandler> dragHandler = (h, d) => h.OnDrag((PointerEventData)d);
        public static readonly EventFunction<IEndDragHandler> endDragHandler = (h, d) => h.OnEndDrag((PointerEventData)d);

        static List<T> Handlers<T>(GameObject target)
        {
            var list = new List<T>();
            if (target == null || !target.activeInHierarchy) return list;
            foreach (Component c in target.GetComponents<Component>())
                if (c is T h && (!(c is Behaviour b) || b.isActiveAndEnabled)) list.Add(h);
            return list;
        }

        // Sends the event to every component on the target that handles it.
        public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
        {
            List<T> handlers = Handlers<T>(target);
            foreach (T h in handlers)
            {
                try { functor(h, eventData); }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    // Unity only logs the exception and goes on to the next handler; rethrowing
                    // when Host.ThrowExceptions is set is this stub's own.
                    if (Host.ThrowExceptions) throw;
                }
            }
            return handlers.Count > 0;
        }

        public static bool CanHandleEvent<T>(GameObject go) where T : IEventSystemHandler => Handlers<T>(go).Count > 0;

        // The first object from root up the hierarchy that handles the event.
        public static GameObject GetEventHandler<T>(GameObject root) where T : IEventSystemHandler
        {
            if (root == null) return null;
            for (Transform t = root.transform; t != null; t = t.parent)
                if (CanHandleEvent<T>(t.gameObject)) return t.gameObject;
            return null;
        }

        public static GameObject ExecuteHierarchy<T>(GameObject root, BaseEventData eventData, EventFunction<T> callbackFunction) where T : IEventSystemHandler
        {
            GameObject handler = GetEventHandler<T>(root);
            if (handler != null) Execute(handler, eventData, callbackFunction);
            return handler;
        }
    }

    public enum EventTriggerType { PointerEnter, PointerExit, PointerDown, PointerUp, PointerClick, Drag, Drop, Scroll, UpdateSelected, Select, Deselect, Move, InitializePotentialDrag, BeginDrag, EndDrag, Submit, Cancel }

    /// <summary>
    /// Unlike Unity's EventTrigger, only these eight events are handled; entries for PointerEnter,
    /// PointerExit, Drop, Scroll, Select, Deselect, UpdateSelected, Move or Cancel are never
    /// raised.
    /// </summary>
    public class EventTrigger : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler, IInitializePotentialDragHandler, IBeginDragHandler, IDragHandler, IEndDragHandler, ISubmitHandler
    {
        [Serializable] public class TriggerEvent : UnityEvent<BaseEventData> { }
        [Serializable]
        public class Entry
        {
            public EventTriggerType eventID = EventTriggerType.PointerClick;
            public TriggerEvent callback = new TriggerEvent();
        }
        public List<Entry> triggers = new List<Entry>();

        void Raise(EventTriggerType id, BaseEventData data)
        {
            foreach (Entry e in triggers.ToArray()) if (e.eventID == id) e.callback.Invoke(data);
        }
        public void OnPointerDown(PointerEventData d) => Raise(EventTriggerType.PointerDown, d);
        public void OnPointerUp(PointerEventData d) => Raise(EventTriggerType.PointerUp, d);
        public void OnPointerClick(PointerEventData d) => Raise(EventTriggerType.PointerClick, d);
        public void OnInitializePotentialDrag(PointerEventData d) => Raise(EventTriggerType.InitializePotentialDrag, d);
        public void OnBeginDrag(PointerEventData d) => Raise(EventTriggerType.BeginDrag, d);
        public void OnDrag(PointerEventData d) => Raise(EventTriggerType.Drag, d);
        public void OnEndDrag(PointerEventData d) => Raise(EventTriggerType.EndDrag, d);
        public void OnSubmit(BaseEventData d) => Raise(EventTriggerType.Submit, d);
    }

    // The pointer (touch) device that the host drives: down, move and up at a screen point, queued until the current
    // EventSystem's Update handles them. It does what Unity's UI input module does with one touch: the press goes to
    // the pointer-down handler up the hierarchy from what the raycast hits first, a move past pixelDragThreshold
    // begins a drag of the drag handler (and lets go of a press elsewhere: no click), and the release sends pointer
    // up, a click when released over the same click handler, and end drag.
    internal static class PointerDevice
    {
        enum Kind { Down, Move, Up }
        static readonly List<(Kind kind, Vector2 p)> queue = new List<(Kind, Vector2)>();
        static PointerEventData data;

        static PointerDevice() { Host.ResetHooks += () => { data = null; queue.Clear(); }; }

        internal static void Down(Vector2 p) => Enqueue(Kind.Down, p);
        internal static void Move(Vector2 p) => Enqueue(Kind.Move, p);
        internal static void Up(Vector2 p) => Enqueue(Kind.Up, p);
        static void Enqueue(Kind k, Vector2 p) { if (EventSystem.current != null) queue.Add((k, p)); }

        internal static void Process()
        {
            while (queue.Count > 0)
            {
                var (kind, p) = queue[0];
                queue.RemoveAt(0);
                if (kind == Kind.Down) PressAt(p);
                else if (kind == Kind.Move) MoveTo(p);
                else ReleaseAt(p);
            }
        }

        static GameObject RaycastTop(EventSystem es, PointerEventData ed)
        {
            var results = new List<RaycastResult>();
            es.RaycastAll(ed, results);
            ed.pointerCurrentRaycast = results.Count > 0 ? results[0] : default;
            return ed.pointerCurrentRaycast.gameObject;
        }

        static void PressAt(Vector2 p)
        {
            EventSystem es = EventSystem.current;
            if (es == null) return;
            if (data != null) ReleaseAt(data.position);
            var ed = new PointerEventData(es) { position = p, pressPosition = p, eligibleForClick = true };
            data = ed;
            GameObject over = RaycastTop(es, ed);

            // Unity's input module also sends pointer enter and exit, changes the selected object
            // and counts clicks; this device does none of these.
            GameObject pressed = ExecuteEvents.ExecuteHierarchy(over, ed, ExecuteEvents.pointerDownHandler);
            GameObject click = ExecuteEvents.GetEventHandler<IPointerClickHandler>(over);
            ed.pointerPress = pressed ?? click;
            ed.pointerClick = click;
            ed.pointerDrag = ExecuteEvents.GetEventHandler<IDragHandler>(over);
            if (ed.pointerDrag != null) ExecuteEvents.Execute(ed.pointerDrag, ed, ExecuteEvents.initializePotentialDrag);
        }

        static void MoveTo(Vector2 p)
        {
            PointerEventData ed = data;
            EventSystem es = EventSystem.current;
            if (ed == null || es == null) return;
            ed.delta = p - ed.position;
            ed.position = p;
            RaycastTop(es, ed);
            if (!ed.IsPointerMoving() || ed.pointerDrag == null) return;

            if (!ed.dragging && (!ed.useDragThreshold || (ed.pressPosition - ed.position).sqrMagnitude >= (float)es.pixelDragThreshold * es.pixelDragThreshold))
            {
                ExecuteEvents.Execute(ed.pointerDrag, ed, ExecuteEvents.beginDragHandler);
                ed.dragging = true;
            }
            if (ed.dragging)
            {
                // A drag that moved off what was pressed lets go of the press: no click.
                if (ed.pointerPress != ed.pointerDrag)
                {
                    ExecuteEvents.Execute(ed.pointerPress, ed, ExecuteEvents.pointerUpHandler);
                    ed.eligibleForClick = false;
                    ed.pointerPress = null;
                }
                ExecuteEvents.Execute(ed.pointerDrag, ed, ExecuteEvents.dragHandler);
            }
        }

        static void ReleaseAt(Vector2 p)
        {
            PointerEventData ed = data;
            if (ed == null) return;
            data = null;
            EventSystem es = EventSystem.current;
            ed.delta = p - ed.position;
            ed.position = p;
            GameObject over = es != null ? RaycastTop(es, ed) : null;

            GameObject clickHandler = ExecuteEvents.GetEventHandler<IPointerClickHandler>(over);
            bool isClick = ed.pointerClick != null && ed.pointerClick == clickHandler && ed.eligibleForClick;
            ExecuteEvents.Execute(ed.pointerPress, ed, ExecuteEvents.pointerUpHandler);
            if (isClick) ExecuteEvents.Execute(ed.pointerClick, ed, ExecuteEvents.pointerClickHandler);
            ed.eligibleForClick = false;
            ed.pointerPress = null;
            // No drop is sent: on releasing a drag, Unity's input module sends the drop event up
            // the hierarchy from the object under the pointer before end drag.
            if (ed.dragging && ed.pointerDrag != null) ExecuteEvents.Execute(ed.pointerDrag, ed, ExecuteEvents.endDragHandler);
            ed.dragging = false;
            ed.pointerDrag = null;
        }
    }
}
