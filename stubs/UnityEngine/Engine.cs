// A stand-in for the Unity engine's player loop: the scene's objects, the messages it sends by
// reflection (Awake, OnEnable, Start, FixedUpdate, Update, LateUpdate, OnDisable, OnDestroy,
// OnTriggerEnter2D/Exit2D), coroutines, the serializer's defaults, Instantiate and Destroy.
// Engine is the host's handle: Load builds a scene, Tick runs one frame, Run runs some seconds.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        private static readonly List<GameObject> objects = new List<GameObject>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        private static bool loading;
        internal static double now;

        public static IEnumerable<GameObject> Objects => objects.Where(go => !go.destroyed);

        /// <summary>Clears the scene and the clock, for a fresh scene.</summary>
        public static void Reset()
        {
            objects.Clear();
            coroutines.Clear();
            now = 0;
            Time.frameCount = 0;
            Physics2D.Reset();
        }

        /// <summary>Builds a scene: objects made in build are woken together once it is wired,
        /// as Unity wakes a loaded scene.</summary>
        public static void Load(Action build)
        {
            loading = true;
            try { build(); }
            finally { loading = false; }
            Activated(objects.Where(go => go.inScene && go.activeInHierarchy).ToList());
        }

        /// <summary>Takes an object out of the scene, as a prefab asset that Instantiate copies.</summary>
        public static void MakePrefab(GameObject prefab)
        {
            foreach (GameObject go in prefab.Hierarchy()) go.inScene = false;
        }

        public static void Run(float seconds)
        {
            for (int frames = (int)Math.Round(seconds / Time.fixedDeltaTime); frames > 0; frames--) Tick();
        }

        /// <summary>
        /// Each frame runs exactly one fixed step and advances the clock by exactly
        /// Time.fixedDeltaTime, so with a 0.02 step Run(1) ticks 50 frames. Unity instead runs as
        /// many FixedUpdate calls per frame as real time calls for, which can be none or several.
        /// </summary>
        public static void Tick()
        {
            Time.frameCount++;
            now += Time.fixedDeltaTime;
            Time.time = (float)now;
            RunStarts();
            SendAll("FixedUpdate");
            Physics2D.Step();
            Resume(c => c.waitFor is WaitForFixedUpdate);
            RunStarts();
            SendAll("Update");
            Resume(c => (c.waitFor == null && c.frameSet < Time.frameCount)
                || (c.waitFor is WaitForSeconds && c.frameSet < Time.frameCount && now >= c.resumeTime - 1e-6)
                || (c.waitFor is Coroutine inner && inner.done));
            SendAll("LateUpdate");
            Resume(c => c.waitFor is WaitForEndOfFrame);
        }

        internal static void Register(GameObject go)
        {
            go.inScene = true;
            objects.Add(go);
        }

        internal static IEnumerable<T> Live<T>() where T : Component =>
            objects.ToList().Where(go => go.inScene && !go.destroyed && go.activeInHierarchy)
                .SelectMany(go => go.components.OfType<T>().ToList()).Where(c => !c.destroyed);

        // Messages

        internal static bool Send(Component target, string message, params object[] args)
        {
            Type type = target.GetType();
            if (!messages.TryGetValue((type, message), out MethodInfo method))
            {
                for (Type t = type; method == null && t != null && t != typeof(Behaviour); t = t.BaseType)
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == message && m.GetParameters().Length == args.Length);
                messages[(type, message)] = method;
            }
            if (method == null) return false;
            try
            {
                object result = method.Invoke(target, args);
                if (result is IEnumerator routine && target is MonoBehaviour owner) StartCoroutine(owner, routine);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
            return true;
        }

        /// <summary>Sends a message to every behaviour on the object, enabled or not, as Unity sends
        /// trigger messages.</summary>
        internal static void SendToObject(GameObject go, string message, params object[] args)
        {
            if (go.destroyed || !go.activeInHierarchy || !go.inScene) return;
            foreach (Behaviour b in go.components.OfType<Behaviour>().ToList())
                if (!b.destroyed && b.awoken) Send(b, message, args);
        }

        private static void SendAll(string message)
        {
            foreach (Behaviour b in Live<Behaviour>())
                if (b.enabled && b.started && !b.destroyed && b.gameObject.activeInHierarchy) Send(b, message);
        }

        private static void RunStarts()
        {
            foreach (Behaviour b in Live<Behaviour>())
            {
                if (b.started || !b.awoken || !b.enabled || b.destroyed || !b.gameObject.activeInHierarchy) continue;
                b.started = true;
                Send(b, "Start");
            }
        }

        // Lifecycle

        internal static void Added(Component component)
        {
            if (!loading && component is Behaviour b && component.gameObject.inScene && component.gameObject.activeInHierarchy)
                Wake(b);
        }

        internal static void Activated(IEnumerable<GameObject> gameObjects)
        {
            if (loading) return;
            foreach (GameObject go in gameObjects.ToList())
                if (go.inScene)
                    foreach (Behaviour b in go.components.OfType<Behaviour>().ToList())
                        if (!b.destroyed && go.activeInHierarchy) Wake(b);
        }

        private static void Wake(Behaviour b)
        {
            if (!b.awoken)
            {
                b.awoken = true;
                Send(b, "Awake");
            }
            if (b.enabled && !b.enableSent && !b.destroyed && b.gameObject.activeInHierarchy)
            {
                b.enableSent = true;
                Send(b, "OnEnable");
            }
        }

        internal static void Deactivated(IEnumerable<GameObject> gameObjects)
        {
            foreach (GameObject go in gameObjects.ToList())
            {
                foreach (Behaviour b in go.components.OfType<Behaviour>().ToList()) Disable(b);
                coroutines.RemoveAll(c => c.owner.gameObject == go);
            }
        }

        private static void Disable(Behaviour b)
        {
            if (!b.enableSent) return;
            b.enableSent = false;
            Send(b, "OnDisable");
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (!b.awoken || !b.gameObject.inScene || !b.gameObject.activeInHierarchy) return;
            if (b.enabled) Wake(b);
            else Disable(b);
        }

        /// <summary>
        /// Destruction happens at once: the object reads as destroyed and leaves the scene before
        /// this call returns. Unity's Destroy waits until the end of the current frame.
        /// </summary>
        internal static void Destroy(Object obj)
        {
            if (!obj) return;
            if (obj is GameObject go)
            {
                go.transform.parent = null;
                foreach (GameObject part in go.Hierarchy().ToList())
                {
                    foreach (Component c in part.components.ToList()) DestroyComponent(c);
                    part.destroyed = true;
                    objects.Remove(part);
                }
            }
            else if (obj is Component component)
            {
                DestroyComponent(component);
                component.gameObject.components.Remove(component);
            }
            else obj.destroyed = true;
        }

        private static void DestroyComponent(Component c)
        {
            if (c is Behaviour b)
            {
                if (b.gameObject.activeInHierarchy) Disable(b);
                if (b.awoken) Send(b, "OnDestroy");
                coroutines.RemoveAll(r => r.owner == b);
            }
            c.destroyed = true;
        }

        // Coroutines

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine coroutine = new Coroutine { owner = owner };
            coroutine.routines.Push(routine);
            coroutines.Add(coroutine);
            Step(coroutine);
            return coroutine;
        }

        internal static void StopCoroutine(Coroutine coroutine)
        {
            if (coroutine == null) return;
            coroutine.done = true;
            coroutines.Remove(coroutine);
        }

        internal static void StopAllCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine c in coroutines.Where(c => c.owner == owner).ToList()) StopCoroutine(c);
        }

        private static void Resume(Func<Coroutine, bool> ready)
        {
            foreach (Coroutine c in coroutines.ToList())
                if (!c.done && coroutines.Contains(c) && ready(c)) Step(c);
        }

        private static void Step(Coroutine coroutine)
        {
            while (coroutine.routines.Count > 0)
            {
                IEnumerator routine = coroutine.routines.Peek();
                bool more;
                try { more = routine.MoveNext(); }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    more = false;
                }
                if (coroutine.done) return;
                if (!more)
                {
                    coroutine.routines.Pop();
                    continue;
                }
                if (routine.Current is IEnumerator nested)
                {
                    coroutine.routines.Push(nested);
                    continue;
                }
                coroutine.waitFor = routine.Current;
                coroutine.frameSet = Time.frameCount;
                if (routine.Current is WaitForSeconds wait) coroutine.resumeTime = now + wait.seconds;
                return;
            }
            coroutine.done = true;
            coroutines.Remove(coroutine);
        }

        // The serializer

        internal static bool IsSerialized(FieldInfo field) =>
            !field.IsStatic && !field.IsInitOnly && !field.IsNotSerialized
            && (field.IsPublic || field.IsDefined(typeof(SerializeField), true));

        internal static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (Type t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (IsSerialized(field)) yield return field;
        }

        private static bool IsSerializableClass(Type type) =>
            type.IsClass && !type.IsAbstract && type.IsSerializable && !typeof(Object).IsAssignableFrom(type)
            && !typeof(Delegate).IsAssignableFrom(type) && type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null;

        /// <summary>Fills each serialized field left null with an empty value, as Unity's
        /// serializer does on load.</summary>
        internal static void FillSerializedDefaults(object target, int depth = 0)
        {
            if (depth > 7) return;
            foreach (FieldInfo field in SerializedFields(target.GetType()))
            {
                if (field.GetValue(target) != null) continue;
                Type type = field.FieldType;
                object value = null;
                if (type == typeof(string)) value = "";
                else if (type.IsArray) value = Array.CreateInstance(type.GetElementType(), 0);
                else if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) value = Activator.CreateInstance(type);
                else if (IsSerializableClass(type))
                {
                    value = Activator.CreateInstance(type, true);
                    FillSerializedDefaults(value, depth + 1);
                }
                if (value != null) field.SetValue(target, value);
            }
        }

        // Instantiate

        internal static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            GameObject source = original is Component c ? c.gameObject : original as GameObject;
            if (source == null) return (T)CloneValue(original, new Dictionary<Object, Object>());
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            bool wasLoading = loading;
            loading = true;
            GameObject clone = CloneObject(source, map);
            clone.name = source.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map.ToList())
                if (pair.Key is Component from && !(from is Transform))
                    foreach (FieldInfo field in SerializedFields(from.GetType()))
                        field.SetValue(pair.Value, CloneValue(field.GetValue(from), map));
            if (parent != null) clone.transform.SetParent(parent, false);
            loading = wasLoading;
            Activated(clone.Hierarchy().Where(go => go.activeInHierarchy).ToList());
            return (T)map[original];
        }

        private static GameObject CloneObject(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject clone = new GameObject(source.name) { tag = source.tag, layer = source.layer };
            if (!source.activeSelf) clone.SetActive(false);
            map[source] = clone;
            map[source.transform] = clone.transform;
            // Only local position and scale are copied here, whereas Unity's Instantiate also
            // copies the rotation.
            clone.transform.localPosition = source.transform.localPosition;
            clone.transform.localScale = source.transform.localScale;
            foreach (Component component in source.components.Where(x => !(x is Transform)))
            {
                Component copy = (Component)Activator.CreateInstance(component.GetType(), true);
                copy.gameObject = clone;
                if (component is Behaviour b && !b.enabled) ((Behaviour)copy).enabled = false;
                clone.components.Add(copy);
                map[component] = copy;
            }
            foreach (Transform child in source.transform.children)
                CloneObject(child.gameObject, map).transform.SetParent(clone.transform, false);
            return clone;
        }

        private static object CloneValue(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case null: return null;
                case Object obj: return map.TryGetValue(obj, out Object mapped) ? mapped : obj;
                case string _: return value;
                case Array array:
                    Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                    for (int i = 0; i < array.Length; i++) copy.SetValue(CloneValue(array.GetValue(i), map), i);
                    return copy;
                case IList list when value.GetType().IsGenericType:
                    IList listCopy = (IList)Activator.CreateInstance(value.GetType());
                    foreach (object item in list) listCopy.Add(CloneValue(item, map));
                    return listCopy;
            }
            Type type = value.GetType();
            if (type.IsValueType || !IsSerializableClass(type)) return value;
            object clone = Activator.CreateInstance(type, true);
            foreach (FieldInfo field in SerializedFields(type)) field.SetValue(clone, CloneValue(field.GetValue(value), map));
            return clone;
        }
    }
}
