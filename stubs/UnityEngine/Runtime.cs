// Stand-in for Unity's player loop: the life cycle (Awake, OnEnable, Start, Update, LateUpdate,
// OnDisable, OnDestroy found by name, private ones too), coroutines, Invoke, Instantiate's cloning,
// Destroy at the end of the frame and the scene lists. Engine (in StandIn) is the host's API to it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    internal sealed class SceneData
    {
        public string name;
        public string path;
        public int buildIndex;
        public int handle;
        public bool isLoaded;
        public readonly List<GameObject> roots = new List<GameObject>();
    }

    internal static class Runtime
    {
        private const BindingFlags InstanceAll = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static readonly List<GameObject> gameObjects = new List<GameObject>();
        internal static readonly List<Component> components = new List<Component>();
        internal static readonly List<SceneData> scenes = new List<SceneData>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        private static readonly List<Object> destroyQueue = new List<Object>();
        private static readonly List<KeyValuePair<float, Object>> delayedDestroys = new List<KeyValuePair<float, Object>>();
        internal static readonly List<Action> pendingSceneOps = new List<Action>();
        private static readonly Dictionary<(Type, string), MethodInfo> messageCache = new Dictionary<(Type, string), MethodInfo>();
        internal static SceneData activeScene;
        internal static SceneData loadingScene;
        internal static SceneData dontDestroyScene;
        internal static int deferDepth;
        private static int nextHandle = 1;
        internal static int exceptionCount;

        private sealed class InvokeEntry
        {
            public MonoBehaviour target;
            public string method;
            public float time;
            public float repeat;
        }

        internal static void Reset()
        {
            // Objects made in OnDestroy during the reset go too.
            for (int pass = 0; pass < 10 && gameObjects.Any(g => !g.destroyed); pass++)
            {
                foreach (GameObject go in gameObjects.Where(g => g.transform.parent == null && !g.destroyed).ToArray())
                {
                    if (!go.destroyed) DestroyNow(go);
                }
            }
            gameObjects.Clear();
            components.Clear();
            scenes.Clear();
            coroutines.Clear();
            invokes.Clear();
            destroyQueue.Clear();
            delayedDestroys.Clear();
            pendingSceneOps.Clear();
            activeScene = null;
            loadingScene = null;
            dontDestroyScene = null;
            deferDepth = 0;
            exceptionCount = 0;
        }

        // ---- Scenes ----

        internal static SceneData NewScene(string name, int buildIndex, string path)
        {
            SceneData s = new SceneData { name = name, buildIndex = buildIndex, handle = nextHandle++, path = path, isLoaded = true };
            scenes.Add(s);
            return s;
        }

        internal static SceneData TargetScene()
        {
            if (loadingScene != null) return loadingScene;
            if (activeScene == null) activeScene = NewScene("Untitled", -1, "");
            return activeScene;
        }

        internal static SceneData SceneOf(GameObject go)
        {
            return go.scene.data;
        }

        internal static void AddRoot(GameObject go, SceneData s)
        {
            if (go.isPrefab || s == null) return;
            go.sceneField = new Scene(s);
            if (!s.roots.Contains(go)) s.roots.Add(go);
        }

        internal static void RemoveRoot(GameObject go)
        {
            SceneData s = go.scene.data;
            if (s != null) s.roots.Remove(go);
        }

        internal static int RootIndex(GameObject go)
        {
            SceneData s = go.scene.data;
            return s == null ? 0 : s.roots.IndexOf(go);
        }

        internal static void MoveToScene(GameObject go, Scene scene)
        {
            // Children follow their root's scene; nothing to store.
        }

        internal static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go == null) return;
            // The object's root is kept, even when a child is passed. Unity keeps only root
            // objects this way; for a child it logs a warning and keeps nothing.
            GameObject root = go.transform.root.gameObject;
            if (dontDestroyScene == null)
            {
                dontDestroyScene = new SceneData { name = "DontDestroyOnLoad", buildIndex = -1, handle = nextHandle++, isLoaded = true, path = "" };
            }
            RemoveRoot(root);
            AddRoot(root, dontDestroyScene);
        }

        internal static void DestroyScene(SceneData s)
        {
            foreach (GameObject go in s.roots.ToArray()) DestroyNow(go);
            s.roots.Clear();
            s.isLoaded = false;
            scenes.Remove(s);
            if (activeScene == s) activeScene = scenes.FirstOrDefault(x => x.isLoaded);
        }

        // ---- Objects and components ----

        internal static void RegisterGameObject(GameObject go, bool rect)
        {
            Transform t = rect ? new RectTransform() : new Transform();
            go.SetTransform(t);
            components.Add(t);
            t.awoken = true;
            gameObjects.Add(go);
            if (!go.isPrefab) AddRoot(go, TargetScene());
        }

        internal static IEnumerable<GameObject> AllGameObjects()
        {
            return gameObjects.Where(g => !g.destroyed && !g.isPrefab).ToArray();
        }

        internal static IEnumerable<Object> FindObjects(Type type, bool includeInactive)
        {
            foreach (GameObject go in AllGameObjects())
            {
                if (!includeInactive && !go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) yield return go;
                foreach (Component c in go.components.ToArray())
                    if (!c.destroyed && type.IsInstanceOfType(c)) yield return c;
            }
        }

        internal static IEnumerable<GameObject> Descendants(GameObject go, bool includeInactive)
        {
            if (!includeInactive && !go.activeInHierarchy) yield break;
            yield return go;
            foreach (Transform c in go.transform.children.ToArray())
                foreach (GameObject d in Descendants(c.gameObject, includeInactive)) yield return d;
        }

        internal static Component AddComponent(GameObject go, Type type)
        {
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (Type req in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
                {
                    if (req != null && !req.IsAbstract && req != typeof(Transform) && go.GetComponent(req) == null) AddComponent(go, req);
                }
            }
            Component c = (Component)Activator.CreateInstance(type, true);
            InitSerializedDefaults(c, 0);
            c.owner = go;
            go.components.Add(c);
            components.Add(c);
            if (deferDepth == 0 && go.activeInHierarchy) Activate(c);
            return c;
        }

        private static void Activate(Component c)
        {
            if (c.destroyed) return;
            if (!c.awoken)
            {
                c.awoken = true;
                CallLifecycle(c, "Awake");
            }
            if ((c is Behaviour b ? b.selfEnabled : c is IEngineComponent) && !c.enableCalled && !c.destroyed && c.owner.activeInHierarchy)
            {
                c.enableCalled = true;
                CallLifecycle(c, "OnEnable");
            }
            QueueStart(c);
        }

        private static void QueueStart(Component c)
        {
            if (!c.started && !c.startQueued && c is MonoBehaviour)
            {
                c.startQueued = true;
            }
        }

        internal static void ActivateTree(GameObject go)
        {
            if (go.destroyed || !go.activeInHierarchy) return;
            foreach (Component c in go.components.ToArray()) Activate(c);
            foreach (Transform child in go.transform.children.ToArray()) ActivateTree(child.gameObject);
        }

        private static void DeactivateTree(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (c.enableCalled)
                {
                    c.enableCalled = false;
                    CallLifecycle(c, "OnDisable");
                }
                if (c is MonoBehaviour mb) StopAllCoroutines(mb);
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                if (child.gameObject.selfActive) DeactivateTree(child.gameObject);
            }
        }

        internal static void SetActive(GameObject go, bool value)
        {
            if (go.selfActive == value) return;
            bool was = go.activeInHierarchy;
            go.selfActive = value;
            OnHierarchyActiveChanged(go, was);
        }

        internal static void OnHierarchyActiveChanged(GameObject go, bool wasActive)
        {
            if (deferDepth > 0 || go.isPrefab) return;
            bool now = go.activeInHierarchy;
            if (now == wasActive) return;
            if (now) ActivateTree(go);
            else DeactivateTree(go);
        }

        internal static void SetEnabled(Behaviour b, bool value)
        {
            if (b.selfEnabled == value) return;
            b.selfEnabled = value;
            if (deferDepth > 0 || b.owner == null || !b.owner.activeInHierarchy || b.destroyed) return;
            if (value)
            {
                Activate(b);
            }
            else if (b.enableCalled)
            {
                b.enableCalled = false;
                CallLifecycle(b, "OnDisable");
            }
        }

        // ---- Messages ----

        internal static MethodInfo FindMessage(Type type, string name, int argCount)
        {
            var key = (type, name + "/" + argCount);
            if (messageCache.TryGetValue(key, out MethodInfo cached)) return cached;
            MethodInfo found = null;
            for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
            {
                found = t.GetMethods(InstanceAll).FirstOrDefault(m => m.Name == name && m.GetParameters().Length == argCount && !m.IsGenericMethod);
                if (found != null) break;
            }
            messageCache[key] = found;
            return found;
        }

        internal static object CallMessage(object target, string name, object arg)
        {
            MethodInfo m = FindMessage(target.GetType(), name, 1);
            if (m != null && (arg == null || m.GetParameters()[0].ParameterType.IsInstanceOfType(arg)))
            {
                return Call(target, m, new[] { arg });
            }
            m = FindMessage(target.GetType(), name, 0);
            return m == null ? null : Call(target, m, null);
        }

        private static object Call(object target, MethodInfo m, object[] args)
        {
            try
            {
                return m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                ReportException(e.InnerException ?? e);
                return null;
            }
        }

        internal static void ReportException(Exception e)
        {
            exceptionCount++;
            Debug.LogException(e);
        }

        private static void CallLifecycle(Component c, string name)
        {
            if (!(c is MonoBehaviour))
            {
                // Engine components (animation, particles, audio) start and stop on enable and disable.
                if (c is IEngineComponent ec && name == "OnEnable") ec.OnEnable();
                else if (c is IEngineComponent ed && name == "OnDisable") ed.OnDisable();
                return;
            }
            MethodInfo m = FindMessage(c.GetType(), name, 0);
            if (m == null) return;
            object r = Call(c, m, null);
            if (r is IEnumerator e && !c.destroyed) StartCoroutine((MonoBehaviour)c, e, name);
        }

        internal static void Broadcast(string name, object arg)
        {
            foreach (Component c in components.ToArray())
            {
                if (c is MonoBehaviour && !c.destroyed && c.owner != null && !c.owner.isPrefab && c.awoken) CallMessage(c, name, arg);
            }
        }

        // ---- Frame ----

        internal static void Frame()
        {
            // Start, then Update, coroutines, scene loads, animation, LateUpdate, OnGUI, end of frame.
            // A coroutine waiting for a finished scene load resumes first, before the loaded
            // objects' Start, as Unity resumes it when the load completes.
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (!co.done && co.waitingFor is AsyncOperation op && op.isDone && !co.owner.destroyed && co.owner.gameObject.activeInHierarchy) Advance(co);
            }
            foreach (Component c in components.ToArray())
            {
                if (c.startQueued && !c.started && c is Behaviour b && b.isActiveAndEnabled && c.awoken)
                {
                    c.started = true;
                    c.startQueued = false;
                    CallLifecycle(c, "Start");
                }
            }
            Component[] snapshot = components.ToArray();
            foreach (Component c in snapshot)
            {
                if (c.started && c is MonoBehaviour b && b.isActiveAndEnabled) CallLifecycle(c, "Update");
            }
            RunInvokes();
            StepCoroutines(false);
            if (pendingSceneOps.Count > 0)
            {
                Action[] ops = pendingSceneOps.ToArray();
                pendingSceneOps.Clear();
                foreach (Action op in ops) op();
            }
            foreach (Component c in snapshot)
            {
                if (c is IEngineComponent e && !c.destroyed && c.owner != null && c.owner.activeInHierarchy) e.Tick();
            }
            foreach (Component c in snapshot)
            {
                if (c.started && c is MonoBehaviour b && b.isActiveAndEnabled) CallLifecycle(c, "LateUpdate");
            }
            foreach (Component c in snapshot)
            {
                if (c.started && c is MonoBehaviour b && b.isActiveAndEnabled) CallLifecycle(c, "OnGUI");
            }
            GUI.EndFrame();
            StepCoroutines(true);
            // Queued destroys run last, after the end-of-frame coroutines. So an object destroyed
            // this frame still exists when a WaitForEndOfFrame coroutine resumes. Unity removes
            // destroyed objects before rendering, which is before such coroutines resume.
            ProcessDestroys();
        }

        // ---- Coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName = null)
        {
            if (routine == null) return null;
            Coroutine co = new Coroutine(owner, routine, methodName);
            if (owner.destroyed || !owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                co.done = true;
                return co;
            }
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (Coroutine co in coroutines.Where(c => c.owner == owner && c.root == routine).ToArray()) Finish(co);
        }

        internal static void StopCoroutine(MonoBehaviour owner, Coroutine routine)
        {
            if (routine != null && routine.owner == owner) Finish(routine);
        }

        internal static void StopCoroutine(MonoBehaviour owner, string methodName)
        {
            foreach (Coroutine co in coroutines.Where(c => c.owner == owner && c.methodName == methodName).ToArray()) Finish(co);
        }

        internal static void StopAllCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine co in coroutines.Where(c => c.owner == owner).ToArray()) Finish(co);
        }

        private static void Finish(Coroutine co)
        {
            co.done = true;
            coroutines.Remove(co);
        }

        private static bool Ready(Coroutine co, bool endOfFrame)
        {
            object w = co.waitingFor;
            if (w is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame) return false;
            if (w is WaitForSeconds) return Time.time >= co.waitUntil;
            if (w is Coroutine other) return other.done;
            if (w is AsyncOperation op) return op.isDone;
            return true;
        }

        private static void StepCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done || co.lastStepFrame == Time.frameCount) continue;
                if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) { Finish(co); continue; }
                if (!Ready(co, endOfFrame)) continue;
                Advance(co);
            }
        }

        private static void Advance(Coroutine co)
        {
            co.lastStepFrame = Time.frameCount;
            co.waitingFor = null;
            while (!co.done)
            {
                IEnumerator top = co.stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    ReportException(e);
                    Finish(co);
                    return;
                }
                if (co.done) return;
                if (!more)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) { Finish(co); return; }
                    continue;
                }
                object cur = top.Current;
                if (cur is IEnumerator nested)
                {
                    co.stack.Push(nested);
                    continue;
                }
                if (cur is WaitForSeconds ws) co.waitUntil = Time.time + ws.seconds;
                co.waitingFor = cur;
                return;
            }
        }

        // ---- Invoke ----

        internal static void AddInvoke(MonoBehaviour mb, string method, float time, float repeat)
        {
            invokes.Add(new InvokeEntry { target = mb, method = method, time = Time.time + Math.Max(0f, time), repeat = repeat });
        }

        internal static void CancelInvoke(MonoBehaviour mb, string method)
        {
            invokes.RemoveAll(i => i.target == mb && (method == null || i.method == method));
        }

        internal static bool IsInvoking(MonoBehaviour mb, string method)
        {
            return invokes.Any(i => i.target == mb && (method == null || i.method == method));
        }

        private static void RunInvokes()
        {
            foreach (InvokeEntry e in invokes.ToArray())
            {
                if (!invokes.Contains(e)) continue;
                if (e.target.destroyed) { invokes.Remove(e); continue; }
                if (Time.time < e.time || !e.target.gameObject.activeInHierarchy) continue;
                if (e.repeat > 0f) e.time += e.repeat;
                else invokes.Remove(e);
                MethodInfo m = FindMessage(e.target.GetType(), e.method, 0);
                if (m != null) Call(e.target, m, null);
                else Debug.LogError("Trying to Invoke method: " + e.target.GetType().Name + "." + e.method + " couldn't be called.");
            }
        }

        // ---- Destroy ----

        internal static void ScheduleDestroy(Object obj, float t)
        {
            if (t > 0f) delayedDestroys.Add(new KeyValuePair<float, Object>(Time.time + t, obj));
            else if (!destroyQueue.Contains(obj)) destroyQueue.Add(obj);
        }

        private static void ProcessDestroys()
        {
            foreach (var d in delayedDestroys.ToArray())
            {
                if (Time.time >= d.Key)
                {
                    delayedDestroys.Remove(d);
                    if (!destroyQueue.Contains(d.Value)) destroyQueue.Add(d.Value);
                }
            }
            while (destroyQueue.Count > 0)
            {
                Object o = destroyQueue[0];
                destroyQueue.RemoveAt(0);
                if (!o.destroyed) DestroyNow(o);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy) DeactivateTree(go);
                DestroyTree(go);
                Transform p = go.transform.parent;
                if (p != null) p.children.Remove(go.transform);
                else RemoveRoot(go);
            }
            else if (obj is Transform t)
            {
                Debug.LogError("Destroying the transform component is not permitted. Destroy the game object instead.");
            }
            else if (obj is Component c)
            {
                if (c.enableCalled) { c.enableCalled = false; CallLifecycle(c, "OnDisable"); }
                if (c is MonoBehaviour mb) { StopAllCoroutines(mb); invokes.RemoveAll(i => i.target == mb); }
                if (c.awoken) CallLifecycle(c, "OnDestroy");
                c.destroyed = true;
                c.owner?.components.Remove(c);
                components.Remove(c);
            }
            else
            {
                if (obj is ScriptableObject) CallMessage(obj, "OnDestroy", null);
                obj.destroyed = true;
            }
        }

        private static void DestroyTree(GameObject go)
        {
            foreach (Transform child in go.transform.children.ToArray()) DestroyTree(child.gameObject);
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour mb) { StopAllCoroutines(mb); invokes.RemoveAll(i => i.target == mb); }
                if (c.awoken && !(c is Transform)) CallLifecycle(c, "OnDestroy");
                c.destroyed = true;
                components.Remove(c);
            }
            go.destroyed = true;
            gameObjects.Remove(go);
        }

        // ---- Instantiate ----

        internal static Object Clone(Object original, Transform parent, bool worldPositionStays, Vector3? position, Quaternion? rotation)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcGo = original as GameObject ?? (original as Component)?.gameObject;
            if (srcGo == null)
            {
                Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
                CopyFields(original, copy, new Dictionary<Object, Object>());
                copy.name = original.name + "(Clone)";
                return copy;
            }
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            deferDepth++;
            GameObject dst;
            try
            {
                dst = CloneTree(srcGo, null, map);
                foreach (var pair in map.ToArray())
                {
                    if (pair.Key is Component sc && !(sc is Transform)) CopyFields(sc, pair.Value, map);
                }
                dst.name = srcGo.name + "(Clone)";
                if (parent != null) dst.transform.SetParent(parent, worldPositionStays);
                if (position.HasValue) dst.transform.position = position.Value;
                if (rotation.HasValue) dst.transform.rotation = rotation.Value;
            }
            finally
            {
                deferDepth--;
            }
            if (deferDepth == 0) ActivateTree(dst);
            return original is GameObject ? dst : (Object)map[original];
        }

        private static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject dst = new GameObject(src.name, src.transform is RectTransform, false);
            map[src] = dst;
            map[src.transform] = dst.transform;
            if (parent != null)
            {
                RemoveRoot(dst);
                dst.transform.SetParent(parent, false);
            }
            dst.transform.localPosition = src.transform.localPosition;
            dst.transform.localRotation = src.transform.localRotation;
            dst.transform.localScale = src.transform.localScale;
            if (src.transform is RectTransform sr && dst.transform is RectTransform dr)
            {
                dr.anchorMin = sr.anchorMin; dr.anchorMax = sr.anchorMax; dr.pivot = sr.pivot; dr.sizeDelta = sr.sizeDelta;
            }
            dst.selfActive = src.selfActive;
            dst.tag = src.tag;
            dst.layer = src.layer;
            foreach (Component c in src.components.ToArray())
            {
                if (c is Transform || c.destroyed) continue;
                Component nc = (Component)Activator.CreateInstance(c.GetType(), true);
                nc.owner = dst;
                if (c is Behaviour b) ((Behaviour)nc).selfEnabled = b.selfEnabled;
                dst.components.Add(nc);
                components.Add(nc);
                map[c] = nc;
            }
            foreach (Transform child in src.transform.children.ToArray()) CloneTree(child.gameObject, dst.transform, map);
            return dst;
        }

        private static bool IsEngineType(Type t)
        {
            string asm = t.Assembly.GetName().Name;
            return asm == "UnityEngine" || asm == "Plugins";
        }

        internal static bool IsSerialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsLiteral || f.IsInitOnly || f.IsNotSerialized) return false;
            if (typeof(Delegate).IsAssignableFrom(f.FieldType)) return false;
            if (IsEngineType(f.DeclaringType)) return true;
            return f.IsPublic || f.IsDefined(typeof(SerializeField), true);
        }

        /// <summary>As Unity's serializer: serialized strings, arrays, lists and serializable classes are never null.</summary>
        internal static void InitSerializedDefaults(object obj, int depth)
        {
            if (depth > 7) return;
            for (Type t = obj.GetType(); t != null && !IsEngineType(t) && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(InstanceAll))
                {
                    if (!IsSerialized(f) || f.GetValue(obj) != null) continue;
                    Type ft = f.FieldType;
                    if (ft == typeof(string)) f.SetValue(obj, "");
                    else if (ft.IsArray) f.SetValue(obj, Array.CreateInstance(ft.GetElementType(), 0));
                    else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(obj, Activator.CreateInstance(ft));
                    else if (ft.IsClass && !ft.IsAbstract && !typeof(Object).IsAssignableFrom(ft) && ft.IsDefined(typeof(SerializableAttribute), false)
                        && ft.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
                    {
                        object v = Activator.CreateInstance(ft, true);
                        InitSerializedDefaults(v, depth + 1);
                        f.SetValue(obj, v);
                    }
                }
            }
        }

        private static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
        {
            for (Type t = src.GetType(); t != null && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(InstanceAll))
                {
                    if (!IsSerialized(f)) continue;
                    object v = f.GetValue(src);
                    if (TryCopyValue(v, f.FieldType, map, IsEngineType(f.DeclaringType), out object copy)) f.SetValue(dst, copy);
                }
            }
        }

        private static bool TryCopyValue(object v, Type declared, Dictionary<Object, Object> map, bool engine, out object copy)
        {
            copy = v;
            if (v == null) return true;
            if (v is Object o)
            {
                copy = map.TryGetValue(o, out Object mapped) ? mapped : o;
                return true;
            }
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || t.IsValueType) return true;
            if (v is Array arr)
            {
                Array na = Array.CreateInstance(t.GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++)
                {
                    TryCopyValue(arr.GetValue(i), t.GetElementType(), map, engine, out object e);
                    na.SetValue(e, i);
                }
                copy = na;
                return true;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList nl = (IList)Activator.CreateInstance(t);
                foreach (object item in (IList)v)
                {
                    TryCopyValue(item, t.GetGenericArguments()[0], map, engine, out object e);
                    nl.Add(e);
                }
                copy = nl;
                return true;
            }
            if (t.IsDefined(typeof(SerializableAttribute), false) && !(v is Delegate) && t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
            {
                object n = Activator.CreateInstance(t, true);
                for (Type bt = t; bt != null && bt != typeof(object); bt = bt.BaseType)
                {
                    foreach (FieldInfo f in bt.GetFields(InstanceAll))
                    {
                        if (f.IsStatic || f.IsNotSerialized || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                        if (!IsEngineType(bt) && !f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) continue;
                        if (TryCopyValue(f.GetValue(v), f.FieldType, map, engine, out object e)) f.SetValue(n, e);
                    }
                }
                copy = n;
                return true;
            }
            return engine;
        }

        // ---- Scene building ----

        internal static SceneData BuildScene(string name, int buildIndex, Action<Scene> builder, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
            {
                foreach (SceneData old in scenes.ToArray())
                {
                    DestroyScene(old);
                    SceneManager.RaiseUnloaded(new Scene(old));
                }
            }
            SceneData s = NewScene(name, buildIndex, "Assets/Scenes/" + name + ".unity");
            SceneData previousLoading = loadingScene;
            loadingScene = s;
            deferDepth++;
            try
            {
                builder?.Invoke(new Scene(s));
            }
            catch (Exception e)
            {
                ReportException(e);
            }
            finally
            {
                deferDepth--;
                loadingScene = previousLoading;
            }
            if (activeScene == null || mode == LoadSceneMode.Single || !activeScene.isLoaded) activeScene = s;
            if (deferDepth == 0)
            {
                foreach (GameObject root in s.roots.ToArray()) ActivateTree(root);
            }
            SceneManager.RaiseLoaded(new Scene(s), mode);
            return s;
        }
    }
}
