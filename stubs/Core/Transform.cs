// Stand-in for Unity (UnityEngine): the Transform hierarchy and RectTransform with Unity's rect geometry;
// a root RectTransform with a Canvas is the screen (Screen.width x Screen.height, world units are pixels).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        [NonSerialized] internal Transform parentField;
        [NonSerialized] internal List<Transform> children = new List<Transform>();
        internal Vector3 localPositionField;
        internal Quaternion localRotationField = Quaternion.identity;
        internal Vector3 localScaleField = Vector3.one;

        internal void ReplaceWith(Transform t)
        {
            GameObject go = gameObjectField;
            t.localPositionField = localPositionField;
            t.localRotationField = localRotationField;
            t.localScaleField = localScaleField;
            t.parentField = parentField;
            if (parentField != null) parentField.children[parentField.children.IndexOf(this)] = t;
            t.children = children;
            foreach (Transform c in children) c.parentField = t;
            go.components.Remove(this);
            go.AddTransform(t);
            destroyed = true;
        }

        public Transform parent { get => parentField; set => SetParent(value, true); }
        public Transform root { get { Transform t = this; while (t.parentField != null) t = t.parentField; return t; } }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public void SetSiblingIndex(int index)
        {
            // A root transform keeps its place here, where Unity's SetSiblingIndex on a root
            // reorders it among the scene's root objects.
            if (parentField == null) return;
            parentField.children.Remove(this);
            parentField.children.Insert(Mathf.Clamp(index, 0, parentField.children.Count), this);
        }
        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);
        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
        public bool IsChildOf(Transform p) { for (Transform t = this; t != null; t = t.parentField) if (t == p) return true; return false; }

        public Transform Find(string n)
        {
            Transform t = this;
            foreach (string part in n.Split('/'))
            {
                t = t.children.FirstOrDefault(c => c.gameObject.name == part);
                if (t == null) return null;
            }
            return t;
        }

        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == parentField) return;
            Vector3 pos = position; Quaternion rot = rotation; Vector3 scale = lossyScale;
            bool wasActive = gameObject.activeInHierarchy;
            bool wasLive = gameObject.IsLive;
            parentField?.children.Remove(this);
            parentField = p;
            p?.children.Add(this);
            if (p != null) gameObject.dontDestroyOnLoad = false;
            if (worldPositionStays)
            {
                rotation = rot;
                Vector3 ps = p == null ? Vector3.one : p.lossyScale;
                localScaleField = new Vector3(ps.x != 0 ? scale.x / ps.x : 0, ps.y != 0 ? scale.y / ps.y : 0, ps.z != 0 ? scale.z / ps.z : 0);
                position = pos;
            }
            if (wasLive != gameObject.IsLive || wasActive != gameObject.activeInHierarchy) Engine.HierarchyActivationChanged(gameObject);
        }

        public virtual Vector3 localPosition { get => localPositionField; set => localPositionField = value; }
        public Quaternion localRotation { get => localRotationField; set => localRotationField = value; }
        public Vector3 localScale { get => localScaleField; set => localScaleField = value; }

        Vector3 LocalToParent(Vector3 p) => localPosition + localRotationField * Vector3.Scale(localScaleField, p);
        Vector3 ParentToLocal(Vector3 p)
        {
            Vector3 v = Quaternion.Inverse(localRotationField) * (p - localPosition);
            return new Vector3(localScaleField.x != 0 ? v.x / localScaleField.x : 0, localScaleField.y != 0 ? v.y / localScaleField.y : 0, localScaleField.z != 0 ? v.z / localScaleField.z : 0);
        }
        public Vector3 TransformPoint(Vector3 p) => parentField == null ? LocalToParent(p) : parentField.TransformPoint(LocalToParent(p));
        public Vector3 InverseTransformPoint(Vector3 p) => ParentToLocal(parentField == null ? p : parentField.InverseTransformPoint(p));

        public Vector3 position
        {
            get => parentField == null ? localPosition : parentField.TransformPoint(localPosition);
            set => localPosition = parentField == null ? value : parentField.InverseTransformPoint(value);
        }
        public Quaternion rotation
        {
            get => parentField == null ? localRotationField : parentField.rotation * localRotationField;
            set => localRotationField = parentField == null ? value : Quaternion.Inverse(parentField.rotation) * value;
        }
        public Vector3 lossyScale => parentField == null ? localScaleField : Vector3.Scale(parentField.lossyScale, localScaleField);
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 right { get => rotation * Vector3.right; set => rotation = Quaternion.FromToRotation(Vector3.right, value); }

        public void SetLocalPositionAndRotation(Vector3 p, Quaternion r) { localPosition = p; localRotationField = r; }
        // As Unity's Rotate(eulers) in its own space (Space.Self).
        public void Rotate(Vector3 eulers) => localRotationField = localRotationField * Quaternion.Euler(eulers);

        // How many parents it has (0 for a root).
        internal int Depth { get { int d = 0; for (Transform t = parentField; t != null; t = t.parentField) d++; return d; } }

        internal IEnumerable<Transform> SelfAndDescendants()
        {
            yield return this;
            foreach (Transform c in children.ToList())
                foreach (Transform d in c.SelfAndDescendants()) yield return d;
        }

        public new T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        public new T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            Collect(this, list, includeInactive);
            return list.ToArray();
        }
        static void Collect<T>(Transform t, List<T> list, bool includeInactive)
        {
            if (!includeInactive && !t.gameObject.activeInHierarchy) return;
            list.AddRange(t.gameObject.GetComponents<T>());
            foreach (Transform c in t.children) Collect(c, list, includeInactive);
        }
        public new T GetComponentInParent<T>(bool includeInactive = false)
        {
            for (Transform t = this; t != null; t = t.parentField)
            {
                if (!includeInactive && !t.gameObject.activeInHierarchy) continue;
                T c = t.gameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default;
        }
    }

    public sealed class RectTransform : Transform
    {
        public enum Axis { Horizontal, Vertical }

        internal Vector2 anchorMinField = new Vector2(0.5f, 0.5f);
        internal Vector2 anchorMaxField = new Vector2(0.5f, 0.5f);
        internal Vector2 anchoredPositionField;
        internal Vector2 sizeDeltaField = new Vector2(100f, 100f);
        internal Vector2 pivotField = new Vector2(0.5f, 0.5f);

        public Vector2 anchorMin { get => anchorMinField; set => anchorMinField = value; }
        public Vector2 anchorMax { get => anchorMaxField; set => anchorMaxField = value; }
        public Vector2 anchoredPosition { get => anchoredPositionField; set => anchoredPositionField = value; }
        public Vector2 sizeDelta { get => sizeDeltaField; set => sizeDeltaField = value; }
        public Vector2 pivot { get => pivotField; set => pivotField = value; }

        // The root canvas stands for the screen.
        bool IsScreen => parentField == null && gameObject.GetComponent<Canvas>() != null;

        Rect ParentRect => parentField is RectTransform p ? p.rect : new Rect(0, 0, 0, 0);

        Vector2 AnchorReference
        {
            get
            {
                Rect pr = ParentRect;
                Vector2 a = anchorMinField + Vector2.Scale(anchorMaxField - anchorMinField, pivotField);
                return pr.min + Vector2.Scale(pr.size, a);
            }
        }

        public override Vector3 localPosition
        {
            get
            {
                // Any root with a Canvas counts as the screen here, whatever its render mode,
                // where in Unity a world-space canvas keeps the position and size it is given.
                if (IsScreen) return new Vector3(Screen.width / 2f, Screen.height / 2f, localPositionField.z);
                Vector2 p = AnchorReference + anchoredPositionField;
                return new Vector3(p.x, p.y, localPositionField.z);
            }
            set
            {
                if (IsScreen) return;
                anchoredPositionField = (Vector2)value - AnchorReference;
                localPositionField.z = value.z;
            }
        }

        public Rect rect
        {
            get
            {
                Vector2 size = IsScreen ? new Vector2(Screen.width, Screen.height)
                    : Vector2.Scale(ParentRect.size, anchorMaxField - anchorMinField) + sizeDeltaField;
                Vector2 pv = IsScreen ? new Vector2(0.5f, 0.5f) : pivotField;
                return new Rect(-pv.x * size.x, -pv.y * size.y, size.x, size.y);
            }
        }

        public Vector2 offsetMin
        {
            get => anchoredPositionField - Vector2.Scale(sizeDeltaField, pivotField);
            set
            {
                Vector2 offset = value - offsetMin;
                sizeDeltaField -= offset;
                anchoredPositionField += Vector2.Scale(offset, Vector2.one - pivotField);
            }
        }
        public Vector2 offsetMax
        {
            get => anchoredPositionField + Vector2.Scale(sizeDeltaField, Vector2.one - pivotField);
            set
            {
                Vector2 offset = value - offsetMax;
                sizeDeltaField += offset;
                anchoredPositionField += Vector2.Scale(offset, pivotField);
            }
        }

        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            int i = (int)axis;
            Vector2 sd = sizeDeltaField;
            sd[i] = size - ParentRect.size[i] * (anchorMaxField[i] - anchorMinField[i]);
            sizeDeltaField = sd;
        }

        public void GetLocalCorners(Vector3[] corners)
        {
            // An array shorter than four throws here at the first missing slot, where Unity logs
            // an error and writes nothing.
            Rect r = rect;
            corners[0] = new Vector3(r.xMin, r.yMin);
            corners[1] = new Vector3(r.xMin, r.yMax);
            corners[2] = new Vector3(r.xMax, r.yMax);
            corners[3] = new Vector3(r.xMax, r.yMin);
        }

        public void GetWorldCorners(Vector3[] corners)
        {
            GetLocalCorners(corners);
            for (int i = 0; i < 4; i++) corners[i] = TransformPoint(corners[i]);
        }

        // The rect on the screen (world units are screen pixels under the root canvas).
        internal Rect WorldRect
        {
            get
            {
                var c = new Vector3[4];
                GetWorldCorners(c);
                float xMin = Mathf.Min(c[0].x, c[2].x), xMax = Mathf.Max(c[0].x, c[2].x);
                float yMin = Mathf.Min(c[0].y, c[2].y), yMax = Mathf.Max(c[0].y, c[2].y);
                return new Rect(xMin, yMin, xMax - xMin, yMax - yMin);
            }
        }
    }
}
