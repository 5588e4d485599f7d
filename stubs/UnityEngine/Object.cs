// Stand-in for the Unity engine's Object (UnityEngine): identity, names, destroyed-is-null semantics, Instantiate/Destroy/Find, working.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;

namespace UnityEngine
{
    /// <summary>
    /// Instantiate copies a GameObject hierarchy with CloneTree and records each original-to-copy
    /// pair in a map, with activation held back while the tree is built. CopyFields then fills each
    /// copied component's serializable fields, mapping references to originals onto their clones.
    /// Engine.Activated is called last, and only if the clone is active.
    /// </summary>
    public class Object
    {
        private static int lastId;
        private int instanceId = Interlocked.Increment(ref lastId);
        private string objectName = "";
        internal bool isDestroyed;

        /// <summary>
        /// The base accessors never check isDestroyed, so a destroyed object's name can still be
        /// read and set here, while Unity throws MissingReferenceException.
        /// </summary>
        public string name
        {
            get => GetName();
            set => SetName(value);
        }

        public HideFlags hideFlags { get; set; }

        public int GetInstanceID()
        {
            return instanceId;
        }

        internal virtual string GetName()
        {
            return objectName;
        }

        internal virtual void SetName(string value)
        {
            objectName = value;
        }

        public static void Destroy(Object obj)
        {
            Destroy(obj, 0f);
        }

        public static void Destroy(Object obj, float t)
        {
            if (!(obj is null))
            {
                Engine.destroyQueue.Add((obj, Time.now + t));
            }
        }

        public static void DestroyImmediate(Object obj)
        {
            Engine.DestroyNow(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            // A child object or a component moves its whole root hierarchy to the
            // DontDestroyOnLoad scene here, whereas Unity only warns for objects that are not at
            // the root.
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null && !go.isTemplate)
            {
                go.transform.root.gameObject.sceneState = SceneManagement.SceneManager.DontDestroyScene;
            }
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (T found in FindAll<T>())
            {
                return found;
            }
            return null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return new List<T>(FindAll<T>()).ToArray();
        }

        private static IEnumerable<T> FindAll<T>() where T : Object
        {
            foreach (GameObject go in Engine.objects.ToArray())
            {
                if (go.isDestroyed || !go.activeInHierarchy)
                {
                    continue;
                }
                if (go is T self)
                {
                    yield return self;
                }
                foreach (Component c in go.components.ToArray())
                {
                    if (c is T t && !c.isDestroyed)
                    {
                        yield return t;
                    }
                }
            }
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return Instantiate(original, null);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            if (original == null)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                Object copy = (Object)original.MemberwiseClone();
                copy.instanceId = Interlocked.Increment(ref lastId);
                copy.name = original.name + "(Clone)";
                if (copy is ScriptableObject)
                {
                    CopyFields(original, copy, new Dictionary<Object, Object>(), 0);
                }
                return (T)copy;
            }
            var map = new Dictionary<Object, Object>();
            Engine.holdActivation++;
            GameObject clone;
            try
            {
                clone = CloneTree(source, parent, map);
                if (parent == null)
                {
                    clone.transform.position = source.transform.position;
                    clone.transform.rotation = source.transform.rotation;
                }
            }
            finally
            {
                Engine.holdActivation--;
            }
            clone.name = source.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Key is Component c && !(c is Transform && c.GetType() == typeof(Transform)))
                {
                    CopyFields(c, pair.Value, map, 0);
                }
            }
            if (clone.activeInHierarchy)
            {
                Engine.Activated(clone);
            }
            return (T)map[original];
        }

        private static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var clone = new GameObject(source.name);
            clone.activeSelf = source.activeSelf;
            clone.layer = source.layer;
            clone.hideFlags = source.hideFlags;
            map[source] = clone;
            foreach (Component c in source.components)
            {
                Component copy;
                if (c is Transform)
                {
                    copy = c is RectTransform ? clone.AddComponentInternal(typeof(RectTransform), false) : clone.transform;
                }
                else
                {
                    copy = clone.AddComponentInternal(c.GetType(), false);
                    if (c is Behaviour b)
                    {
                        ((Behaviour)copy).enabledFlag = b.enabledFlag;
                    }
                }
                map[c] = copy;
            }
            Transform t = clone.transform;
            t.SetParent(parent, false);
            t.localPosition = source.transform.localPosition;
            t.localRotation = source.transform.localRotation;
            t.localScale = source.transform.localScale;
            for (int i = 0; i < source.transform.childCount; i++)
            {
                CloneTree(source.transform.GetChild(i).gameObject, t, map);
            }
            return clone;
        }

        private static void CopyFields(object source, object target, Dictionary<Object, Object> map, int depth)
        {
            for (Type type = source.GetType(); type != null && !IsBaseType(type); type = type.BaseType)
            {
                bool library = type.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsDefined(typeof(NonSerializedAttribute), false) || typeof(Delegate).IsAssignableFrom(f.FieldType))
                    {
                        continue;
                    }
                    if (library || ((f.IsPublic && !f.IsInitOnly) || f.IsDefined(typeof(SerializeField), false)) && IsSerializable(f.FieldType))
                    {
                        f.SetValue(target, CloneValue(f.GetValue(source), map, depth));
                    }
                }
            }
        }

        private static bool IsBaseType(Type type)
        {
            return type == typeof(Object) || type == typeof(Component) || type == typeof(Behaviour)
                || type == typeof(MonoBehaviour) || type == typeof(ScriptableObject) || type == typeof(Transform);
        }

        private static bool IsSerializable(Type type)
        {
            if (type.IsValueType || type == typeof(string) || typeof(Object).IsAssignableFrom(type) || type.Assembly == typeof(Object).Assembly)
            {
                return true;
            }
            if (type.IsArray)
            {
                return IsSerializable(type.GetElementType());
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                return IsSerializable(type.GetGenericArguments()[0]);
            }
            return !type.IsInterface && !type.IsAbstract && type.IsDefined(typeof(SerializableAttribute), false);
        }

        private static object CloneValue(object value, Dictionary<Object, Object> map, int depth)
        {
            switch (value)
            {
                case null:
                    return null;
                case Object o:
                    return map.TryGetValue(o, out Object mapped) ? mapped : o;
                case string _:
                    return value;
                case Array array:
                    Array arrayCopy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                    for (int i = 0; i < array.Length; i++)
                    {
                        arrayCopy.SetValue(CloneValue(array.GetValue(i), map, depth), i);
                    }
                    return arrayCopy;
            }
            Type type = value.GetType();
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)value)
                {
                    list.Add(CloneValue(item, map, depth));
                }
                return list;
            }
            if (!type.IsValueType && type.Assembly != typeof(Object).Assembly && type.IsDefined(typeof(SerializableAttribute), false) && depth < 8)
            {
                object copy = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                    ? Activator.CreateInstance(type, true)
                    : RuntimeHelpers.GetUninitializedObject(type);
                CopyFields(value, copy, map, depth + 1);
                return copy;
            }
            return value;
        }

        public static bool operator ==(Object x, Object y)
        {
            bool xNull = x is null || x.isDestroyed;
            bool yNull = y is null || y.isDestroyed;
            return xNull || yNull ? xNull && yNull : ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y)
        {
            return !(x == y);
        }

        public static implicit operator bool(Object exists)
        {
            return exists != null;
        }

        public override bool Equals(object other)
        {
            return other is Object o ? this == o : other == null && isDestroyed;
        }

        public override int GetHashCode()
        {
            return instanceId;
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }
    }
}
