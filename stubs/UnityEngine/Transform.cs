// Stand-in for the Unity engine: Transform and RectTransform, a parent/child tree with positions and scales (rotation is stored only).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>World position = parent position + parent lossyScale * localPosition.</summary>
    public class Transform : Component, IEnumerable
    {
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;
        internal Transform _parent;
        internal readonly List<Transform> children = new List<Transform>();

        public Transform parent { get { return _parent; } set { SetParent(value); } }
        public Transform root => _parent == null ? this : _parent.root;
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();

        public Vector3 lossyScale => _parent == null ? localScale : Vector3.Scale(_parent.lossyScale, localScale);
        /// <summary>
        /// Rotation is only stored: the world rotation and eulerAngles return the local rotation
        /// and ignore every parent. In Unity they combine the rotations of all ancestors.
        /// </summary>
        public Quaternion rotation { get { return localRotation; } set { localRotation = value; } }
        public Vector3 eulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }

        public Vector3 position
        {
            get { return _parent == null ? localPosition : _parent.TransformPoint(localPosition); }
            set { localPosition = _parent == null ? value : _parent.InverseTransformPoint(value); }
        }

        /// <summary>
        /// Rotation is left out of the mapping, so a rotated parent moves its children exactly as
        /// an unrotated one would, unlike Unity.
        /// </summary>
        public Vector3 TransformPoint(Vector3 p) => position + Vector3.Scale(lossyScale, p);
        public Vector3 InverseTransformPoint(Vector3 p) => Divide(p - position, lossyScale);

        static Vector3 Divide(Vector3 a, Vector3 b)
        {
            return new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);
        }

        public void SetParent(Transform p) => SetParent(p, true);

        /// <summary>
        /// Moves this object under p (or to the scene root), telling both parents' components
        /// through OnTransformChildrenChanged, and runs the life cycle if its active state changes.
        /// </summary>
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (ReferenceEquals(p, _parent))
            {
                return;
            }
            Vector3 pos = position, scale = lossyScale;
            bool was = go.activeInHierarchy;
            Transform old = _parent;
            Attach(p);
            if (worldPositionStays)
            {
                position = pos;
                localScale = p == null ? scale : Divide(scale, p.lossyScale);
            }
            StandIn.ChildrenChanged(old);
            StandIn.ChildrenChanged(p);
            if (was != go.activeInHierarchy)
            {
                go.Sync();
            }
        }

        internal void Attach(Transform p)
        {
            Detach();
            _parent = p;
            if (p != null)
            {
                p.children.Add(this);
            }
            else if (go.scene)
            {
                StandIn.roots.Add(go);
            }
        }

        internal void Detach()
        {
            if (_parent != null)
            {
                _parent.children.Remove(this);
            }
            else if (go.scene)
            {
                StandIn.roots.Remove(go);
            }
            _parent = null;
        }
    }

    /// <summary>Every GameObject's transform. Its rect is centred on its position.</summary>
    public sealed class RectTransform : Transform
    {
        public Vector2 sizeDelta;

        public Vector2 anchoredPosition
        {
            get { return localPosition; }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }

        /// <summary>
        /// The pivot is always the centre, so for sizeDelta (100, 40) rect is (-50, -20, 100, 40).
        /// Unity takes rect's x and y from the actual pivot.
        /// </summary>
        public Rect rect => new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y);
    }
}
