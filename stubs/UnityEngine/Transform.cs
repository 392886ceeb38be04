// Stand-in for the Unity engine: Transform, a parent and child hierarchy with world and local pose.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum Space { World, Self }

    public class Transform : Component
    {
        Transform parentRef;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;

        public Transform parent
        {
            get => parentRef;
            set => SetParent(value);
        }

        /// <summary>Keeps the world pose, as Unity's parent setter does.</summary>
        public void SetParent(Transform newParent)
        {
            Vector3 p = position;
            Quaternion r = rotation;
            parentRef?.children.Remove(this);
            parentRef = newParent;
            newParent?.children.Add(this);
            position = p;
            rotation = r;
        }

        public Transform root => parentRef == null ? this : parentRef.root;
        public int childCount => children.Count;

        public Vector3 position
        {
            // A parent's position and rotation apply but scale does not, since this Transform has
            // no localScale, where Unity also scales localPosition by the parent's lossyScale.
            get => parentRef == null ? localPosition : parentRef.position + parentRef.rotation * localPosition;
            set => localPosition = parentRef == null ? value : Quaternion.Inverse(parentRef.rotation) * (value - parentRef.position);
        }

        public Quaternion rotation
        {
            get => parentRef == null ? localRotation : parentRef.rotation * localRotation;
            set => localRotation = parentRef == null ? value : Quaternion.Inverse(parentRef.rotation) * value;
        }

        public Vector3 localEulerAngles { get => localRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }
        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 up => rotation * Vector3.up;
        public Vector3 right => rotation * Vector3.right;

        public Vector3 TransformDirection(Vector3 direction) => rotation * direction;

        public void Rotate(Vector3 eulers) => localRotation = localRotation * Quaternion.Euler(eulers);

        public void LookAt(Transform target) => LookAt(target.position);

        public void LookAt(Vector3 worldPosition)
        {
            Vector3 dir = worldPosition - position;
            if (dir.sqrMagnitude > 1e-10f) rotation = Quaternion.LookRotation(dir, Vector3.up);
        }

        /// <summary>Finds a child by name or by a path such as "a/b/c", inactive ones too.</summary>
        public Transform Find(string path)
        {
            Transform t = this;
            foreach (var part in path.Split('/'))
            {
                Transform next = null;
                foreach (var c in t.children)
                    if (c.name == part && !c.gameObject.destroyed) { next = c; break; }
                if (next == null) return null;
                t = next;
            }
            return t;
        }

        internal IEnumerable<GameObject> Subtree()
        {
            yield return gameObject;
            foreach (var c in children.ToArray())
                foreach (var g in c.Subtree())
                    yield return g;
        }
    }
}
