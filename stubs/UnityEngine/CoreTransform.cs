// Stand-in for Unity's Transform and RectTransform: hierarchy, local and world position, rotation (mirror-aware) and scale.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        Transform parentTransform;
        readonly List<Transform> children = new List<Transform>();
        Vector3 localPos;
        Quaternion localRot = Quaternion.identity;
        Vector3 localScl = Vector3.one;

        internal IEnumerable<Transform> Children => children.Where(c => !c.gameObject.destroyed);

        public Transform parent { get => parentTransform; set => SetParent(value); }
        public Transform root => parentTransform == null ? this : parentTransform.root;
        public int childCount => Children.Count();
        /// <summary>
        /// Matches only a direct child with exactly this name. Unity also accepts a "/"-separated
        /// path to a deeper descendant, which this stub does not.
        /// </summary>
        public Transform Find(string n) => Children.FirstOrDefault(c => c.name == n);
        public IEnumerator GetEnumerator() => Children.ToList().GetEnumerator();

        public Vector3 localPosition { get => localPos; set => localPos = value; }
        public Quaternion localRotation { get => localRot; set => localRot = value; }
        public Vector3 localScale { get => localScl; set => localScl = value; }
        public Vector3 localEulerAngles { get => localRot.eulerAngles; set => localRot = Quaternion.Euler(value); }

        public Matrix4x4 localToWorldMatrix
        {
            get
            {
                var local = Matrix4x4.TRS(localPos, localRot, localScl);
                return parentTransform == null ? local : parentTransform.localToWorldMatrix * local;
            }
        }

        public Matrix4x4 worldToLocalMatrix => localToWorldMatrix.inverse;

        public Vector3 position
        {
            get => parentTransform == null ? localPos : parentTransform.localToWorldMatrix.MultiplyPoint3x4(localPos);
            set => localPos = parentTransform == null ? value : parentTransform.worldToLocalMatrix.MultiplyPoint3x4(value);
        }

        /// The world rotation whose up and forward axes follow the world matrix's y and z columns (a mirrored parent turns it the other way).
        public Quaternion rotation
        {
            get
            {
                if (parentTransform == null) return localRot;
                var m = localToWorldMatrix;
                Vector3 z = m.GetColumn(2), y = m.GetColumn(1);
                if (z.sqrMagnitude < 1e-12f || y.sqrMagnitude < 1e-12f) return parentTransform.rotation * localRot;
                return Quaternion.LookRotation(z.normalized, y.normalized);
            }
            set
            {
                if (parentTransform == null) { localRot = value; return; }
                var inv = parentTransform.worldToLocalMatrix;
                localRot = Quaternion.LookRotation(inv.MultiplyVector(value * Vector3.forward).normalized, inv.MultiplyVector(value * Vector3.up).normalized);
            }
        }

        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }

        public Vector3 lossyScale => parentTransform == null ? localScl : Vector3.Scale(parentTransform.lossyScale, localScl);

        public Vector3 up => rotation * Vector3.up;
        public Vector3 right => rotation * Vector3.right;
        public Vector3 forward => rotation * Vector3.forward;

        public Vector3 TransformPoint(Vector3 p) => localToWorldMatrix.MultiplyPoint3x4(p);
        public Vector3 TransformDirection(Vector3 d) => rotation * d;

        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            var q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            rotation = q * rotation;
        }

        public void SetParent(Transform newParent) => SetParent(newParent, true);

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            if (newParent == parentTransform) return;
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            var scene = root.gameObject.sceneData;
            parentTransform?.children.Remove(this);
            parentTransform = newParent;
            newParent?.children.Add(this);
            if (newParent == null) gameObject.sceneData = scene;
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                var ps = newParent == null ? Vector3.one : newParent.lossyScale;
                localScale = new Vector3(scale.x / ps.x, scale.y / ps.y, scale.z / ps.z);
            }
            Host.Sync(gameObject);
        }

        internal void DetachFromParent()
        {
            parentTransform?.children.Remove(this);
            parentTransform = null;
        }

        internal virtual void CopyTo(Transform other)
        {
            other.localPos = localPos;
            other.localRot = localRot;
            other.localScl = localScl;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
        public Vector2 anchorMin, anchorMax, pivot = new Vector2(0.5f, 0.5f);

        /// <summary>
        /// Reads and writes localPosition directly. In Unity it is the pivot's offset from the
        /// anchor reference point, so the two differ once the anchors or the parent's size move
        /// that point.
        /// </summary>
        public Vector2 anchoredPosition
        {
            get => localPosition;
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }

        /// <summary>
        /// Size comes from sizeDelta alone. Unity adds the parent-rect span between anchorMin and
        /// anchorMax, so stretched anchors give a different size here than in Unity.
        /// </summary>
        public Rect rect => new Rect(-sizeDelta.x * pivot.x, -sizeDelta.y * pivot.y, sizeDelta.x, sizeDelta.y);

        internal override void CopyTo(Transform other)
        {
            base.CopyTo(other);
            var r = (RectTransform)other;
            r.sizeDelta = sizeDelta;
            r.anchorMin = anchorMin;
            r.anchorMax = anchorMax;
            r.pivot = pivot;
        }
    }
}
