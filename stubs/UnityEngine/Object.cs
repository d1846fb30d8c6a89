// Stand-in for the Unity engine: the base Object, equal to null once destroyed, with Instantiate and Destroy.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Base of every engine object. Destroyed objects compare equal to null.</summary>
    public class Object
    {
        string _name = "";
        internal bool destroyed;

        public virtual string name { get { return _name; } set { _name = value; } }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = IsNull(a), bNull = IsNull(b);
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);
        /// <summary>
        /// Only identity counts here, so a destroyed object's Equals(null) is false; Unity's Equals
        /// treats a destroyed object as equal to null, just as == does.
        /// </summary>
        public override bool Equals(object other) => ReferenceEquals(this, other);
        public override int GetHashCode() => base.GetHashCode();
        public override string ToString() => name + " (" + GetType().FullName + ")";

        static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;

        public static Object Instantiate(Object original) => Clone(original, null, false, default, default);
        public static Object Instantiate(Object original, Transform parent) => Clone(original, parent, false, default, default);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Clone(original, null, true, position, rotation);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) => Clone(original, parent, true, position, rotation);
        public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Instantiate((Object)original, parent);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Instantiate((Object)original, position, rotation);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => (T)Instantiate((Object)original, position, rotation, parent);

        /// <summary>Takes effect at the end of the frame.</summary>
        public static void Destroy(Object obj)
        {
            if (obj)
            {
                StandIn.doomed.Add(obj);
            }
        }

        /// <summary>
        /// Copies the whole hierarchy of a GameObject (or of a component's GameObject), pointing
        /// references inside it at the copies, then runs Awake/OnEnable on the active copy.
        /// </summary>
        static Object Clone(Object original, Transform parent, bool place, Vector3 position, Quaternion rotation)
        {
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            GameObject copy = Copy(source, map);
            foreach (var pair in map)
            {
                if (pair.Key is Component)
                {
                    CopyFields(pair.Key, pair.Value, map);
                }
            }
            copy.name = source.name + "(Clone)";
            copy.transform.Attach(parent);
            if (place)
            {
                copy.transform.position = position;
                // Here the rotation is applied as a local rotation, so under a rotated parent the
                // copy ends up turned further; Unity makes the given rotation the world rotation.
                copy.transform.localRotation = rotation;
            }
            StandIn.ChildrenChanged(parent);
            copy.Sync();
            return map[original];
        }

        static GameObject Copy(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name, true) { active = source.active };
            copy.tag = source.tag;
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (Component c in source.components)
            {
                if (!(c is Transform))
                {
                    var n = (Component)Activator.CreateInstance(c.GetType(), true);
                    copy.Attach(n);
                    map[c] = n;
                }
            }
            foreach (Transform child in source.transform.children)
            {
                Copy(child.gameObject, map).transform.Attach(copy.transform);
            }
            return copy;
        }

        static void CopyFields(object source, object target, Dictionary<Object, Object> map)
        {
            foreach (var f in Serial.Fields(source.GetType()))
            {
                f.SetValue(target, CopyValue(f.GetValue(source), map));
            }
        }

        static object CopyValue(object v, Dictionary<Object, Object> map)
        {
            if (v is Object o)
            {
                return map.TryGetValue(o, out Object m) ? m : v;
            }
            if (v is Array a)
            {
                Array n = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++)
                {
                    n.SetValue(CopyValue(a.GetValue(i), map), i);
                }
                return n;
            }
            if (v is IList l)
            {
                var n = (IList)Activator.CreateInstance(v.GetType());
                foreach (object x in l)
                {
                    n.Add(CopyValue(x, map));
                }
                return n;
            }
            if (v != null && !v.GetType().IsValueType && Serial.IsPlain(v.GetType()))
            {
                object n = Activator.CreateInstance(v.GetType(), true);
                CopyFields(v, n, map);
                return n;
            }
            // Fields that Unity does not serialize are returned as the same reference, so the
            // clone and the original share them. Examples are a public Dictionary or an instance
            // of a class without [Serializable]. Unity leaves such fields at the clone's own
            // defaults.
            return v;
        }
    }
}
