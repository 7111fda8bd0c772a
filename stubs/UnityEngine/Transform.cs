// Stand-in for the Unity engine: Transform and its parent chain.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Vector3 lp, ls = Vector3.one;
        internal Quaternion lr = Quaternion.identity;
        internal Transform p;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get => lp; set => lp = value; }
        public Quaternion localRotation { get => lr; set => lr = value; }
        public Vector3 localScale { get => ls; set => ls = value; }

        public Vector3 position
        {
            get => p == null ? lp : p.TransformPoint(lp);
            set => lp = p == null ? value : p.InverseTransformPoint(value);
        }
        public Quaternion rotation
        {
            get => p == null ? lr : p.rotation * lr;
            set => lr = p == null ? value : Quaternion.Inverse(p.rotation) * value;
        }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 lossyScale => p == null ? ls : Vector3.Scale(p.lossyScale, ls);

        public Vector3 forward { get => rotation * Vector3.forward; set => rotation = Quaternion.LookRotation(value); }
        /// <summary>
        /// up and right are read-only in this stub; Unity's Transform also lets them be set,
        /// turning the rotation to match.
        /// </summary>
        public Vector3 up => rotation * Vector3.up;
        public Vector3 right => rotation * Vector3.right;

        public Transform parent { get => p; set => SetParent(value, true); }
        public Transform root { get { var t = this; while (t.p != null) t = t.p; return t; } }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();

        /// <summary>
        /// IsChildOf is private here, whereas Unity's Transform exposes it as a public method.
        /// </summary>
        bool IsChildOf(Transform other)
        {
            for (var t = this; t != null; t = t.p) if (t == other) return true;
            return false;
        }

        public void SetParent(Transform parent) => SetParent(parent, true);
        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (parent == p) return;
            if (parent != null && parent.IsChildOf(this))
            {
                Debug.LogError("Cannot make a transform a child of itself or of its own child.");
                return;
            }
            Vector3 wp = position, wsc = lossyScale;
            Quaternion wr = rotation;
            bool kept = root.gameObject.kept;
            p?.children.Remove(this);
            p = parent;
            if (p != null) p.children.Add(this);
            else gameObject.kept = kept;
            if (worldPositionStays)
            {
                position = wp;
                rotation = wr;
                ls = p == null ? wsc : Div(wsc, p.lossyScale);
            }
            Engine.RefreshTree(gameObject);
        }

        public Vector3 TransformPoint(Vector3 v)
        {
            var r = lp + lr * Vector3.Scale(ls, v);
            return p == null ? r : p.TransformPoint(r);
        }
        public Vector3 InverseTransformPoint(Vector3 v)
        {
            var l = p == null ? v : p.InverseTransformPoint(v);
            return Div(Quaternion.Inverse(lr) * (l - lp), ls);
        }

        public void LookAt(Transform target) => LookAt(target.position);
        public void LookAt(Vector3 worldPosition)
        {
            var d = worldPosition - position;
            if (d.sqrMagnitude > 1e-12f) rotation = Quaternion.LookRotation(d);
        }

        static Vector3 Div(Vector3 a, Vector3 b) =>
            new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);
    }
}
