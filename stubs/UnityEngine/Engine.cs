// Stands in for the Unity engine: the player loop, scenes, lifecycle messages, cloning and triggers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		sealed class Messages
		{
			public MethodInfo awake, start, update, lateUpdate, fixedUpdate, onEnable, onDisable, onDestroy;
			public readonly Dictionary<string, MethodInfo> byName = new Dictionary<string, MethodInfo>();
		}

		static readonly Dictionary<Type, Messages> messages = new Dictionary<Type, Messages>();
		static readonly Dictionary<Type, FieldInfo[]> cloneFields = new Dictionary<Type, FieldInfo[]>();
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static readonly List<GameObject> objects = new List<GameObject>(), prefabs = new List<GameObject>();
		static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<Object> toDestroy = new List<Object>();
		static HashSet<long> touching = new HashSet<long>(), nowTouching = new HashSet<long>();
		static readonly List<SphereCollider> colliders = new List<SphereCollider>();
		static MonoBehaviour[] buffer = new MonoBehaviour[64];
		static bool building, resuming;
		static double fixedAccumulator;
		internal static string pendingLevel;

		public static event Action<string> SceneLoaded;
		// Where the plug-in stand-ins print what a player would see or what would leave the device.
		public static Action<string> Output = line => { };
		// Exceptions the game's messages threw (logged and skipped, as Unity does).
		public static readonly List<string> Errors = new List<string>();

		public static void Reset(string prefsFolder)
		{
			foreach (GameObject go in objects) go.destroyed = true;
			foreach (GameObject go in prefabs) go.destroyed = true;
			foreach (MonoBehaviour b in behaviours) b.destroyed = true;
			objects.Clear(); prefabs.Clear(); behaviours.Clear(); coroutines.Clear(); toDestroy.Clear();
			touching.Clear(); scenes.Clear(); Errors.Clear();
			SceneLoaded = null; pendingLevel = null; building = resuming = false; fixedAccumulator = 0;
			Time.scaledTime = Time.realTime = 0; Time.timeScale = 1; Time.frameCount = 0; Time.inFixed = false;
			Input.Reset();
			Screen.width = 1280; Screen.height = 720; Screen.dpi = 0; Screen.sleepTimeout = SleepTimeout.SystemSetting;
			Application.loadedLevelName = ""; Application.targetFrameRate = -1; Application.openedURLs = new List<string>();
			Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
			QualitySettings.Reset();
			// Seeding with 1 gives the same Random sequence after every Reset, whereas Unity
			// starts from a different seed on each run.
			Random.rng = new System.Random(1);
			PlayerPrefs.Load(prefsFolder);
		}

		public static void RegisterScene(string name, Action build) { scenes[name] = build; }

		// Unloads the scene (all but DontDestroyOnLoad objects), builds the named one, wakes it.
		public static void LoadSceneNow(string name)
		{
			pendingLevel = null;
			foreach (GameObject go in objects.ToArray())
				if (!go.destroyed && go.transform.parent == null && !go.keep) DestroyNow(go);
			Compact();
			Application.loadedLevelName = name;
			building = true;
			try { scenes[name](); }
			finally { building = false; }
			foreach (GameObject go in objects.ToArray())
				if (!go.destroyed && go.transform.parent == null) Refresh(go);
			SceneLoaded?.Invoke(name);
		}

		public static void Frames(int n) { for (int i = 0; i < n; i++) Frame(); }

		public static void Frame()
		{
			Time.frameCount++;
			Time.realTime += Time.step;
			Time.scaledTime += Time.deltaTime;
			Input.BeginFrame();
			int n = Snapshot();
			if (resuming) { resuming = false; Broadcast(n, "OnApplicationPause", false); }
			for (int i = 0; i < n; i++)
			{
				MonoBehaviour b = buffer[i];
				if (b.live && !b.started && !b.destroyed)
				{
					b.started = true;
					object r = Run(b, Get(b).start, "Start");
					if (r is IEnumerator) StartCoroutine(b, "Start", (IEnumerator)r);
				}
			}
			fixedAccumulator += Time.deltaTime;
			// No cap limits how many FixedUpdate steps one long frame runs, whereas Unity stops
			// catching up at Time.maximumDeltaTime.
			while (fixedAccumulator >= Time.fixedDeltaTime - 1e-6)
			{
				fixedAccumulator -= Time.fixedDeltaTime;
				Time.inFixed = true;
				try { Each(n, m => m.fixedUpdate, "FixedUpdate"); Triggers(); }
				finally { Time.inFixed = false; }
			}
			Each(n, m => m.update, "Update");
			StepCoroutines();
			Each(n, m => m.lateUpdate, "LateUpdate");
			for (int i = 0; i < n; i++) buffer[i] = null;
			if (toDestroy.Count > 0)
			{
				Object[] list = toDestroy.ToArray();
				toDestroy.Clear();
				foreach (Object o in list) DestroyNow(o);
				Compact();
			}
			if (pendingLevel != null) LoadSceneNow(pendingLevel);
		}

		// The app goes to the background: OnApplicationPause(true) now, (false) on the next frame.
		public static void Background()
		{
			Broadcast(Snapshot(), "OnApplicationPause", true);
			resuming = true;
		}

		static void Broadcast(int n, string name, object value)
		{
			for (int i = 0; i < n; i++)
				if (buffer[i].live && !buffer[i].destroyed) Call(buffer[i], name, value);
		}

		public static void MakePrefab(GameObject go)
		{
			Prefabify(go);
			prefabs.Add(go);
		}

		// Objects parented under a prefab become part of it.
		internal static void Prefabify(GameObject go)
		{
			foreach (GameObject g in Tree(go))
			{
				g.prefab = true;
				objects.Remove(g);
				foreach (Component c in g.components) if (c is MonoBehaviour) behaviours.Remove((MonoBehaviour)c);
			}
		}

		// The first scene object of that name, active or not (active ones first).
		public static GameObject FindAny(string name)
		{
			GameObject found = Find(name);
			if (found != null) return found;
			foreach (GameObject go in objects) if (!go.destroyed && go.name == name) return go;
			return null;
		}

		static int Snapshot()
		{
			int n = behaviours.Count;
			if (buffer.Length < n) buffer = new MonoBehaviour[n * 2];
			behaviours.CopyTo(buffer);
			return n;
		}

		static void Each(int n, Func<Messages, MethodInfo> pick, string what)
		{
			for (int i = 0; i < n; i++)
			{
				MonoBehaviour b = buffer[i];
				if (b.live && b.started && !b.destroyed) Run(b, pick(Get(b)), what);
			}
		}

		static object Run(MonoBehaviour b, MethodInfo f, string what)
		{
			if (f == null) return null;
			try { return f.Invoke(b, null); }
			catch (Exception e) { Log(b, what, e); return null; }
		}

		static void Log(MonoBehaviour b, string what, Exception e)
		{
			if (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
			string text = b.GetType().Name + "." + what + " on " + b.go.name + ": " + e;
			Errors.Add(text);
			Console.Error.WriteLine(text);
		}

		static Messages Get(MonoBehaviour b)
		{
			Type t = b.GetType();
			Messages m;
			if (messages.TryGetValue(t, out m)) return m;
			m = new Messages
			{
				awake = Message(t, "Awake"), start = Message(t, "Start"), update = Message(t, "Update"),
				lateUpdate = Message(t, "LateUpdate"), fixedUpdate = Message(t, "FixedUpdate"),
				onEnable = Message(t, "OnEnable"), onDisable = Message(t, "OnDisable"), onDestroy = Message(t, "OnDestroy")
			};
			messages[t] = m;
			return m;
		}

		// A message method by name, public or not, declared on the type or a base; one with at most one parameter.
		static MethodInfo Find(Type t, string name)
		{
			for (; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (mi.Name == name && mi.GetParameters().Length <= 1 && !mi.IsGenericMethodDefinition) return mi;
			return null;
		}

		static MethodInfo Message(Type t, string name)
		{
			MethodInfo mi = Find(t, name);
			return mi == null || mi.GetParameters().Length != 0 ? null : mi;
		}

		// Calls a method by name on a behaviour (none or one argument); null when it has none.
		internal static object Call(MonoBehaviour b, string name, object value)
		{
			Messages m = Get(b);
			MethodInfo mi;
			if (!m.byName.TryGetValue(name, out mi)) m.byName[name] = mi = Find(b.GetType(), name);
			if (mi == null) return null;
			try
			{
				ParameterInfo[] ps = mi.GetParameters();
				object arg = value ?? (ps.Length == 1 && ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null);
				return mi.Invoke(b, ps.Length == 0 ? null : new[] { arg });
			}
			catch (Exception e) { Log(b, name, e); return null; }
		}

		internal static void Send(GameObject go, string name, object value)
		{
			if (!go.activeInHierarchy) return;
			foreach (Component c in go.components.ToArray())
				if (c is MonoBehaviour && !c.destroyed) Call((MonoBehaviour)c, name, value);
		}

		internal static void Register(GameObject go) { objects.Add(go); }

		internal static void Added(Component c)
		{
			MonoBehaviour b = c as MonoBehaviour;
			if (b == null || c.go.prefab) return;
			behaviours.Add(b);
			Refresh(c.go, false);
		}

		// Delivers Awake/OnEnable/OnDisable after an activity change of go (and, if deep, its children).
		internal static void Refresh(GameObject go, bool deep = true)
		{
			if (building || go.prefab || go.destroyed) return;
			bool active = go.activeInHierarchy;
			Component[] list = go.components.ToArray();
			foreach (Component c in list)
			{
				MonoBehaviour b = c as MonoBehaviour;
				if (b == null || b.destroyed || !active || b.awoken) continue;
				b.awoken = true;
				Run(b, Get(b).awake, "Awake");
				if (b.on && !b.live && go.activeInHierarchy && !b.destroyed) { b.live = true; Run(b, Get(b).onEnable, "OnEnable"); }
			}
			foreach (Component c in list)
			{
				MonoBehaviour b = c as MonoBehaviour;
				if (b == null || b.destroyed || !b.awoken) continue;
				bool want = b.on && go.activeInHierarchy;
				if (want && !b.live) { b.live = true; Run(b, Get(b).onEnable, "OnEnable"); }
				else if (!want && b.live)
				{
					b.live = false;
					if (!go.activeInHierarchy) StopCoroutines(b, x => true);
					Run(b, Get(b).onDisable, "OnDisable");
				}
			}
			if (deep) foreach (Transform t in go.transform.children.ToArray()) Refresh(t.go);
		}

		static IEnumerable<GameObject> Tree(GameObject go)
		{
			yield return go;
			foreach (Transform t in go.transform.children.ToArray())
				foreach (GameObject g in Tree(t.go)) yield return g;
		}

		internal static GameObject Find(string name)
		{
			// Only the name is compared, so a path such as "Parent/Child" finds nothing, whereas
			// Unity's GameObject.Find follows such paths through the hierarchy.
			foreach (GameObject go in objects)
				if (!go.destroyed && go.name == name && go.activeInHierarchy) return go;
			return null;
		}

		internal static GameObject FindWithTag(string tag)
		{
			// A tag that is not defined gives null here, unlike Unity, which throws for it.
			foreach (GameObject go in objects)
				if (!go.destroyed && go.tag == tag && go.activeInHierarchy) return go;
			return null;
		}

		internal static Camera MainCamera()
		{
			foreach (GameObject go in objects)
				if (!go.destroyed && go.tag == "MainCamera" && go.activeInHierarchy)
				{
					Camera c = go.GetComponent<Camera>();
					if (c != null && c.enabled) return c;
				}
			return null;
		}

		internal static void QueueDestroy(Object o)
		{
			if (!(o is null) && !o.destroyed && !toDestroy.Contains(o)) toDestroy.Add(o);
		}

		static void DestroyNow(Object o)
		{
			if (o.destroyed) return;
			GameObject go = o as GameObject;
			if (go == null)
			{
				Component c = (Component)o;
				Gone(c);
				c.go.components.Remove(c);
				return;
			}
			foreach (GameObject g in Tree(go))
			{
				foreach (Component c in g.components.ToArray()) Gone(c);
				g.destroyed = true;
			}
			if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
		}

		static void Gone(Component c)
		{
			MonoBehaviour b = c as MonoBehaviour;
			if (b != null)
			{
				StopCoroutines(b, x => true);
				if (b.live) { b.live = false; Run(b, Get(b).onDisable, "OnDisable"); }
				if (b.awoken) Run(b, Get(b).onDestroy, "OnDestroy");
			}
			c.destroyed = true;
		}

		static void Compact()
		{
			objects.RemoveAll(g => g.destroyed);
			behaviours.RemoveAll(b => b.destroyed);
			coroutines.RemoveAll(c => c.done);
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, string name, IEnumerator routine)
		{
			Coroutine c = new Coroutine { owner = owner, name = name, routine = routine };
			if (routine == null) { c.done = true; return c; }
			coroutines.Add(c);
			Step(c);
			return c;
		}

		internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> which)
		{
			foreach (Coroutine c in coroutines) if (c.owner == (object)owner && which(c)) c.done = true;
		}

		static void Step(Coroutine c)
		{
			c.lastFrame = Time.frameCount;
			bool more;
			try { more = c.routine.MoveNext(); }
			catch (Exception e) { Log(c.owner, c.name ?? "coroutine", e); more = false; }
			if (!more) { c.done = true; return; }
			object y = c.routine.Current;
			// Only WaitForSeconds delays a coroutine; any other yielded value resumes it on the
			// next frame, including a nested IEnumerator, a Coroutine or WaitForFixedUpdate,
			// whereas Unity waits for the nested routine or the fixed step.
			if (y is WaitForSeconds) c.resumeAt = Time.scaledTime + ((WaitForSeconds)y).seconds - 1e-6;
		}

		static void StepCoroutines()
		{
			Coroutine[] list = coroutines.ToArray();
			foreach (Coroutine c in list)
			{
				if (c.done || c.lastFrame == Time.frameCount) continue;
				if (c.owner.destroyed) { c.done = true; continue; }
				if (Time.scaledTime < c.resumeAt) continue;
				Step(c);
			}
			coroutines.RemoveAll(c => c.done);
		}

		// Sphere colliders that begin to overlap send OnTriggerEnter(other) to both objects' behaviours.
		static void Triggers()
		{
			colliders.Clear();
			foreach (GameObject go in objects)
				if (!go.destroyed && go.activeInHierarchy)
					foreach (Component c in go.components)
						if (c is SphereCollider && ((SphereCollider)c).on) colliders.Add((SphereCollider)c);
			nowTouching.Clear();
			for (int i = 0; i < colliders.Count; i++)
				for (int j = i + 1; j < colliders.Count; j++)
				{
					SphereCollider a = colliders[i], b = colliders[j];
					if (a.go == b.go) continue;
					// The radii are not multiplied by the transforms' scale, and neither a
					// Rigidbody nor a trigger flag is checked; only OnTriggerEnter is ever sent,
					// with no Stay or Exit, unlike Unity.
					float r = a.radius + b.radius;
					if ((a.transform.position - b.transform.position).sqrMagnitude > r * r) continue;
					long key = a.id < b.id ? (long)a.id << 32 | (uint)b.id : (long)b.id << 32 | (uint)a.id;
					nowTouching.Add(key);
					if (touching.Contains(key)) continue;
					Send(a.go, "OnTriggerEnter", b);
					Send(b.go, "OnTriggerEnter", a);
				}
			HashSet<long> swap = touching; touching = nowTouching; nowTouching = swap;
		}

		// Instantiate: clones the object with its children and components; references inside the copy are remapped.
		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			GameObject src = original as GameObject ?? ((Component)original).go;
			var map = new Dictionary<Object, Object>();
			bool wasBuilding = building;
			building = true;
			GameObject copy;
			try
			{
				copy = Copy(src, null, map);
				copy.name = src.name + "(Clone)";
				foreach (var kv in map)
				{
					Component from = kv.Key as Component;
					if (from == null || from is Transform) continue;
					foreach (FieldInfo f in Fields(from.GetType())) f.SetValue(kv.Value, CloneValue(f.GetValue(from), map));
				}
				if (position.HasValue) { copy.transform.position = position.Value; copy.transform.rotation = rotation.Value; }
			}
			finally { building = wasBuilding; }
			Refresh(copy);
			return original is GameObject ? copy : map[original];
		}

		static GameObject Copy(GameObject src, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject g = new GameObject(src.name) { tag = src.tag, layer = src.layer, active = src.active };
			map[src] = g;
			map[src.transform] = g.transform;
			Transform t = g.transform, s = src.transform;
			if (parent != null) t.SetParent(parent, false);
			t.localPosition = s.localPosition; t.localRotation = s.localRotation; t.localScale = s.localScale;
			for (int i = 1; i < src.components.Count; i++)
			{
				Component c = src.components[i];
				Component n = (Component)Activator.CreateInstance(c.GetType());
				n.go = g;
				if (c is Behaviour) ((Behaviour)n).on = ((Behaviour)c).on;
				g.components.Add(n);
				if (n is MonoBehaviour) behaviours.Add((MonoBehaviour)n);
				map[c] = n;
			}
			foreach (Transform child in s.children) Copy(child.go, t, map);
			return g;
		}

		// Serialized (public) fields; every field of the stand-ins' own components.
		static FieldInfo[] Fields(Type type)
		{
			FieldInfo[] fs;
			if (cloneFields.TryGetValue(type, out fs)) return fs;
			var list = new List<FieldInfo>();
			bool stub = type.Assembly == typeof(Engine).Assembly;
			for (Type t = type; t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && (stub || f.IsPublic)) list.Add(f);
			return cloneFields[type] = list.ToArray();
		}

		static object CloneValue(object v, Dictionary<Object, Object> map)
		{
			if (v == null || v is string || v.GetType().IsValueType) return v;
			Object o = v as Object;
			if (!(o is null)) { Object m; return map.TryGetValue(o, out m) ? m : o; }
			Array a = v as Array;
			if (a != null)
			{
				Array n = (Array)a.Clone();
				for (int i = 0; i < n.Length; i++) n.SetValue(CloneValue(a.GetValue(i), map), i);
				return n;
			}
			IList l = v as IList;
			if (l != null && v.GetType().IsGenericType)
			{
				IList n = (IList)Activator.CreateInstance(v.GetType());
				foreach (object e in l) n.Add(CloneValue(e, map));
				return n;
			}
			if (v.GetType().IsDefined(typeof(SerializableAttribute), false) && !(v is Delegate))
			{
				object n = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(v.GetType());
				foreach (FieldInfo f in v.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
					f.SetValue(n, CloneValue(f.GetValue(v), map));
				return n;
			}
			return v;
		}
	}
}
