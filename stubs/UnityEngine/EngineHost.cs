// Stand-in for Unity's engine: the player loop. EngineHost is the one class that exists only for the
// host program and the tests: it steps frames, registers scene builders, builds scenes and sends input.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Collections.Concurrent;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static partial class EngineHost
    {
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(MonoBehaviour owner, string method, float at, float repeat)> invokes = new List<(MonoBehaviour, string, float, float)>();
        static readonly List<(Object obj, float at)> destroyQueue = new List<(Object, float)>();
        static readonly Dictionary<(Type, string, int), MethodInfo> messageCache = new Dictionary<(Type, string, int), MethodInfo>();
        static readonly List<(GameObject target, bool down)> pointerQueue = new List<(GameObject, bool)>();
        static readonly HashSet<GameObject> pressed = new HashSet<GameObject>();
        static int buildDepth;
        static float fixedAccumulator;

        public static bool QuitRequested { get; internal set; }

        internal static event Action<float, float> Updated;
        internal static event Action<float> FixedStepped;
        internal static event Action LateUpdated;

        // ---------- host API ----------
        public static void RegisterScene(string name, Action builder) => SceneManager.Register(name, builder);

        // The scene the player opens first: registered, made active and built at once.
        public static void Boot(string sceneName, Action builder)
        {
            RegisterScene(sceneName, builder);
            SceneManager.SetActive(sceneName);
            Build(builder);
        }

        // Unity runs task continuations on its main thread; frames, builds and calls made through
        // OnMainThread run as tasks of this scheduler, so ContinueWith lands back on the loop.
        sealed class MainThreadScheduler : TaskScheduler
        {
            readonly ConcurrentQueue<Task> queue = new ConcurrentQueue<Task>();
            internal int threadId;
            protected override void QueueTask(Task task) => queue.Enqueue(task);
            protected override bool TryExecuteTaskInline(Task task, bool queued) => Environment.CurrentManagedThreadId == threadId && TryExecuteTask(task);
            protected override IEnumerable<Task> GetScheduledTasks() => queue.ToArray();
            internal void Pump() { while (queue.TryDequeue(out Task t)) TryExecuteTask(t); }
        }

        static readonly MainThreadScheduler mainThread = new MainThreadScheduler();

        // Unity's main thread has a SynchronizationContext too: what is posted to it (e.g. continuations
        // given TaskScheduler.FromCurrentSynchronizationContext()) runs on the loop.
        sealed class MainThreadContext : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state) => new Task(() => d(state)).Start(mainThread);
        }

        static readonly MainThreadContext mainContext = new MainThreadContext();

        public static void OnMainThread(Action action)
        {
            if (SynchronizationContext.Current == mainContext) { action(); return; }
            mainThread.threadId = Environment.CurrentManagedThreadId;
            SynchronizationContext outer = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(mainContext);
            try
            {
                var task = new Task(action);
                task.Start(mainThread);
                mainThread.Pump();
                task.GetAwaiter().GetResult();
            }
            finally { SynchronizationContext.SetSynchronizationContext(outer); }
        }

        public static void Build(Action builder) => OnMainThread(() => BuildNow(builder));

        static void BuildNow(Action builder)
        {
            buildDepth++;
            try { builder(); }
            finally { buildDepth--; }
            // While a build runs, Awake and OnEnable are held back and are sent here, through
            // every live root and its children, only once the outermost build ends; Unity sends
            // them as each component is added to an active object.
            if (buildDepth == 0)
                foreach (GameObject go in objects.ToArray())
                    if (!go.isAsset && !go.destroyed && go.transform.parent == null) SyncHierarchy(go);
        }

        public static GameObject Prefab(string name)
        {
            var go = new GameObject(name) { isAsset = true };
            return go;
        }

        public static void Run(float seconds, float dt = 1f / 30f)
        {
            for (float t = 0; t < seconds - 1e-4f && !QuitRequested; t += dt) Step(dt);
        }

        public static void AddPersistentListener(Events.UnityEventBase ev, Object target, string methodName) => ev.AddPersistent(target, methodName);
        // A listener with the static argument that the inspector would hold (e.g. a bool for NormalHide(bool)).
        public static void AddPersistentListener(Events.UnityEventBase ev, Object target, string methodName, object argument) => ev.AddPersistent(target, methodName, argument);

        public static void PressKey(KeyCode key) => Input.QueueKey(key);
        public static void PointerDown(GameObject target) => pointerQueue.Add((target, true));
        public static void PointerUp(GameObject target) => pointerQueue.Add((target, false));
        public static void Tap(GameObject target) { PointerDown(target); Step(); PointerUp(target); Step(); }
        public static void ClickGui(string label) => GUILayout.Click(label);
        // Text typed into the OnGUI text field drawn after that label; false when no such field was drawn.
        public static bool TypeGui(string label, string text) { GUILayout.Type(label, text); Step(); return GUILayout.Typed; }

        // A press on target that moves by (dx, dy) screen pixels over a few frames, then lets go: the mouse
        // is held and moves, and the target gets begin drag, drag and end drag (no click, as in Unity).
        public static void Drag(GameObject target, float dx, float dy, int frames = 5)
        {
            Vector3 start = Input.mousePosition;
            var data = new PointerEventData(EventSystem.current) { position = start, pressPosition = start, pointerPress = target };
            PointerDown(target);
            Step();
            OnMainThread(() => { pressed.Remove(target); Execute<IBeginDragHandler>(target, h => h.OnBeginDrag(data)); });
            for (int i = 1; i <= frames; i++)
            {
                Vector2 at = (Vector2)start + new Vector2(dx, dy) * i / frames;
                data.delta = at - data.position;
                data.position = at;
                Input.mousePosition = at;
                OnMainThread(() => Execute<IDragHandler>(target, h => h.OnDrag(data)));
                Step();
            }
            OnMainThread(() => Execute<IEndDragHandler>(target, h => h.OnEndDrag(data)));
            PointerUp(target);
            Step();
            Input.mousePosition = start;
        }

        // The app goes to the background (focus lost, then paused) or comes back (resumed, then focused).
        public static void Focus(bool focused)
        {
            OnMainThread(() =>
            {
                if (!focused) BroadcastAll("OnApplicationFocus", false);
                BroadcastAll("OnApplicationPause", !focused);
                if (focused) BroadcastAll("OnApplicationFocus", true);
            });
            Step();
        }
        public static Vector3 MousePosition { get => Input.mousePosition; set => Input.MoveMouse(value); }

        // ---------- the frame ----------
        public static void Step(float dt = 1f / 30f) => OnMainThread(() => StepNow(dt));

        static void StepNow(float dt)
        {
            Time.unscaledDeltaTime = dt;
            Time.deltaTime = dt * Time.timeScale;
            Time.time += Time.deltaTime;
            Time.timeSinceLevelLoad += Time.deltaTime;
            Time.unscaledTime += dt;
            Time.realtimeSinceStartup += dt;
            Time.frameCount++;
            Input.BeginFrame();

            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (!mb.started && mb.awoken && mb.isActiveAndEnabled)
                {
                    mb.started = true;
                    if (SendMessage(mb, "Start") is IEnumerator routine) StartCoroutine(mb, routine);
                }

            DispatchPointers();

            float frameDelta = Time.deltaTime;
            fixedAccumulator += frameDelta;
            // Fixed steps are capped at 50 a frame, and what is left stays in the accumulator for
            // later frames; Unity limits catch-up through Time.maximumDeltaTime instead.
            for (int n = 0; fixedAccumulator >= Time.fixedDeltaTime && n < 50; n++)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                Time.fixedTime += Time.fixedDeltaTime;
                Broadcast("FixedUpdate");
                FixedStepped?.Invoke(Time.fixedDeltaTime);
            }
            Time.deltaTime = frameDelta;

            Broadcast("Update");
            RunCoroutines(false);
            RunInvokes();
            Updated?.Invoke(Time.deltaTime, dt);
            Broadcast("LateUpdate");
            LateUpdated?.Invoke();
            // OnGUI is sent once a frame here, while Unity sends it once for each GUI event,
            // layout and repaint included.
            Broadcast("OnGUI");
            GUILayout.EndFrame();
            RunCoroutines(true);
            RunDestroys();
            SceneManager.ProcessLoads();
            Input.EndFrame();
        }

        static void Broadcast(string message)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (mb.started && mb.isActiveAndEnabled && FindMessage(mb.GetType(), message) != null) SendMessage(mb, message);
        }

        public static void BroadcastAll(string message, params object[] args)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (mb.awoken && !mb.destroyed && !mb.go.isAsset) SendMessage(mb, message, args);
        }

        // ---------- messages ----------
        internal static MethodInfo FindMessage(Type type, string name, int argCount = 0)
        {
            if (messageCache.TryGetValue((type, name, argCount), out MethodInfo m)) return m;
            for (Type t = type; t != null && m == null; t = t.BaseType)
            {
                var found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(mi => mi.Name == name && mi.GetParameters().Length <= argCount && !mi.IsGenericMethod)
                    .OrderByDescending(mi => mi.GetParameters().Length).FirstOrDefault();
                m = found;
            }
            messageCache[(type, name, argCount)] = m;
            return m;
        }

        internal static object SendMessage(object target, string name, params object[] args)
        {
            MethodInfo m = FindMessage(target.GetType(), name, args.Length);
            if (m == null) return null;
            try { return m.Invoke(target, m.GetParameters().Length == 0 ? null : args.Take(m.GetParameters().Length).ToArray()); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); return null; }
        }

        // ---------- lifecycle ----------
        internal static void Register(GameObject go) => objects.Add(go);
        internal static IEnumerable<GameObject> LiveObjects() => objects.Where(g => !g.destroyed && !g.isAsset).ToArray();

        internal static IEnumerable<Object> FindObjects(Type type)
        {
            foreach (GameObject go in LiveObjects())
            {
                if (!go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) yield return go;
                foreach (Component c in go.components.ToArray())
                    if (!c.destroyed && type.IsInstanceOfType(c)) yield return c;
            }
        }

        internal static void Added(Component c)
        {
            if (c is MonoBehaviour mb) behaviours.Add(mb);
            if (c is MonoBehaviour b && buildDepth == 0 && !c.go.isAsset) Sync(b);
        }

        internal static void Reparented(GameObject go)
        {
            Transform p = go.transform.parent;
            if (p != null && p.gameObject.isAsset) MarkAsset(go);
            else SyncHierarchy(go);
        }

        static void MarkAsset(GameObject go)
        {
            go.isAsset = true;
            foreach (Transform c in go.transform.children) MarkAsset(c.gameObject);
        }

        internal static void SyncHierarchy(GameObject go)
        {
            if (buildDepth > 0 || go.isAsset || go.destroyed) return;
            foreach (Component c in go.components.ToArray()) if (c is MonoBehaviour mb) Sync(mb);
            foreach (Transform child in go.transform.children.ToArray()) SyncHierarchy(child.gameObject);
        }

        static void Sync(MonoBehaviour mb)
        {
            if (mb.destroyed || mb.go.isAsset) return;
            if (mb.go.activeInHierarchy && !mb.awoken) { mb.awoken = true; SendMessage(mb, "Awake"); }
            bool on = mb.isActiveAndEnabled;
            if (on && !mb.enabledFired) { mb.enabledFired = true; SendMessage(mb, "OnEnable"); }
            else if (!on && mb.enabledFired) { mb.enabledFired = false; SendMessage(mb, "OnDisable"); }
            if (!mb.go.activeInHierarchy) StopAllCoroutines(mb);
        }

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            // Objects that are neither GameObjects nor Components, and Sprites and
            // ScriptableObjects too, are marked destroyed at once and the delay is ignored; Unity
            // waits the delay for any object.
            if (obj is ScriptableObject || obj is Sprite || !(obj is GameObject || obj is Component)) { obj.destroyed = true; return; }
            destroyQueue.Add((obj, Time.time + delay));
        }

        static void RunDestroys()
        {
            foreach (var entry in destroyQueue.ToArray())
                if (Time.time >= entry.at - 1e-5f)
                {
                    destroyQueue.Remove(entry);
                    if (!entry.obj.destroyed) DestroyNow(entry.obj);
                }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            // A Transform given here is left alone and nothing is logged, whereas Unity logs an
            // error and refuses to destroy it.
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
                foreach (Component c in go.components.ToArray()) DestroyComponent(c);
                go.destroyed = true;
                go.transform.parentTransform?.children.Remove(go.transform);
                objects.Remove(go);
            }
            else if (obj is Component c) { if (!(c is Transform)) { DestroyComponent(c); c.go.components.Remove(c); } }
            else obj.destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                if (mb.enabledFired) { mb.enabledFired = false; SendMessage(mb, "OnDisable"); }
                if (mb.awoken) SendMessage(mb, "OnDestroy");
                StopAllCoroutines(mb);
                invokes.RemoveAll(i => i.owner == (object)mb);
                behaviours.Remove(mb);
            }
            c.destroyed = true;
        }

        // ---------- Instantiate ----------
        internal static Object Clone(Object original, Transform parent, bool worldPositionStays, Vector3? position, Quaternion? rotation)
        {
            if (original is ScriptableObject so)
            {
                var copy = (ScriptableObject)Activator.CreateInstance(so.GetType(), true);
                CopySerialized(so, copy, new Dictionary<Object, Object>());
                copy.name = so.name + "(Clone)";
                return copy;
            }
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            buildDepth++;
            GameObject clone;
            try
            {
                clone = CloneHierarchy(source, map);
                foreach (var pair in map.ToArray())
                    if (pair.Key is Component sc && !(sc is Transform)) CopySerialized(sc, pair.Value, map);
                clone.name = source.name + "(Clone)";
                if (parent != null) clone.transform.SetParent(parent, worldPositionStays);
                if (position.HasValue) clone.transform.position = position.Value;
                if (rotation.HasValue) clone.transform.rotation = rotation.Value;
            }
            finally { buildDepth--; }
            if (buildDepth == 0 && !clone.isAsset) SyncHierarchy(clone);
            return map[original];
        }

        static GameObject CloneHierarchy(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name) { tag = src.tag, layer = src.layer };
            if (!src.activeSelf) go.SetActive(false);
            map[src] = go;
            if (src.transform is RectTransform) go.AddComponent<RectTransform>();
            Transform t = go.transform, s = src.transform;
            t.localPosition = s.localPosition; t.localRotation = s.localRotation; t.localScale = s.localScale;
            if (s is RectTransform sr && t is RectTransform tr) { tr.sizeDelta = sr.sizeDelta; tr.anchorMin = sr.anchorMin; tr.anchorMax = sr.anchorMax; tr.pivot = sr.pivot; }
            map[s] = t;
            foreach (Component c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.go = go;
                go.components.Add(copy);
                if (copy is MonoBehaviour mb) behaviours.Add(mb);
                map[c] = copy;
            }
            foreach (Transform child in s.children)
            {
                GameObject cc = CloneHierarchy(child.gameObject, map);
                cc.transform.parentTransform = t;
                t.children.Add(cc.transform);
            }
            return go;
        }

        internal static bool IsSerialized(FieldInfo f) =>
            !f.IsStatic && !f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), true))
            && !typeof(Delegate).IsAssignableFrom(f.FieldType) && !typeof(IDictionary).IsAssignableFrom(f.FieldType);

        internal static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            bool engine = type.Assembly == typeof(Object).Assembly;
            for (Type t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (engine && t.Assembly == typeof(Object).Assembly
                        ? !f.IsNotSerialized && !f.IsInitOnly && !typeof(IDictionary).IsAssignableFrom(f.FieldType) && !typeof(Delegate).IsAssignableFrom(f.FieldType) && f.Name != "go"
                        : IsSerialized(f))
                        yield return f;
        }

        // Like Unity's serializer, a class without a parameterless constructor is made without one.
        internal static object NewSerializable(Type type) =>
            type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(type, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);

        static void CopySerialized(object src, object dst, Dictionary<Object, Object> map)
        {
            bool engine = src.GetType().Assembly == typeof(Object).Assembly;
            foreach (FieldInfo f in SerializedFields(src.GetType()))
            {
                object value = f.GetValue(src);
                // Unity serializes no field of a plain class that isn't [Serializable]: the copy keeps its own.
                if (!engine && value != null && !(value is Object) && !(value is string) && !(value is IList) && !value.GetType().IsValueType
                    && !value.GetType().IsDefined(typeof(SerializableAttribute), false)) continue;
                f.SetValue(dst, CopyValue(value, map));
            }
        }

        static object CopyValue(object v, Dictionary<Object, Object> map)
        {
            switch (v)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out Object m) ? m : o;
                case string _: return v;
                case Events.UnityEventBase ev: return ev.CloneFor(map);
                case Array a:
                {
                    var copy = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) copy.SetValue(CopyValue(a.GetValue(i), map), i);
                    return copy;
                }
                case IList list when v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>):
                {
                    var copy = (IList)Activator.CreateInstance(v.GetType());
                    foreach (object item in list) copy.Add(CopyValue(item, map));
                    return copy;
                }
            }
            Type type = v.GetType();
            if (type.IsValueType || !type.IsDefined(typeof(SerializableAttribute), false)) return v;
            object clone = NewSerializable(type);
            CopySerialized(v, clone, map);
            return clone;
        }

        // ---------- coroutines and Invoke ----------
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) return null;
            if (!owner.go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = owner, routine = routine };
            co.stack.Push(routine);
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        static void Advance(Coroutine co)
        {
            while (!co.done)
            {
                IEnumerator top = co.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); Finish(co); return; }
                if (!more)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) { Finish(co); return; }
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested && !(y is CustomYieldInstruction)) { co.stack.Push(nested); continue; }
                co.waitFor = y;
                co.waitFrame = Time.frameCount;
                if (y is WaitForSeconds w) co.resumeAt = Time.time + w.seconds;
                return;
            }
        }

        static void Finish(Coroutine co) { co.done = true; coroutines.Remove(co); }

        static bool Ready(Coroutine co, bool endOfFrame)
        {
            object w = co.waitFor;
            if (w is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame || co.waitFrame >= Time.frameCount) return false;
            switch (w)
            {
                case WaitForSeconds _: return Time.time >= co.resumeAt - 1e-5f;
                case CustomYieldInstruction c: return !c.keepWaiting;
                case Coroutine other: return other.done;
                case AsyncOperation op: return op.isDone;
                // Any other yielded value resumes on the next frame's pass after Update, so a wait
                // meant for the fixed step gets no timing of its own here, unlike Unity, which
                // resumes it after FixedUpdate.
                default: return true;
            }
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done) continue;
                if (co.owner.destroyed || !co.owner.go.activeInHierarchy) { Finish(co); continue; }
                if (Ready(co, endOfFrame)) Advance(co);
            }
        }

        internal static void StopCoroutine(MonoBehaviour owner, object routine)
        {
            foreach (Coroutine co in coroutines.ToArray())
                if (co.owner == owner && (co == routine || co.routine == routine || routine is string s && co.routine.GetType().Name.Contains("<" + s + ">")))
                    Finish(co);
        }

        internal static void StopAllCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine co in coroutines.ToArray()) if (co.owner == (object)owner) Finish(co);
        }

        internal static void Invoke(MonoBehaviour owner, string method, float delay, float repeat) => invokes.Add((owner, method, Time.time + delay, repeat));

        static void RunInvokes()
        {
            foreach (var entry in invokes.ToArray())
            {
                if (entry.at > Time.time + 1e-5f || !invokes.Contains(entry)) continue;
                invokes.Remove(entry);
                if (entry.owner.destroyed) continue;
                if (entry.repeat > 0) invokes.Add((entry.owner, entry.method, entry.at + entry.repeat, entry.repeat));
                SendMessage(entry.owner, entry.method);
            }
        }

        // ---------- pointer input ----------
        static void DispatchPointers()
        {
            foreach (var (target, down) in pointerQueue.ToArray())
            {
                pointerQueue.Remove((target, down));
                if (target == null || !target.activeInHierarchy) continue;
                Input.SetPointer(down);
                var data = new PointerEventData(EventSystem.current) { position = Input.mousePosition, pressPosition = Input.mousePosition, pointerPress = target };
                if (down)
                {
                    pressed.Add(target);
                    Execute<IPointerDownHandler>(target, h => h.OnPointerDown(data));
                }
                else
                {
                    Execute<IPointerUpHandler>(target, h => h.OnPointerUp(data));
                    if (pressed.Remove(target)) Execute<IPointerClickHandler>(target, h => h.OnPointerClick(data));
                }
            }
        }

        // Like Unity's ExecuteEvents.ExecuteHierarchy: the first object from the target up that handles the event.
        static void Execute<T>(GameObject target, Action<T> call) where T : class
        {
            for (Transform t = target.transform; t != null; t = t.parent)
            {
                T[] handlers = t.gameObject.components.OfType<T>().Where(h => h is Behaviour b ? b.isActiveAndEnabled : true).ToArray();
                if (handlers.Length == 0) continue;
                foreach (T h in handlers) call(h);
                return;
            }
        }
    }
}
