// Stand-in for the Unity engine's player loop, which the host (example/) drives: Awake, OnEnable and
// OnDisable, Start, Update, coroutines, Invoke, Destroy at the end of the frame, and Instantiate's
// copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        const BindingFlags Declared = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public float wake;
            public int frame;
        }

        /// <summary>The running scene's objects, active or not; prefabs are kept out.</summary>
        public static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Routine> routines = new List<Routine>();
        static readonly List<(MonoBehaviour owner, string method, float time)> invokes = new List<(MonoBehaviour, string, float)>();
        static readonly List<Object> doomed = new List<Object>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        static bool loaded;
        static int frame;

        public static void Reset()
        {
            // The old scene unloads: what was live gets OnDisable.
            Activated(objects.Where(o => o.activeInHierarchy).Select(o => o.transform).ToList(), false);
            objects.Clear();
            routines.Clear();
            invokes.Clear();
            doomed.Clear();
            loaded = false;
            frame = 0;
            Time.time = 0;
        }

        /// <summary>Takes a built hierarchy out of the scene, to be copied by Instantiate.</summary>
        public static void MakePrefab(GameObject root)
        {
            foreach (var t in root.transform.Self())
            {
                objects.Remove(t.gameObject);
                t.gameObject.inScene = false;
            }
        }

        /// <summary>The scene is built: every component of an active object wakes.</summary>
        public static void Load()
        {
            loaded = true;
            foreach (var go in objects.ToList())
                Awake(go);
        }

        /// <summary>One frame: Start where due, Update, Invoke, coroutines, then the frame's Destroys.</summary>
        public static void Step()
        {
            frame++;
            Time.time = frame / 60f;
            var live = objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components)
                .Where(c => !(c is Behaviour b) || b.enabled).ToList();
            foreach (var c in live.Where(c => !c.started))
            {
                c.started = true;
                Send(c, "Start");
            }
            foreach (var c in live.Where(c => c.gameObject.activeInHierarchy))
                Send(c, "Update");
            foreach (var call in invokes.Where(i => Due(i.time)).ToList())
            {
                invokes.Remove(call);
                if (call.owner)
                    Send(call.owner, call.method);
            }
            // Coroutines resume as long as their owner is not destroyed, even while its object is
            // inactive. Unity stops a behaviour's coroutines when its game object is deactivated.
            foreach (var r in routines.Where(r => r.frame < frame && Due(r.wake)).ToList())
                if (r.owner)
                    Advance(r);
            // Destroyed objects and components get no OnDisable or OnDestroy here, unlike Unity,
            // which sends both to the behaviours it destroys.
            foreach (var o in doomed)
            {
                var root = o as GameObject ?? ((Component)o).gameObject;
                var gone = o is GameObject ? root.transform.Self().SelectMany(t => t.gameObject.components.Prepend<Object>(t.gameObject)) : new[] { o };
                foreach (var x in gone)
                {
                    x.destroyed = true;
                    objects.Remove(x as GameObject);
                }
                if (o is Component c)
                    root.components.Remove(c);
                else
                    root.transform.parent = null;
            }
            doomed.Clear();
            routines.RemoveAll(r => !r.owner);
        }

        static bool Due(float time) => Time.time + 1e-4f >= time;

        /// <summary>Calls a message on its most derived declaration; a script's exception is logged.</summary>
        public static void Send(Component c, string message, params object[] args)
        {
            var key = (c.GetType(), message);
            if (!messages.TryGetValue(key, out var method))
            {
                for (var t = c.GetType(); method == null && t != typeof(Component); t = t.BaseType)
                    method = t.GetMethods(Declared).FirstOrDefault(m => m.Name == message);
                messages[key] = method;
            }
            try
            {
                if (method?.Invoke(c, args) is IEnumerator routine && c is MonoBehaviour owner)
                    StartCoroutine(owner, routine);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        internal static void Added(Component c)
        {
            // Unity's serializer never leaves a serialized list or array null.
            foreach (var f in FieldsOf(c.GetType(), typeof(Component)))
                if (f.GetValue(c) == null && (f.IsPublic || f.IsDefined(typeof(SerializeField))) && typeof(IList).IsAssignableFrom(f.FieldType))
                    f.SetValue(c, f.FieldType.IsArray ? Array.CreateInstance(f.FieldType.GetElementType(), 0) : Activator.CreateInstance(f.FieldType));
            if (loaded && c.gameObject.inScene && c.gameObject.activeInHierarchy)
                Wake(c);
        }

        static void Awake(GameObject go)
        {
            if (go.activeInHierarchy)
                foreach (var c in go.components.ToList())
                    Wake(c);
        }

        static void Wake(Component c)
        {
            if (c.awoken)
                return;
            c.awoken = true;
            Send(c, "Awake");
            if (c is Behaviour b && b.enabled)
                Send(c, "OnEnable");
        }

        /// <summary>Objects that became active wake (Awake, OnEnable) or get OnEnable; those that went inactive get OnDisable.</summary>
        internal static void Activated(List<Transform> live, bool active)
        {
            if (!loaded)
                return;
            foreach (var c in live.Where(t => t.gameObject.inScene).SelectMany(t => t.gameObject.components).ToList())
                if (active && !c.awoken)
                    Wake(c);
                else if (c.awoken && c is Behaviour b && b.enabled)
                    Send(c, active ? "OnEnable" : "OnDisable");
        }

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator body) => Advance(new Routine { owner = owner, body = body });

        static void Advance(Routine r)
        {
            routines.Remove(r);
            try
            {
                if (!r.body.MoveNext())
                    return;
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                return;
            }
            r.wake = Time.time + (r.body.Current is WaitForSeconds wait ? wait.seconds : 0);
            r.frame = frame;
            routines.Add(r);
        }

        internal static void Invoke(MonoBehaviour owner, string method, float delay) => invokes.Add((owner, method, Time.time + delay));

        internal static void Destroy(Object obj) => doomed.Add(obj);

        internal static GameObject Clone(GameObject original, Vector3 position, Quaternion rotation)
        {
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var copy = CloneTree(original, map);
            // Every instance field is copied here, private and unserialized ones too. Unity's
            // Instantiate copies only serialized fields and leaves the others at their initial
            // values.
            foreach (var pair in map.ToList())
                if (pair.Key is Component c && !(c is Transform))
                    CopyFields(c, pair.Value, map, typeof(Component));
            copy.name = original.name + "(Clone)";
            copy.transform.rotation = rotation;
            copy.transform.position = position;
            if (loaded)
                foreach (var t in copy.transform.Self())
                    Awake(t.gameObject);
            return copy;
        }

        static GameObject CloneTree(GameObject original, Dictionary<object, object> map)
        {
            var copy = new GameObject(original.name) { tag = original.tag };
            copy.SetActive(original.activeSelf);
            copy.transform.position = original.transform.position;
            copy.transform.rotation = original.transform.rotation;
            map[original] = copy;
            map[original.transform] = copy.transform;
            foreach (var c in original.components.Skip(1))
            {
                var component = (Component)Activator.CreateInstance(c.GetType(), true);
                component.gameObject = copy;
                copy.components.Add(component);
                map[c] = component;
            }
            foreach (Transform child in original.transform)
                CloneTree(child.gameObject, map).transform.SetParent(copy.transform);
            return copy;
        }

        static IEnumerable<FieldInfo> FieldsOf(Type type, Type stop)
        {
            for (var t = type; t != stop && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(Declared))
                    yield return f;
        }

        static void CopyFields(object source, object target, Dictionary<object, object> map, Type stop)
        {
            foreach (var f in FieldsOf(source.GetType(), stop))
                f.SetValue(target, Copy(f.GetValue(source), map));
        }

        /// <summary>A reference into the copied hierarchy points at the copy; lists and [Serializable]
        /// values are copied, other objects shared.</summary>
        static object Copy(object value, Dictionary<object, object> map)
        {
            if (value is null)
                return null;
            if (map.TryGetValue(value, out var mapped))
                return mapped;
            var type = value.GetType();
            if (value is Array array)
            {
                var copy = (Array)array.Clone();
                for (int i = 0; i < array.Length; i++)
                    copy.SetValue(Copy(array.GetValue(i), map), i);
                return copy;
            }
            // Dictionaries are copied entry by entry here. Unity's serializer does not serialize
            // dictionaries, so a Unity clone does not get their contents.
            if (value is Object || type.IsValueType || value is string || !(value is IList || value is IDictionary || type.IsDefined(typeof(SerializableAttribute))))
                return value;
            var result = Activator.CreateInstance(type, true);
            if (value is IList list)
                foreach (var item in list)
                    ((IList)result).Add(Copy(item, map));
            else if (value is IDictionary dictionary)
                foreach (DictionaryEntry entry in dictionary)
                    ((IDictionary)result)[entry.Key] = Copy(entry.Value, map);
            else
                CopyFields(value, result, map, typeof(object));
            return result;
        }
    }
}
