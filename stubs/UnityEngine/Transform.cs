// Stand-in for the Unity engine: the transform hierarchy (position, rotation, scale).
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Transform : Component
    {
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;
        [System.NonSerialized] Transform parentTransform;
        [System.NonSerialized] internal readonly List<Transform> children = new List<Transform>();

        internal Transform() { }

        public Transform parent
        {
            get => parentTransform;
            set => SetParent(value);
        }

        public void SetParent(Transform newParent)
        {
            // World position and rotation are kept but world scale is not, while Unity's SetParent
            // by default also changes localScale to keep the world scale.
            Vector3 p = position;
            Quaternion r = rotation;
            parentTransform?.children.Remove(this);
            parentTransform = newParent;
            newParent?.children.Add(this);
            position = p;
            rotation = r;
        }

        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        internal IEnumerable<Transform> SelfAndDescendants() =>
            new[] { this }.Concat(children.ToList().SelectMany(c => c.SelfAndDescendants()));

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 local = localPosition + localRotation * Vector3.Scale(localScale, p);
            return parentTransform != null ? parentTransform.TransformPoint(local) : local;
        }

        public Vector3 InverseTransformPoint(Vector3 world)
        {
            Vector3 inParent = parentTransform != null ? parentTransform.InverseTransformPoint(world) : world;
            Vector3 v = Quaternion.Inverse(localRotation) * (inParent - localPosition);
            return new Vector3(v.x / localScale.x, v.y / localScale.y, v.z / localScale.z);
        }

        public Vector3 position
        {
            get => parentTransform != null ? parentTransform.TransformPoint(localPosition) : localPosition;
            set => localPosition = parentTransform != null ? parentTransform.InverseTransformPoint(value) : value;
        }

        public Quaternion rotation
        {
            get => parentTransform != null ? parentTransform.rotation * localRotation : localRotation;
            set
            {
                Quaternion q = value.Normalized();
                localRotation = parentTransform != null ? Quaternion.Inverse(parentTransform.rotation) * q : q;
            }
        }

        public Vector3 lossyScale => parentTransform != null ? Vector3.Scale(parentTransform.lossyScale, localScale) : localScale;

        public Vector3 forward
        {
            get => rotation * Vector3.forward;
            set { if (value.sqrMagnitude > 1e-10f) rotation = Quaternion.LookRotation(value); }
        }

        /// <summary>Moves along the transform's own axes.</summary>
        public void Translate(Vector3 translation) => position += rotation * translation;

        public void LookAt(Transform target) => forward = target.position - position;
    }
}
