// Stand-in for UnityEngine's Transform and RectTransform: a parent/child tree whose world values compose through the parents.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        Vector3 localPos = Vector3.zero, localScl = Vector3.one;
        Quaternion localRot = Quaternion.identity;
        Transform parentTr;
        internal List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get { return localPos; } set { localPos = value; } }
        public Quaternion localRotation { get { return localRot; } set { localRot = value; } }
        public Vector3 localScale { get { return localScl; } set { localScl = value; } }

        public Vector3 position
        {
            get { return parentTr == null ? localPos : parentTr.TransformPoint(localPos); }
            set { localPos = parentTr == null ? value : parentTr.InverseTransformPoint(value); }
        }
        public Quaternion rotation
        {
            get { return parentTr == null ? localRot : parentTr.rotation * localRot; }
            set { localRot = parentTr == null ? value : Quaternion.Inverse(parentTr.rotation) * value; }
        }
        public Vector3 eulerAngles { get { return rotation.eulerAngles; } }
        /// <summary>
        /// A component-wise product of the scales that ignores rotation; Unity's lossy scale
        /// differs under a rotated parent with non-uniform scale.
        /// </summary>
        public Vector3 lossyScale { get { return parentTr == null ? localScl : Vector3.Scale(parentTr.lossyScale, localScl); } }

        // Local point -> world point, through every parent.
        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 v = localPos + localRot * Vector3.Scale(localScl, p);
            return parentTr == null ? v : parentTr.TransformPoint(v);
        }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 v = parentTr == null ? p : parentTr.InverseTransformPoint(p);
            return Vector3.Scale(Inverse(localScl), Quaternion.Inverse(localRot) * (v - localPos));
        }
        static Vector3 Inverse(Vector3 s)
        {
            return new Vector3(s.x == 0f ? 0f : 1f / s.x, s.y == 0f ? 0f : 1f / s.y, s.z == 0f ? 0f : 1f / s.z);
        }

        public Transform parent { get { return parentTr; } set { SetParent(value, true); } }
        public Transform root { get { return parentTr == null ? this : parentTr.root; } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }
        public bool IsChildOf(Transform p) { for (Transform t = this; t != null; t = t.parentTr) if (t == p) return true; return false; }

        // As Unity: with worldPositionStays the world position, rotation and scale are kept, else the local values.
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == parentTr) return;
            if (p != null && p.IsChildOf(this)) { Debug.LogError("SetParent: the new parent is a child of " + name); return; }
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            if (parentTr != null) parentTr.children.Remove(this);
            parentTr = p;
            if (p != null) p.children.Add(this);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                Vector3 ps = p == null ? Vector3.one : p.lossyScale;
                localScl = Vector3.Scale(scale, Inverse(ps));
            }
            Engine.RefreshTree(gameObject);
        }

        // Direct children only; a path "a/b" descends one level per name.
        public Transform Find(string n)
        {
            Transform t = this;
            foreach (string part in n.Split('/'))
            {
                Transform next = null;
                foreach (Transform c in t.children) if (c.name == part) { next = c; break; }
                if (next == null) return null;
                t = next;
            }
            return t;
        }
        public Transform FindChild(string n) { return Find(n); }

        // Index based, as in Unity: reparenting a child during foreach skips the next one.
        public IEnumerator GetEnumerator()
        {
            for (int i = 0; i < children.Count; i++) yield return children[i];
        }

        // Every GameObject of this subtree, parents before children.
        internal List<GameObject> Subtree()
        {
            var list = new List<GameObject>();
            Collect(list);
            return list;
        }
        void Collect(List<GameObject> list)
        {
            list.Add(gameObject);
            foreach (Transform c in children.ToArray()) c.Collect(list);
        }

        internal void CopyLocal(Transform src) { localPos = src.localPos; localRot = src.localRot; localScl = src.localScl; CopyRect(src); }
        internal virtual void CopyRect(Transform src) { }

        // Replaces this object's Transform by a RectTransform with the same place in the tree.
        internal RectTransform BecomeRect()
        {
            var rt = new RectTransform();
            rt.CopyLocal(this);
            rt.parentTr = parentTr;
            if (parentTr != null) parentTr.children[parentTr.children.IndexOf(this)] = rt;
            rt.children = children;
            foreach (Transform c in children) c.parentTr = rt;
            GameObject go = gameObject;
            rt.owner = go;
            go.components[go.components.IndexOf(this)] = rt;
            go.tr = rt;
            destroyed = true;
            return rt;
        }
    }

    public sealed class RectTransform : Transform
    {
        /// <summary>
        /// There are no anchors, so sizeDelta is the rect's full size; in Unity that holds only
        /// when the anchors are together.
        /// </summary>
        public Vector2 sizeDelta = new Vector2(100f, 100f);
        public Vector2 pivot = new Vector2(0.5f, 0.5f);

        /// <summary>
        /// Plain local x and y; Unity measures it from the anchor reference point, which equals
        /// this only when the anchors sit at the parent's pivot.
        /// </summary>
        public Vector2 anchoredPosition
        {
            get { return new Vector2(localPosition.x, localPosition.y); }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }
        // Placed around the pivot: x = -pivot.x * width.
        public Rect rect { get { return new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y); } }

        internal override void CopyRect(Transform src)
        {
            if (src is RectTransform r) { sizeDelta = r.sizeDelta; pivot = r.pivot; }
        }
    }
}
