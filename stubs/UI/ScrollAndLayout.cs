// Stand-in for Unity UI (UnityEngine.UI): ScrollRect (normalized positions, dragging of the content, bounds kept
// when a drag ends, onValueChanged), ContentSizeFitter, plain vertical/horizontal/grid layout groups that place
// their active children without controlling their sizes, LayoutRebuilder, and RectTransformUtility.
// Nothing is drawn; there is no scroll inertia.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    [Serializable]
    public class RectOffset
    {
        public int left, right, top, bottom;
        public RectOffset() { }
        public RectOffset(int left, int right, int top, int bottom) { this.left = left; this.right = right; this.top = top; this.bottom = bottom; }
        public int horizontal => left + right;
        public int vertical => top + bottom;
    }

    public static class RectTransformUtility
    {
        // The screen point on the rect's plane, in the rect's local space (world units are screen pixels).
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            // The camera argument is ignored and the result is always true; Unity projects the
            // point through the given camera, which may be null only for overlay canvases, and
            // returns false when that ray misses the rect's plane.
            localPoint = rect.InverseTransformPoint(new Vector3(screenPoint.x, screenPoint.y, rect.position.z));
            return true;
        }

        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint)
        {
            ScreenPointToLocalPointInRectangle(rect, screenPoint, null, out Vector2 local);
            return rect.rect.Contains(local);
        }
    }
}

namespace UnityEngine.UI
{
    /// <summary>
    /// Unlike Unity's ScrollRect, this one has no scroll-wheel handler, no scrollbars and no
    /// inertia, elasticity or sensitivity settings, so only drags move the content.
    /// </summary>
    public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public enum MovementType { Unrestricted, Elastic, Clamped }
        [Serializable] public class ScrollRectEvent : UnityEvent<Vector2> { }
        public RectTransform content;
        public RectTransform viewport;
        public bool horizontal = true;
        public bool vertical = true;
        public MovementType movementType = MovementType.Elastic;
        public ScrollRectEvent onValueChanged = new ScrollRectEvent();

        [NonSerialized] bool dragging;
        [NonSerialized] Vector2 pointerStartLocalCursor, contentStartPosition;
        [NonSerialized] bool hasPrev;
        [NonSerialized] Rect prevView, prevContent;
        [NonSerialized] Vector2 prevPosition;

        internal RectTransform ViewRect => viewport != null ? viewport : (RectTransform)transform;

        // The view's rect and the content's bounds in the view's local space; the content counts as at least as
        // large as the view (as Unity's ScrollRect pads it, about the content's pivot).
        Rect ViewBounds => ViewRect.rect;
        Rect RawContentBounds
        {
            get
            {
                var c = new Vector3[4];
                content.GetWorldCorners(c);
                Vector2 min = new Vector2(float.MaxValue, float.MaxValue), max = new Vector2(float.MinValue, float.MinValue);
                foreach (Vector3 w in c)
                {
                    Vector2 l = ViewRect.InverseTransformPoint(w);
                    min = new Vector2(Mathf.Min(min.x, l.x), Mathf.Min(min.y, l.y));
                    max = new Vector2(Mathf.Max(max.x, l.x), Mathf.Max(max.y, l.y));
                }
                return new Rect(min, max - min);
            }
        }
        Rect ContentBounds
        {
            get
            {
                Rect b = RawContentBounds, v = ViewBounds;
                Vector2 size = b.size, center = b.center;
                for (int axis = 0; axis < 2; axis++)
                {
                    float excess = v.size[axis] - size[axis];
                    if (excess > 0)
                    {
                        center[axis] -= excess * (content.pivot[axis] - 0.5f);
                        size[axis] = v.size[axis];
                    }
                }
                return new Rect(center - size / 2f, size);
            }
        }

        float GetNormalized(int axis)
        {
            if (content == null) return 0f;
            Rect v = ViewBounds, c = ContentBounds;
            if (c.size[axis] <= v.size[axis] || Mathf.Approximately(c.size[axis], v.size[axis]))
                return v.min[axis] > c.min[axis] ? 1f : 0f;
            return (v.min[axis] - c.min[axis]) / (c.size[axis] - v.size[axis]);
        }

        void SetNormalized(float value, int axis)
        {
            if (content == null) return;
            Rect v = ViewBounds, c = ContentBounds;
            float hidden = c.size[axis] - v.size[axis];
            float contentMin = v.min[axis] - value * hidden;
            Vector2 pos = content.anchoredPosition;
            float target = pos[axis] + contentMin - c.min[axis];
            if (Mathf.Abs(pos[axis] - target) > 0.01f)
            {
                pos[axis] = target;
                content.anchoredPosition = pos;
            }
        }

        // 0 = left/bottom, 1 = right/top, from where the content stands in the view.
        public float horizontalNormalizedPosition { get => GetNormalized(0); set => SetNormalized(value, 0); }
        public float verticalNormalizedPosition { get => GetNormalized(1); set => SetNormalized(value, 1); }
        public Vector2 normalizedPosition
        {
            get => new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition);
            set { SetNormalized(value.x, 0); SetNormalized(value.y, 1); }
        }

        // There is no inertia here, so there is no movement to stop.
        public void StopMovement() { }

        // How far the content (moved by delta) must move back to stay within the view.
        Vector2 CalculateOffset(Vector2 delta)
        {
            Vector2 offset = Vector2.zero;
            if (movementType == MovementType.Unrestricted) return offset;
            Rect v = ViewBounds, c = ContentBounds;
            Vector2 min = c.min + delta, max = c.max + delta;
            if (horizontal)
            {
                float maxOffset = v.max.x - max.x, minOffset = v.min.x - min.x;
                if (minOffset < -0.001f) offset.x = minOffset;
                else if (maxOffset > 0.001f) offset.x = maxOffset;
            }
            if (vertical)
            {
                float maxOffset = v.max.y - max.y, minOffset = v.min.y - min.y;
                if (maxOffset > 0.001f) offset.y = maxOffset;
                else if (minOffset < -0.001f) offset.y = minOffset;
            }
            return offset;
        }

        static float RubberDelta(float overStretching, float viewSize) =>
            (1 - (1 / ((Mathf.Abs(overStretching) * 0.55f / viewSize) + 1))) * viewSize * Mathf.Sign(overStretching);

        void SetContentAnchoredPosition(Vector2 position)
        {
            if (!horizontal) position.x = content.anchoredPosition.x;
            if (!vertical) position.y = content.anchoredPosition.y;
            if (position != content.anchoredPosition) content.anchoredPosition = position;
        }

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            // Unity's OnBeginDrag and OnDrag return at once for any button but the left one; this
            // stub starts a drag with any button.
            if (!IsActive() || content == null) return;
            RectTransformUtility.ScreenPointToLocalPointInRectangle(ViewRect, eventData.position, null, out pointerStartLocalCursor);
            contentStartPosition = content.anchoredPosition;
            dragging = true;
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            if (!dragging || !IsActive() || content == null) return;
            RectTransformUtility.ScreenPointToLocalPointInRectangle(ViewRect, eventData.position, null, out Vector2 localCursor);
            Vector2 position = contentStartPosition + (localCursor - pointerStartLocalCursor);
            Vector2 offset = CalculateOffset(position - content.anchoredPosition);
            position += offset;
            if (movementType == MovementType.Elastic)
            {
                // Past the edge the content follows the pointer less and less, as on a rubber band.
                Rect v = ViewBounds;
                if (offset.x != 0) position.x -= RubberDelta(offset.x, v.size.x);
                if (offset.y != 0) position.y -= RubberDelta(offset.y, v.size.y);
            }
            SetContentAnchoredPosition(position);
        }

        public virtual void OnEndDrag(PointerEventData eventData)
        {
            dragging = false;
            // Clamped and Elastic content goes back within the view when the drag ends (at once: no spring here).
            if (content != null && movementType != MovementType.Unrestricted)
                SetContentAnchoredPosition(content.anchoredPosition + CalculateOffset(Vector2.zero));
        }

        private void OnEnable() { hasPrev = false; }
        private void OnDisable() { dragging = false; }

        // As in Unity, onValueChanged is raised in LateUpdate when the content or view moved or changed size.
        private void LateUpdate()
        {
            if (content == null) return;
            Rect v = ViewBounds, c = ContentBounds;
            Vector2 pos = content.anchoredPosition;
            bool changed = hasPrev && (v.min != prevView.min || v.size != prevView.size || c.min != prevContent.min
                || c.size != prevContent.size || pos != prevPosition);
            prevView = v; prevContent = c; prevPosition = pos; hasPrev = true;
            if (changed) onValueChanged.Invoke(normalizedPosition);
        }
    }

    [RequireComponent(typeof(RectTransform))]
    public class ContentSizeFitter : UIBehaviour
    {
        public enum FitMode { Unconstrained, MinSize, PreferredSize }
        public FitMode horizontalFit;
        public FitMode verticalFit;

        private void OnEnable() => Layout.Enabled(this, true);
        private void OnDisable() => Layout.Enabled(this, false);
    }

    [RequireComponent(typeof(RectTransform))]
    public abstract class LayoutGroup : UIBehaviour
    {
        public RectOffset padding = new RectOffset();
        public TextAnchor childAlignment = TextAnchor.UpperLeft;

        private void OnEnable() => Layout.Enabled(this, true);
        private void OnDisable() => Layout.Enabled(this, false);

        public RectTransform rectTransform => (RectTransform)transform;

        // The children it places: the active ones.
        internal List<RectTransform> RectChildren =>
            transform.children.OfType<RectTransform>().Where(c => c.gameObject.activeSelf).ToList();

        internal abstract float Preferred(int axis);
        internal abstract void Place();

        // Where a block of requiredSpace starts along the axis, by the child alignment.
        protected float GetStartOffset(int axis, float requiredSpaceWithoutPadding)
        {
            float requiredSpace = requiredSpaceWithoutPadding + (axis == 0 ? padding.horizontal : padding.vertical);
            float available = rectTransform.rect.size[axis];
            float surplus = available - requiredSpace;
            float alignment = axis == 0 ? ((int)childAlignment % 3) * 0.5f : ((int)childAlignment / 3) * 0.5f;
            return (axis == 0 ? padding.left : padding.top) + surplus * alignment;
        }

        // As Unity's SetInsetAndSizeFromParentEdge from the left (axis 0) or top (axis 1) edge.
        protected static void SetChildAlongAxis(RectTransform rect, int axis, float pos, float size)
        {
            float anchor = axis == 0 ? 0f : 1f;
            Vector2 aMin = rect.anchorMin, aMax = rect.anchorMax, sd = rect.sizeDelta, ap = rect.anchoredPosition;
            aMin[axis] = anchor; aMax[axis] = anchor; sd[axis] = size;
            ap[axis] = axis == 0 ? pos + size * rect.pivot[axis] : -pos - size * (1f - rect.pivot[axis]);
            rect.anchorMin = aMin; rect.anchorMax = aMax; rect.sizeDelta = sd; rect.anchoredPosition = ap;
        }
    }

    // Children one after another along an axis, each at its own size.
    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        public float spacing;
        internal abstract int MainAxis { get; }

        internal override float Preferred(int axis)
        {
            List<RectTransform> children = RectChildren;
            float pad = axis == 0 ? padding.horizontal : padding.vertical;
            if (children.Count == 0) return pad;
            if (axis == MainAxis) return pad + children.Sum(c => c.rect.size[axis]) + spacing * (children.Count - 1);
            return pad + children.Max(c => c.rect.size[axis]);
        }

        internal override void Place()
        {
            List<RectTransform> children = RectChildren;
            int main = MainAxis, cross = 1 - main;
            float total = Preferred(main);
            float pos = main == 0 ? padding.left : padding.top;
            if (total < rectTransform.rect.size[main])
                pos = GetStartOffset(main, total - (main == 0 ? padding.horizontal : padding.vertical));
            foreach (RectTransform c in children)
            {
                Vector2 size = c.rect.size;
                SetChildAlongAxis(c, cross, GetStartOffset(cross, size[cross]), size[cross]);
                SetChildAlongAxis(c, main, pos, size[main]);
                pos += size[main] + spacing;
            }
        }
    }

    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup { internal override int MainAxis => 1; }
    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup { internal override int MainAxis => 0; }

    // Children in cells of cellSize, row after row from the upper left.
    public class GridLayoutGroup : LayoutGroup
    {
        public Vector2 cellSize = new Vector2(100, 100);
        public Vector2 spacing;

        // As many columns as the width holds (Unity's flexible constraint).
        int Columns() =>
            Mathf.Max(1, Mathf.FloorToInt((rectTransform.rect.width - padding.horizontal + spacing.x + 0.001f) / (cellSize.x + spacing.x)));

        // As Unity's flexible grid: a square-ish block wide, rows for the width it has.
        internal override float Preferred(int axis)
        {
            int count = RectChildren.Count;
            int n = axis == 0 ? Mathf.CeilToInt(Mathf.Sqrt(count)) : Mathf.CeilToInt(count / (float)Columns());
            return (axis == 0 ? padding.horizontal : padding.vertical) + (cellSize[axis] + spacing[axis]) * n - spacing[axis];
        }

        internal override void Place()
        {
            List<RectTransform> children = RectChildren;
            if (children.Count == 0) return;
            int columns = Mathf.Clamp(Columns(), 1, children.Count);
            int rows = Mathf.CeilToInt(children.Count / (float)columns);
            Vector2 required = new Vector2(columns * cellSize.x + (columns - 1) * spacing.x, rows * cellSize.y + (rows - 1) * spacing.y);
            Vector2 start = new Vector2(GetStartOffset(0, required.x), GetStartOffset(1, required.y));
            for (int i = 0; i < children.Count; i++)
            {
                int x = i % columns, y = i / columns;
                SetChildAlongAxis(children[i], 0, start.x + (cellSize.x + spacing.x) * x, cellSize.x);
                SetChildAlongAxis(children[i], 1, start.y + (cellSize.y + spacing.y) * y, cellSize.y);
            }
        }
    }

    public static class LayoutRebuilder
    {
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot)
        {
            if (layoutRoot != null) Layout.Rebuild(layoutRoot);
        }
    }

    // The layout pass: children first (so their sizes are final), then each object's fitter sizes it to its layout
    // group's preferred size, then its group places its children. Run each frame after LateUpdate over the enabled
    // layout components (deepest first), and on a subtree by ForceRebuildLayoutImmediate.
    internal static class Layout
    {
        static readonly HashSet<UIBehaviour> enabled = new HashSet<UIBehaviour>();

        static Layout() { Engine.LayoutHook += RunAll; }

        internal static void Enabled(UIBehaviour b, bool on) { if (on) enabled.Add(b); else enabled.Remove(b); }

        static void RunAll()
        {
            enabled.RemoveWhere(b => b.destroyed);
            if (enabled.Count == 0) return;
            // Unity lays out again only what was marked dirty, just before canvases render; this
            // stub reapplies every enabled fitter and group each frame, whether or not anything
            // changed.
            foreach (Transform t in enabled.Where(b => b.isActiveAndEnabled).Select(b => b.transform).Distinct().OrderByDescending(t => t.Depth).ToList())
                Apply(t);
        }

        internal static void Rebuild(Transform t)
        {
            if (t.gameObject.activeInHierarchy) RebuildActive(t);
        }

        static void RebuildActive(Transform t)
        {
            foreach (Transform c in t.children)
                if (c.gameObject.activeSelf) RebuildActive(c);
            Apply(t);
        }

        static void Apply(Transform t)
        {
            if (!(t is RectTransform rt)) return;
            LayoutGroup group = null;
            ContentSizeFitter fitter = null;
            foreach (Component c in t.gameObject.components)
            {
                if (c.destroyed) continue;
                if (group == null && c is LayoutGroup g && g.enabled) group = g;
                else if (fitter == null && c is ContentSizeFitter f && f.enabled) fitter = f;
            }
            if (fitter != null && group != null)
            {
                // MinSize is fitted to the group's preferred size here, just as PreferredSize is,
                // while Unity uses the minimum size for MinSize. Without an enabled layout group
                // on the same object nothing is fitted here; Unity would still fit to the object's
                // other layout elements, such as a Text or an Image.
                if (fitter.horizontalFit != ContentSizeFitter.FitMode.Unconstrained)
                    rt.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, group.Preferred(0));
                if (fitter.verticalFit != ContentSizeFitter.FitMode.Unconstrained)
                    rt.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, group.Preferred(1));
            }
            group?.Place();
        }
    }
}
