// Stand-in for Unity's Transform: a hierarchy of local position, rotation and scale, whose world values
// follow the parent.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        Vector3 local = Vector3.zero;
        Quaternion localRot = Quaternion.identity;

        public Vector3 localScale { get; set; } = Vector3.one;
        public Transform parent { get; private set; }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        Vector3 LossyScale => parent == null ? localScale : Vector3.Scale(parent.LossyScale, localScale);

        public Vector3 position
        {
            // Scales multiply component by component up the chain and ignore the rotations between
            // levels, so under a rotated parent with non-uniform scale this differs from Unity's
            // matrix-based position; with uniform scales the two agree.
            get => parent == null ? local : parent.position + parent.rotation * Vector3.Scale(parent.LossyScale, local);
            set => local = parent == null ? value : Vector3.Unscale(Quaternion.Inverse(parent.rotation) * (value - parent.position), parent.LossyScale);
        }

        public Quaternion rotation
        {
            get => parent == null ? localRot : parent.rotation * localRot;
            set => localRot = parent == null ? value.Normalized() : Quaternion.Inverse(parent.rotation) * value.Normalized();
        }

        public Vector3 localPosition { get => local; set => local = value; }
        public Quaternion localRotation { get => localRot; set => localRot = value.Normalized(); }

        public void SetParent(Transform newParent) => SetParent(newParent, true);

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            Vector3 pos = position;
            Quaternion rot = rotation;
            Vector3 scale = LossyScale;
            parent?.children.Remove(this);
            parent = newParent;
            parent?.children.Add(this);
            if (!worldPositionStays) return;
            position = pos;
            rotation = rot;
            localScale = parent == null ? scale : Vector3.Unscale(scale, parent.LossyScale);
        }

        public void Rotate(Vector3 eulers) => localRot = localRot * Quaternion.Euler(eulers.x, eulers.y, eulers.z);
        public void Rotate(float x, float y, float z) => Rotate(new Vector3(x, y, z));
        public void Rotate(Vector3 axis, float angle) => localRot = localRot * Quaternion.AngleAxis(angle, axis);
    }
}
