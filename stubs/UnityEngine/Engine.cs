// Stand-in for Unity's player loop: the world of the loaded scene, component messages, coroutines,
// Invoke, Instantiate/Destroy, scene loading and frames. The start (the host) registers scenes and
// prefabs here and drives frames; this class is the stand-in's own surface, not Unity's.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        static readonly List<GameObject> world = new List<GameObject>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        static readonly List<KeyValuePair<Object, float>> pendingDestroy = new List<KeyValuePair<Object, float>>();
        static readonly List<Component> pendingAwake = new List<Component>();
        static readonly HashSet<Component> awoken = new HashSet<Component>();
        static readonly HashSet<Component> started = new HashSet<Component>();
        static readonly HashSet<Component> enabledCalled = new HashSet<Component>();
        static readonly Dictionary<string, Func<Object>> prefabBuilders = new Dictionary<string, Func<Object>>(StringComparer.OrdinalIgnoreCase);
        static readonly Dictionary<string, Object> prefabs = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
        static readonly List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>();
        static readonly Queue<KeyValuePair<int, AsyncOperation>> pendingLoads = new Queue<KeyValuePair<int, AsyncOperation>>();
        static readonly Dictionary<AsyncOperation, int> loadAfterFrame = new Dictionary<AsyncOperation, int>();
        static readonly Dictionary<Tuple<Type, string>, MethodInfo> methodCache = new Dictionary<Tuple<Type, string>, MethodInfo>();
        static int prefabDepth;
        static int deferDepth;

        /// <summary>Printed lines go here; the start sets it to Console.WriteLine.</summary>
        public static Action<string> Output = s => Console.WriteLine(s);
        public static bool QuitRequested { get; internal set; }

        class InvokeEntry { public MonoBehaviour target; public string method; public float time; public float repeat; }

        internal static bool BuildingPrefab { get { return prefabDepth > 0; } }

        // ---------- registration, for the start ----------

        /// <summary>Forgets every object, scene, prefab and static engine state: a fresh start.</summary>
        public static void Reset()
        {
            // Everything left goes as on quitting, so its OnDestroy runs.
            foreach (var go in world.Where(g => !g.destroyed && g.transform.parent == null).ToList()) DestroyNow(go);
            world.Clear(); coroutines.Clear(); invokes.Clear(); pendingDestroy.Clear(); pendingAwake.Clear();
            awoken.Clear(); started.Clear(); enabledCalled.Clear(); prefabBuilders.Clear(); prefabs.Clear();
            scenes.Clear(); pendingLoads.Clear(); loadAfterFrame.Clear();
            prefabDepth = 0; deferDepth = 0; QuitRequested = false;
            Time.Reset(); Input.Reset(); GUI.Reset(); Application.Reset(); PlayerPrefs.Reload();
        }

        public static void RegisterScene(string name, Action build) { scenes.Add(new KeyValuePair<string, Action>(name, build)); }
        /// <summary>A prefab (GameObject) or asset (ScriptableObject, TextAsset...) that Resources.Load returns by name; built on first use, outside the world.</summary>
        public static void RegisterPrefab(string name, Func<Object> build) { prefabBuilders[name] = build; prefabs.Remove(name); }

        internal static Object LoadPrefab(string name)
        {
            Object o;
            if (prefabs.TryGetValue(name, out o)) return o;
            Func<Object> build;
            if (!prefabBuilders.TryGetValue(name, out build)) return null;
            prefabDepth++;
            try { o = build(); }
            finally { prefabDepth--; }
            prefabs[name] = o;
            return o;
        }

        /// <summary>Builds objects outside the world (a prefab, or a template a script instantiates).</summary>
        public static T BuildPrefab<T>(Func<T> build)
        {
            prefabDepth++;
            try { return build(); }
            finally { prefabDepth--; }
        }

        // ---------- the world ----------

        internal static void AddToWorld(GameObject go) { world.Add(go); }
        public static IEnumerable<GameObject> WorldObjects() { return world.Where(g => !g.destroyed).ToList(); }

        internal static IEnumerable<Object> FindObjects(Type type)
        {
            foreach (var go in WorldObjects())
            {
                if (!go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) { yield return go; continue; }
                foreach (var c in go.components.ToList())
                    if (!c.destroyed && type.IsInstanceOfType(c)) yield return c;
            }
        }

        internal static Type FindType(string name)
        {
            return AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => { try { return a.GetTypes(); } catch { return new Type[0]; } })
                .FirstOrDefault(t => t.Name == name && typeof(Component).IsAssignableFrom(t));
        }

        internal static Component AddComponent(GameObject go, Type type)
        {
            if (type == null) return null;
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var t in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                    if (t != null && go.GetComponent(t) == null) AddComponent(go, t);
            var c = (Component)Activator.CreateInstance(type, true);
            c.Attach(go);
            go.components.Add(c);
            if (go.isPrefab) return c;
            if (deferDepth > 0) pendingAwake.Add(c);
            else if (go.activeInHierarchy) { Wake(c); Enable(c); }
            return c;
        }

        /// <summary>Holds back Awake/OnEnable while a scene or a copy is being put together, as loading does.</summary>
        public static void Deferred(Action build)
        {
            deferDepth++;
            try { build(); }
            finally
            {
                deferDepth--;
                if (deferDepth == 0) FlushAwake();
            }
        }

        static void FlushAwake()
        {
            while (pendingAwake.Count > 0)
            {
                var list = pendingAwake.ToList();
                pendingAwake.Clear();
                foreach (var c in list)
                    if (!c.destroyed && c.gameObject.activeInHierarchy) { Wake(c); Enable(c); }
            }
        }

        static void Wake(Component c)
        {
            if (!(c is MonoBehaviour) || awoken.Contains(c)) return;
            awoken.Add(c);
            CallMessage(c, "Awake");
        }

        static void Enable(Component c)
        {
            var b = c as Behaviour;
            if (b == null || !b.enabledValue || enabledCalled.Contains(c) || c.destroyed || !c.gameObject.activeInHierarchy) return;
            if (!awoken.Contains(c)) { Wake(c); if (enabledCalled.Contains(c) || !b.enabledValue) return; }
            enabledCalled.Add(c);
            if (c is MonoBehaviour) CallMessage(c, "OnEnable");
        }

        static void Disable(Component c)
        {
            if (!enabledCalled.Remove(c)) return;
            if (c is MonoBehaviour) CallMessage(c, "OnDisable");
        }

        internal static void SetEnabled(Behaviour b, bool value)
        {
            if (b.enabledValue == value) return;
            b.enabledValue = value;
            if (b.gameObject == null || b.gameObject.isPrefab || deferDepth > 0) return;
            if (value) Enable(b); else Disable(b);
        }

        internal static void SetActive(GameObject go, bool value)
        {
            if (go.activeSelfValue == value) return;
            bool was = go.activeInHierarchy;
            go.activeSelfValue = value;
            ActiveChanged(go, was);
        }

        internal static void ActiveChanged(GameObject go, bool wasActive)
        {
            if (go.isPrefab || go.destroyed) return;
            bool now = go.activeInHierarchy;
            if (now == wasActive) return;
            foreach (var g in SelfAndDescendants(go))
            {
                if (now && !g.activeInHierarchy) continue;
                foreach (var c in g.components.ToList())
                {
                    if (now) { if (deferDepth == 0) { Wake(c); Enable(c); } else if (!pendingAwake.Contains(c)) pendingAwake.Add(c); }
                    else { Disable(c); StopCoroutines(c as MonoBehaviour, x => true); }
                }
            }
        }

        static List<GameObject> SelfAndDescendants(GameObject go)
        {
            var list = new List<GameObject> { go };
            for (int i = 0; i < list.Count; i++) list.AddRange(list[i].transform.children.Select(t => t.gameObject));
            return list;
        }

        // ---------- destroy ----------

        internal static void Destroy(Object obj, float delay)
        {
            pendingDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            var go = obj as GameObject;
            if (go != null)
            {
                foreach (var child in go.transform.children.ToList()) DestroyNow(child.gameObject);
                foreach (var c in go.components.ToList()) DestroyComponent(c);
                go.destroyed = true;
                if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
                world.Remove(go);
                return;
            }
            var comp = obj as Component;
            if (comp != null) { DestroyComponent(comp); comp.gameObject.components.Remove(comp); return; }
            obj.destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            if (c.destroyed) return;
            if (!c.gameObject.isPrefab)
            {
                Disable(c);
                if (awoken.Contains(c)) CallMessage(c, "OnDestroy");
                var mb = c as MonoBehaviour;
                if (mb != null) { StopCoroutines(mb, x => true); CancelInvoke(mb, null); }
            }
            c.destroyed = true;
            awoken.Remove(c); started.Remove(c);
        }

        // ---------- messages ----------

        internal static MethodInfo FindMethod(Type type, string name)
        {
            var key = Tuple.Create(type, name);
            MethodInfo m;
            if (methodCache.TryGetValue(key, out m)) return m;
            for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
            {
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(x => x.Name == name && x.GetParameters().Length <= 1 && !x.IsGenericMethodDefinition)
                    .OrderBy(x => x.GetParameters().Length).FirstOrDefault();
                if (m != null) break;
            }
            methodCache[key] = m;
            return m;
        }

        /// <summary>Calls a message on one object by name, the most-derived declaration, private ones too.</summary>
        public static bool CallMessage(object target, string name, object arg = null, bool hasArg = false)
        {
            var m = FindMethod(target.GetType(), name);
            if (m == null) return false;
            var ps = m.GetParameters();
            object[] args = null;
            if (ps.Length == 1)
            {
                if (hasArg && arg != null && !ps[0].ParameterType.IsInstanceOfType(arg))
                {
                    Debug.LogError("Message " + name + " of " + target.GetType().Name + " takes a " + ps[0].ParameterType.Name + ", not a " + arg.GetType().Name);
                    return true;
                }
                args = new[] { hasArg ? arg : (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) };
            }
            try
            {
                var result = m.Invoke(target, args);
                var e = result as IEnumerator;
                if (e != null && target is MonoBehaviour) StartCoroutine((MonoBehaviour)target, e, name);
            }
            catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException); }
            return true;
        }

        internal static void SendMessage(GameObject go, string name, object value, bool hasArg, SendMessageOptions options)
        {
            bool received = SendTo(go, name, value, hasArg);
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + name + " has no receiver!");
        }

        static bool SendTo(GameObject go, string name, object value, bool hasArg)
        {
            bool received = false;
            foreach (var c in go.components.ToList())
            {
                var mb = c as MonoBehaviour;
                if (mb == null || c.destroyed) continue;
                if (CallMessage(mb, name, value, hasArg)) received = true;
            }
            return received;
        }

        internal static void SendMessageUpwards(GameObject go, string name, object value, bool hasArg, SendMessageOptions options)
        {
            bool received = false;
            for (Transform t = go.transform; t != null; t = t.parent)
                if (SendTo(t.gameObject, name, value, hasArg)) received = true;
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + name + " has no receiver!");
        }

        /// <summary>Sends a message to every active behaviour in the world (OnApplicationPause, OnLevelWasLoaded...).</summary>
        public static void SendToAll(string name, object value = null, bool hasArg = false)
        {
            foreach (var b in ActiveBehaviours()) CallMessage(b, name, value, hasArg);
        }

        static List<MonoBehaviour> ActiveBehaviours()
        {
            return world.Where(g => !g.destroyed && g.activeInHierarchy)
                .SelectMany(g => g.components.OfType<MonoBehaviour>())
                .Where(b => !b.destroyed && b.enabledValue).ToList();
        }

        // ---------- coroutines and Invoke ----------

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
        {
            var co = new Coroutine { owner = owner, methodName = name };
            if (routine == null) { co.done = true; return co; }
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                co.done = true;
                return co;
            }
            co.stack.Push(routine);
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutine(MonoBehaviour owner, string methodName)
        {
            foreach (var co in coroutines.Where(c => c.owner == owner && c.methodName == methodName).ToList()) { co.done = true; coroutines.Remove(co); }
        }

        static void Advance(Coroutine co)
        {
            co.waitingFor = null;
            while (!co.done)
            {
                var top = co.stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception ex) { Debug.LogException(ex); co.done = true; break; }
                if (!moved)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) co.done = true;
                    continue;
                }
                var y = top.Current;
                var nested = y as IEnumerator;
                if (nested != null) { co.stack.Push(nested); continue; }
                co.waitingFor = y;
                co.resumeFrame = Time.frameCount + 1;
                var w = y as WaitForSeconds;
                if (w != null) co.resumeTime = Time.time + w.seconds;
                return;
            }
            coroutines.Remove(co);
        }

        static bool Ready(Coroutine co, bool endOfFrame)
        {
            var y = co.waitingFor;
            if (y is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame) return false;
            if (y is WaitForSeconds) return Time.time >= co.resumeTime;
            var c = y as Coroutine;
            if (c != null) return c.done;
            var op = y as AsyncOperation;
            if (op != null) return op.isDone && Time.frameCount >= co.resumeFrame;
            var www = y as WWW;
            if (www != null) return www.isDone;
            return Time.frameCount >= co.resumeFrame;
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (var co in coroutines.ToList())
            {
                if (co.done || !coroutines.Contains(co)) continue;
                if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) { co.done = true; coroutines.Remove(co); continue; }
                if (Ready(co, endOfFrame)) Advance(co);
            }
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            if (owner == null) return;
            foreach (var co in coroutines.Where(c => ReferenceEquals(c.owner, owner) && which(c)).ToList())
            {
                co.done = true;
                coroutines.Remove(co);
            }
        }

        internal static void AddInvoke(MonoBehaviour target, string method, float time, float repeat)
        {
            invokes.Add(new InvokeEntry { target = target, method = method, time = Time.time + time, repeat = repeat });
        }
        internal static void CancelInvoke(MonoBehaviour target, string method)
        {
            invokes.RemoveAll(i => ReferenceEquals(i.target, target) && (method == null || i.method == method));
        }

        static void RunInvokes()
        {
            foreach (var inv in invokes.ToList())
            {
                if (!invokes.Contains(inv) || Time.time < inv.time) continue;
                if (inv.target.destroyed) { invokes.Remove(inv); continue; }
                if (inv.repeat >= 0) inv.time += Math.Max(inv.repeat, 0.0001f); else invokes.Remove(inv);
                if (inv.target.isActiveAndEnabled || inv.repeat < 0) CallMessage(inv.target, inv.method);
            }
        }

        // ---------- Instantiate ----------

        internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            var so = original as ScriptableObject;
            if (so != null)
            {
                var copy = (ScriptableObject)Activator.CreateInstance(so.GetType(), true);
                CopyFields(so, copy, new Dictionary<Object, Object>());
                copy.name = so.name + "(Clone)";
                return copy;
            }
            var srcGo = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            GameObject clone = null;
            bool building = BuildingPrefab;
            Deferred(() =>
            {
                clone = CloneHierarchy(srcGo, null, map, building);
                clone.name = srcGo.name + "(Clone)";
                foreach (var pair in map.ToList())
                {
                    var srcC = pair.Key as Component;
                    if (srcC != null && !(srcC is Transform)) CopyFields(srcC, (Component)pair.Value, map);
                }
                if (position.HasValue) clone.transform.position = position.Value;
                if (rotation.HasValue) clone.transform.rotation = rotation.Value;
            });
            if (original is Component) return map[original];
            return clone;
        }

        static GameObject CloneHierarchy(GameObject src, Transform parent, Dictionary<Object, Object> map, bool asPrefab)
        {
            int saved = prefabDepth;
            prefabDepth = asPrefab ? Math.Max(1, saved) : 0;
            var go = new GameObject(src.name);
            prefabDepth = saved;
            go.tag = src.tag; go.layer = src.layer; go.activeSelfValue = src.activeSelfValue;
            go.transform.localPosition = src.transform.localPosition;
            go.transform.localRotation = src.transform.localRotation;
            go.transform.localScale = src.transform.localScale;
            if (parent != null) go.transform.SetParent(parent, false);
            map[src] = go;
            map[src.transform] = go.transform;
            foreach (var c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.Attach(go);
                go.components.Add(copy);
                var b = c as Behaviour;
                if (b != null) ((Behaviour)copy).enabledValue = b.enabledValue;
                map[c] = copy;
                if (!go.isPrefab) pendingAwake.Add(copy);
            }
            foreach (var child in src.transform.children.ToList()) CloneHierarchy(child.gameObject, go.transform, map, asPrefab);
            return go;
        }

        static bool IsSerialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsLiteral) return false;
            if (f.IsDefined(typeof(NonSerializedAttribute), false)) return false;
            if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) return false;
            return Serializable(f.FieldType);
        }

        static bool Serializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract && !typeof(Object).IsAssignableFrom(t)) return false;
            if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
            if (t.IsGenericType) return false;
            if (t.Namespace == "UnityEngine" && t.IsValueType) return true;
            return t.IsSerializable || typeof(AnimationCurve) == t || typeof(GUIStyle) == t;
        }

        static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
        {
            for (var t = src.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (IsSerialized(f) || (t.Namespace == "UnityEngine" && !f.IsStatic && !typeof(Delegate).IsAssignableFrom(f.FieldType)))
                        f.SetValue(dst, CopyValue(f.GetValue(src), map));
        }

        static object CopyValue(object v, Dictionary<Object, Object> map)
        {
            if (v == null) return null;
            var o = v as Object;
            if (o != null) { Object m; return map.TryGetValue(o, out m) ? m : o; }
            var t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string) return v;
            var arr = v as Array;
            if (arr != null)
            {
                var copy = Array.CreateInstance(t.GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++) copy.SetValue(CopyValue(arr.GetValue(i), map), i);
                return copy;
            }
            var list = v as IList;
            if (list != null && t.IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(t);
                foreach (var item in list) copy.Add(CopyValue(item, map));
                return copy;
            }
            if (t.IsValueType && t.Namespace == "UnityEngine") return v;
            if (t.IsSerializable || t.Namespace == "UnityEngine")
            {
                object copy;
                try { copy = Activator.CreateInstance(t, true); } catch { return v; }
                CopyFields(v, copy, map);
                return copy;
            }
            return v;
        }

        // ---------- scenes ----------

        internal static int SceneIndex(string name)
        {
            for (int i = 0; i < scenes.Count; i++)
                if (string.Equals(scenes[i].Key, name, StringComparison.OrdinalIgnoreCase)) return i;
            return -1;
        }

        /// <summary>A load happens at the end of the frame; an asynchronous one at the end of the next.</summary>
        internal static AsyncOperation QueueLoad(int index, string requested, bool async = false)
        {
            var op = new AsyncOperation();
            if (index < 0 || index >= scenes.Count)
            {
                Debug.LogError("Level '" + requested + "' (" + index + ") couldn't be loaded because it has not been added to the build settings.");
                op.done = true;
                return op;
            }
            pendingLoads.Enqueue(new KeyValuePair<int, AsyncOperation>(index, op));
            loadAfterFrame[op] = Time.frameCount + (async ? 1 : 0);
            return op;
        }

        /// <summary>Replaces the scene now: every object not kept by DontDestroyOnLoad goes, the scene's set-up builds the new one.</summary>
        public static void LoadSceneNow(int index)
        {
            foreach (var go in world.Where(g => !g.destroyed && g.transform.parent == null && !g.dontDestroyOnLoad).ToList()) DestroyNow(go);
            pendingDestroy.RemoveAll(p => p.Key.destroyed);
            Application.loadedLevelValue = index;
            Application.loadedLevelNameValue = scenes[index].Key;
            // Unity prints nothing on a scene load; this line goes to Output on every load.
            Output("[scene] loaded " + scenes[index].Key);
            Deferred(() => scenes[index].Value());
            SendToAll("OnLevelWasLoaded", index, true);
        }

        // ---------- frames ----------

        /// <summary>Runs one frame of deltaTime seconds.</summary>
        public static void Step(float deltaTime)
        {
            Time.Advance(deltaTime);
            Input.BeginFrame();

            // Progress of a queued load only ever reads 0, 0.5 or 1 here, whereas Unity reports
            // the real loading progress as it goes.
            foreach (var op in pendingLoads.Select(p => p.Value)) op.progressValue = Math.Max(op.progressValue, 0.5f);
            RunStarts();
            MouseMessages();
            // No FixedUpdate is ever sent in a frame here, unlike Unity, which calls FixedUpdate
            // on its fixed timestep; a coroutine yielding WaitForFixedUpdate simply resumes next
            // frame by the fallback in Ready.
            foreach (var b in ActiveBehaviours()) if (!b.destroyed && b.isActiveAndEnabled) CallMessage(b, "Update");
            RunInvokes();
            RunCoroutines(false);
            foreach (var b in ActiveBehaviours()) if (!b.destroyed && b.isActiveAndEnabled) CallMessage(b, "LateUpdate");
            GUI.BeginFrame();
            foreach (var b in ActiveBehaviours()) if (!b.destroyed && b.isActiveAndEnabled) GUI.RunOnGUI(b);
            GUI.EndFrame();
            RunCoroutines(true);

            foreach (var p in pendingDestroy.ToList())
                if (Time.time >= p.Value) { pendingDestroy.Remove(p); DestroyNow(p.Key); }

            if (pendingLoads.Count > 0 && !QuitRequested && loadAfterFrame[pendingLoads.Peek().Value] <= Time.frameCount)
            {
                var load = pendingLoads.Dequeue();
                loadAfterFrame.Remove(load.Value);
                LoadSceneNow(load.Key);
                load.Value.progressValue = 1f;
                load.Value.done = true;
            }
            Input.EndFrame();
        }

        static void RunStarts()
        {
            for (int pass = 0; pass < 10; pass++)
            {
                var todo = ActiveBehaviours().Where(b => !started.Contains(b) && awoken.Contains(b)).ToList();
                if (todo.Count == 0) return;
                foreach (var b in todo)
                {
                    if (b.destroyed || !b.isActiveAndEnabled || started.Contains(b)) continue;
                    started.Add(b);
                    CallMessage(b, "Start");
                }
            }
        }

        // OnMouseDown/OnMouseUp/OnMouseUpAsButton go to the object whose collider is under the pointer.
        static GameObject mouseDownTarget;
        /// <summary>
        /// Only the left button and only OnMouseDown, OnMouseUp and OnMouseUpAsButton are sent;
        /// Unity also sends OnMouseEnter, OnMouseOver, OnMouseExit and OnMouseDrag, which never
        /// arrive in this stub.
        /// </summary>
        static void MouseMessages()
        {
            if (Input.GetMouseButtonDown(0))
            {
                mouseDownTarget = Input.forcedTarget ?? Physics2D.PickObject(Input.mousePosition);
                if (mouseDownTarget != null) SendTo(mouseDownTarget, "OnMouseDown", null, false);
            }
            if (Input.GetMouseButtonUp(0) && mouseDownTarget != null)
            {
                var target = mouseDownTarget;
                mouseDownTarget = null;
                if (target.activeInHierarchy)
                {
                    SendTo(target, "OnMouseUp", null, false);
                    var now = Input.forcedTarget ?? Physics2D.PickObject(Input.mousePosition);
                    if (now == target) SendTo(target, "OnMouseUpAsButton", null, false);
                }
            }
        }

        /// <summary>Quit as the engine would: OnApplicationQuit to every behaviour, prefs saved.</summary>
        public static void Quit()
        {
            SendToAll("OnApplicationQuit");
            PlayerPrefs.Save();
            QuitRequested = true;
        }
    }
}
