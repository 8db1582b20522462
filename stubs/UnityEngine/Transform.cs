// Stand-in for UnityEngine.Transform: the hierarchy (parent, children, sibling order, Find) and the
// local/world position, rotation and scale, with parent transforms applied.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum Space { World = 0, Self = 1 }

    public partial class Transform : Component, IEnumerable
    {
        internal Transform parentT;
        internal readonly List<Transform> children = new List<Transform>();
        Vector3 localPos, localScl = new Vector3(1, 1, 1);
        Quaternion localRot = new Quaternion { w = 1 };

        // ---- hierarchy ----
        public Transform parent { get => parentT; set => SetParent(value, true); }
        public Transform root { get { var t = this; while (t.parentT != null) t = t.parentT; return t; } }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();
        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == parentT) return;
            Reparent(p, worldPositionStays);
            if (gameObject.inScene || (p != null && p.gameObject.inScene)) { gameObject.InScene(false); gameObject.Refresh(); }
        }
        internal void Reparent(Transform p, bool worldPositionStays)
        {
            Vector3 pos = position, scl = lossyScale; Quaternion rot = rotation;
            SetParentRaw(p);
            if (worldPositionStays) { position = pos; rotation = rot; localScale = Div(scl, parentT == null ? new Vector3(1, 1, 1) : parentT.lossyScale); }
        }
        internal void SetParentRaw(Transform p)
        {
            // A child leaving its parent stays in the parent's scene.
            if (p == null && parentT != null) gameObject.sceneHandle = root.gameObject.sceneHandle;
            parentT?.children.Remove(this);
            parentT = p;
            p?.children.Add(this);
        }
        /// <summary>
        /// A root's index is counted among the root objects of every loaded scene. Unity counts it
        /// only among the roots of the object's own scene.
        /// </summary>
        public int GetSiblingIndex() => parentT == null ? GameObject.sceneObjects.FindAll(g => g.transform.parentT == null).IndexOf(gameObject) : parentT.children.IndexOf(this);
        public void SetSiblingIndex(int index)
        {
            // A root object keeps its place here, whereas Unity reorders it among its scene's root
            // objects.
            if (parentT == null) return;
            var list = parentT.children;
            list.Remove(this);
            list.Insert(System.Math.Max(0, System.Math.Min(index, list.Count)), this);
        }
        public void SetAsFirstSibling() => SetSiblingIndex(0);
        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);
        public Transform Find(string path)
        {
            var t = this;
            foreach (var part in path.Split('/'))
            {
                if (part.Length == 0) continue;
                if (part == "..") { t = t.parentT; if (t == null) return null; continue; }
                var next = t.children.Find(c => c.gameObject.name == part);
                if (next == null) return null;
                t = next;
            }
            return t;
        }

        // ---- local values ----
        public Vector3 localPosition { get => localPos; set => localPos = value; }
        public Quaternion localRotation { get => localRot; set => localRot = value; }
        public Vector3 localScale { get => localScl; set => localScl = value; }
        public Vector3 localEulerAngles { get => localRot.eulerAngles; set => localRot = Quaternion.Euler(value); }

        // ---- world values ----
        public Vector3 position
        {
            get => parentT == null ? localPos : parentT.TransformPoint(localPos);
            set => localPos = parentT == null ? value : parentT.InverseTransformPoint(value);
        }
        public Quaternion rotation
        {
            get => parentT == null ? localRot : Mul(parentT.rotation, localRot);
            set => localRot = parentT == null ? value : Mul(Inv(parentT.rotation), value);
        }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 lossyScale => parentT == null ? localScl : Mul(parentT.lossyScale, localScl);
        public Vector3 right { get => Rot(rotation, new Vector3(1, 0, 0)); }
        public Vector3 up { get => Rot(rotation, new Vector3(0, 1, 0)); }
        public Vector3 forward { get => Rot(rotation, new Vector3(0, 0, 1)); }

        public Vector3 TransformPoint(Vector3 p) => position + Rot(rotation, Mul(lossyScale, p));
        public Vector3 InverseTransformPoint(Vector3 p) => Div(Rot(Inv(rotation), p - position), lossyScale);
        public void Rotate(Vector3 euler) => Rotate(euler, Space.Self);
        public void Rotate(Vector3 euler, Space relativeTo)
        {
            var q = Quaternion.Euler(euler);
            if (relativeTo == Space.Self) localRot = Mul(localRot, q); else rotation = Mul(q, rotation);
        }
        public void Rotate(float x, float y, float z) => Rotate(new Vector3(x, y, z));
        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            var len = (float)System.Math.Sqrt(axis.x * axis.x + axis.y * axis.y + axis.z * axis.z);
            if (len < 1e-6f) return;
            double half = angle * System.Math.PI / 360;
            float s = (float)System.Math.Sin(half) / len;
            var q = new Quaternion { x = axis.x * s, y = axis.y * s, z = axis.z * s, w = (float)System.Math.Cos(half) };
            position = point + Rot(q, position - point);
            rotation = Mul(q, rotation);
        }

        internal void CopyLocal(Transform from) { localPos = from.localPos; localRot = from.localRot; localScl = from.localScl; CopyRect(from); }
        internal virtual void CopyRect(Transform from) { }
        internal void TakeOver(Transform old)
        {
            CopyLocal(old);
            parentT = old.parentT;
            if (parentT != null) parentT.children[parentT.children.IndexOf(old)] = this;
            children.AddRange(old.children);
            foreach (var c in children) c.parentT = this;
        }

        // Quaternion and vector helpers (plain maths on the fields).
        internal static Vector3 Mul(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
        internal static Vector3 Div(Vector3 a, Vector3 b) => new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);
        internal static Quaternion Inv(Quaternion q) => new Quaternion { x = -q.x, y = -q.y, z = -q.z, w = q.w };
        internal static Quaternion Mul(Quaternion a, Quaternion b) => new Quaternion
        {
            x = a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
            y = a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
            z = a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
            w = a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z,
        };
        internal static Vector3 Rot(Quaternion q, Vector3 v)
        {
            if (q.x == 0 && q.y == 0 && q.z == 0) return v;
            var r = Mul(Mul(q, new Quaternion { x = v.x, y = v.y, z = v.z }), Inv(q));
            return new Vector3(r.x, r.y, r.z);
        }
    }
}
