// Stand-in for the Unity engine: the player loop that the real engine runs. It keeps the live
// objects, calls the scripts' messages by name, runs coroutines, copies prefabs and loads scenes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        public const float FrameTime = 0.02f;

        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(Object obj, double due)> destroys = new List<(Object, double)>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static int building;
        static bool inFrame;
        static string pendingScene;

        internal static int frameCount;
        internal static double time, realtime;
        internal static string activeScene = "";
        internal static string loadedScene = "";
        internal static AsyncOperation asyncLoad;

        /// <summary>Clears every live object and all engine state, as a fresh start of the player.</summary>
        public static void Reset()
        {
            objects.Clear(); behaviours.Clear(); coroutines.Clear(); destroys.Clear(); scenes.Clear();
            building = 0; inFrame = false; pendingScene = null; asyncLoad = null;
            frameCount = 0; time = realtime = 0; activeScene = loadedScene = "";
            Time.timeScale = 1;
            Input.Reset();
            Physics.Reset();
            SceneManager.Reset();
            AudioListener.volume = 1;
            Cursor.visible = true;
            Application.quit = false;
        }

        public static void RegisterScene(string name, Action build) => scenes[name] = build;

        /// <summary>Runs frames for that many seconds of real time.</summary>
        public static void Run(float seconds)
        {
            int frames = (int)Math.Round(seconds / FrameTime);
            for (int i = 0; i < frames && !Application.quit; i++) Frame();
        }

        public static void Frame()
        {
            inFrame = true;
            frameCount++;
            // Real time moves by a fixed 0.02 s per frame here instead of following the wall
            // clock, as Unity's does.
            realtime += FrameTime;
            time += Time.deltaTime;
            Input.BeginFrame();
            foreach (var mb in Snapshot())
            {
                if (!mb.started && mb.awoken && mb.enabled && mb.gameObject.activeInHierarchy && !mb.destroyed)
                {
                    mb.started = true;
                    Call(mb, "Start");
                }
            }
            if (Time.timeScale > 0)
            {
                // FixedUpdate runs exactly once per frame here, whereas Unity runs it as many
                // times as its fixed timestep fits into the elapsed time, which can be zero or
                // several.
                CallAll("FixedUpdate");
                Physics.Step(FrameTime);
            }
            CallAll("Update");
            foreach (var a in FindComponents<Animator>()) a.Tick(Time.deltaTime);
            TickCoroutines();
            CallAll("LateUpdate");
            foreach (var a in FindComponents<AudioSource>()) a.Tick();
            foreach (var i in FindComponents<UI.Image>()) i.Tick();
            ProcessDestroys();
            inFrame = false;
            if (asyncLoad != null) asyncLoad.Tick();
            if (pendingScene != null)
            {
                string name = pendingScene;
                pendingScene = null;
                LoadSceneNow(name);
            }
            Input.EndFrame();
        }

        static List<MonoBehaviour> Snapshot() => behaviours.ToList();

        static void CallAll(string message)
        {
            foreach (var mb in Snapshot())
                if (mb.started && mb.enabled && !mb.destroyed && mb.gameObject.activeInHierarchy)
                    Call(mb, message);
        }

        // ---- objects -------------------------------------------------------------------------

        internal static void Register(GameObject go) => objects.Add(go);

        internal static IEnumerable<GameObject> LiveObjects() => objects.ToList();

        internal static List<T> FindComponents<T>() =>
            objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToList();

        internal static void ComponentAdded(Component c)
        {
            if (c is MonoBehaviour mb && !c.gameObject.isPrefab)
            {
                behaviours.Add(mb);
                if (building == 0 && c.gameObject.activeInHierarchy) Awake(mb);
            }
        }

        /// <summary>Takes a game object and its children out of the scene: a prefab asset that
        /// gets no messages and that Find does not see, ready to be instantiated.</summary>
        public static void MakePrefab(GameObject go)
        {
            foreach (var t in go.transform.SelfAndDescendants())
            {
                t.gameObject.isPrefab = true;
                objects.Remove(t.gameObject);
                behaviours.RemoveAll(b => b.gameObject == t.gameObject);
            }
        }

        /// <summary>
        /// This path sends Awake only, with no OnEnable after it, whereas Unity calls OnEnable
        /// right after Awake on an enabled script.
        /// </summary>
        static void Awake(MonoBehaviour mb)
        {
            if (mb.awoken) return;
            mb.awoken = true;
            Call(mb, "Awake");
        }

        static void AwakePending()
        {
            foreach (var mb in Snapshot())
                if (!mb.awoken && !mb.destroyed && mb.gameObject.activeInHierarchy) Awake(mb);
        }

        internal static void ActiveChanged(GameObject go, bool wasActive)
        {
            if (go.isPrefab || go.destroyed) return;
            bool now = go.activeInHierarchy;
            var tree = go.transform.SelfAndDescendants().Select(t => t.gameObject).ToList();
            if (wasActive && !now)
                foreach (var c in coroutines)
                    if (tree.Contains(c.owner.gameObject)) c.done = true;
            if (!wasActive && now && building == 0) AwakePending();
        }

        // ---- messages ------------------------------------------------------------------------

        static MethodInfo FindMethod(Type type, string name, int parameters)
        {
            var key = (type, name, parameters);
            if (methods.TryGetValue(key, out var found)) return found;
            for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .FirstOrDefault(m => m.Name == name && (parameters < 0 || m.GetParameters().Length == parameters));
                if (found != null) break;
            }
            return methods[key] = found;
        }

        internal static bool Call(MonoBehaviour mb, string name, params object[] args)
        {
            var m = FindMethod(mb.GetType(), name, args.Length);
            if (m == null) return false;
            Invoke(mb, m, args);
            return true;
        }

        static void Invoke(object target, MethodInfo m, object[] args)
        {
            try { m.Invoke(target, args); }
            catch (TargetInvocationException e) { Console.Error.WriteLine(e.InnerException); }
        }

        internal static void SendMessage(GameObject go, string name, object value, bool hasValue)
        {
            bool received = false;
            foreach (var mb in go.components.OfType<MonoBehaviour>().ToList())
            {
                var m = FindMethod(mb.GetType(), name, -1);
                if (m == null) continue;
                var ps = m.GetParameters();
                object[] args;
                if (ps.Length == 0) args = new object[0];
                else if (ps.Length == 1 && value is AnimationEvent e) args = new[] { EventArgument(e, ps[0].ParameterType) };
                else if (ps.Length == 1 && hasValue) args = new[] { value };
                else continue;
                received = true;
                Invoke(mb, m, args);
            }
            if (!received) Console.Error.WriteLine($"SendMessage {name} has no receiver!");
        }

        static object EventArgument(AnimationEvent e, Type type) =>
            type == typeof(int) ? e.intParameter : type == typeof(float) ? e.floatParameter :
            type == typeof(string) ? e.stringParameter : (object)e;

        // ---- coroutines ----------------------------------------------------------------------

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Console.Error.WriteLine($"Coroutine couldn't be started because the game object '{owner.name}' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(c);
            Advance(c);
            return c;
        }

        internal static void StopCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (var c in coroutines)
                if (c.owner == owner && c.routine == routine) c.done = true;
        }

        static void Advance(Coroutine c)
        {
            try
            {
                if (!c.routine.MoveNext()) { c.done = true; return; }
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e);
                c.done = true;
                return;
            }
            c.yieldFrame = frameCount;
            c.waitStart = c.routine.Current is WaitForSecondsRealtime ? realtime : time;
        }

        static bool Ready(Coroutine c)
        {
            switch (c.routine.Current)
            {
                case WaitForSeconds w: return time - c.waitStart >= w.seconds - 1e-6;
                case WaitForSecondsRealtime w: return realtime - c.waitStart >= w.seconds - 1e-6;
                case Coroutine inner: return inner.done;
                // Any other yielded value waits just one frame here, a nested IEnumerator
                // included, whereas Unity runs a yielded IEnumerator as a nested coroutine and
                // waits for it to finish.
                default: return frameCount > c.yieldFrame;
            }
        }

        static void TickCoroutines()
        {
            foreach (var c in coroutines.ToList())
            {
                if (c.done) continue;
                if (!c.owner || !c.owner.gameObject.activeInHierarchy) { c.done = true; continue; }
                if (Ready(c)) Advance(c);
            }
            coroutines.RemoveAll(c => c.done);
        }

        // ---- destroy -------------------------------------------------------------------------

        internal static void Destroy(Object obj, float delay)
        {
            if (!obj) return;
            destroys.Add((obj, time + delay));
        }

        static void ProcessDestroys()
        {
            while (true)
            {
                int i = destroys.FindIndex(d => d.due <= time + 1e-6);
                if (i < 0) return;
                var obj = destroys[i].obj;
                destroys.RemoveAt(i);
                if (obj is GameObject go) DestroyObjects(go.transform.SelfAndDescendants().Select(t => t.gameObject).ToList());
                else if (obj is Component c && obj)
                {
                    if (c is MonoBehaviour mb && mb.awoken) Call(mb, "OnDestroy");
                    c.destroyed = true;
                    c.gameObject.components.Remove(c);
                    behaviours.Remove(c as MonoBehaviour);
                }
                else obj.destroyed = true;
            }
        }

        /// <summary>OnDestroy goes to every script of the objects before any of them is gone.</summary>
        static void DestroyObjects(List<GameObject> gos)
        {
            gos = gos.Where(g => g).ToList();
            // Only OnDestroy is sent here, with no OnDisable before it, unlike Unity, which first
            // disables an active, enabled script.
            foreach (var go in gos)
                foreach (var mb in go.components.OfType<MonoBehaviour>().ToList())
                    if (mb.awoken) Call(mb, "OnDestroy");
            foreach (var go in gos)
            {
                go.destroyed = true;
                foreach (var c in go.components) c.destroyed = true;
                objects.Remove(go);
                behaviours.RemoveAll(b => b.gameObject == go);
                coroutines.RemoveAll(c => c.owner.gameObject == go);
                if (go.transform.parent && !gos.Contains(go.transform.parent.gameObject))
                    go.transform.parent.children.Remove(go.transform);
            }
        }

        // ---- instantiate ---------------------------------------------------------------------

        internal static T Instantiate<T>(T original, Vector3? position, Quaternion? rotation, Transform parent) where T : Object
        {
            var source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null) throw new ArgumentException("The Object you want to instantiate is null.");
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<(Component from, Component to)>();
            var root = CloneTree(source, map, pairs);
            root.name = source.name + "(Clone)";
            foreach (var (from, to) in pairs) CopyFields(from, to, map);
            if (parent != null) root.transform.SetParent(parent);
            if (position.HasValue)
            {
                root.transform.position = position.Value;
                root.transform.rotation = rotation.Value;
            }
            else
            {
                // With a parent but no position, the copy keeps the source's world position, as
                // Unity does only when instantiateInWorldSpace is true. Unity's default instead
                // places it relative to the new parent.
                root.transform.position = source.transform.position;
                root.transform.rotation = source.transform.rotation;
            }
            foreach (var (_, to) in pairs)
                if (to is MonoBehaviour mb) behaviours.Add(mb);
            if (building == 0) AwakePending();
            return original is GameObject ? (T)(Object)root : (T)map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
        {
            var go = new GameObject(source.name) { tag = source.tag, layer = source.layer };
            if (!source.activeSelf) go.SetActive(false);
            map[source] = go;
            map[source.transform] = go.transform;
            go.transform.localPosition = source.transform.localPosition;
            go.transform.localRotation = source.transform.localRotation;
            go.transform.localScale = source.transform.localScale;
            foreach (var c in source.components.Where(c => !(c is Transform)))
            {
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                go.Attach(copy);
                map[c] = copy;
                pairs.Add((c, copy));
            }
            foreach (var child in source.transform.children)
            {
                var childCopy = CloneTree(child.gameObject, map, pairs);
                childCopy.transform.parent = go.transform;
                childCopy.transform.localPosition = child.localPosition;
                childCopy.transform.localRotation = child.localRotation;
            }
            return go;
        }

        static bool IsEngineType(Type t) => t.Assembly == typeof(Object).Assembly;

        /// <summary>Copies the fields that Unity serialises: for scripts the public and
        /// [SerializeField] ones; the engine's own components keep all their settings.</summary>
        static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            for (var t = from.GetType(); t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (f.GetCustomAttribute<NonSerializedAttribute>() != null || f.IsInitOnly) continue;
                    if (!IsEngineType(t) && ((!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) || typeof(Delegate).IsAssignableFrom(f.FieldType)))
                        continue;
                    f.SetValue(to, CopyValue(f.GetValue(from), map));
                }
            }
        }

        static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out var mapped) ? mapped : o;
                case string _: return value;
                case ValueType _: return value;
                case Array a:
                    var array = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) array.SetValue(CopyValue(a.GetValue(i), map), i);
                    return array;
                case UnityEventBase e: return e.Copy(map);
                // A script's public dictionary field is shared with the copy in the same way,
                // whereas Unity does not serialise dictionaries and leaves the copy the one its
                // own field initialiser made.
                case IDictionary _: return value; // an animator's clips: the controller asset, kept as a reference
            }
            var type = value.GetType();
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (var item in (IList)value) list.Add(CopyValue(item, map));
                return list;
            }
            if (type.GetCustomAttribute<SerializableAttribute>() != null && !IsEngineType(type))
            {
                var copy = RuntimeHelpers.GetUninitializedObject(type);
                CopyFields(value, copy, map);
                return copy;
            }
            // An object of a class without [Serializable] is shared by reference, whereas Unity
            // does not serialise such a field and leaves the copy's own value.
            return value;
        }

        // ---- scenes --------------------------------------------------------------------------

        /// <summary>Everything the action creates exists before any of it gets Awake.</summary>
        public static void Build(Action create)
        {
            building++;
            try { create(); }
            finally { building--; }
            if (building == 0) AwakePending();
        }

        internal static void RequestScene(string name)
        {
            CheckScene(name);
            if (inFrame) pendingScene = name;
            else LoadSceneNow(name);
        }

        internal static void CheckScene(string name)
        {
            if (!scenes.ContainsKey(name)) throw new ArgumentException($"Scene '{name}' couldn't be loaded because it has not been added to the build settings");
        }

        internal static void LoadSceneNow(string name)
        {
            DestroyObjects(objects.ToList());
            coroutines.Clear();
            destroys.Clear();
            Physics.Reset();
            loadedScene = activeScene = name;
            Build(scenes[name]);
            SceneManager.RaiseLoaded(new Scene(name));
        }
    }
}
