// Stand-in for the engine's player loop: the scene's objects, the frame (Start, Update, coroutines, LateUpdate,
// triggers, Destroy), script messages by reflection and scene loads. The Player and the tests drive it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class EngineHost
	{
		public static Action<string> BuildScene;

		internal static List<GameObject> objects = new List<GameObject>();
		static List<MonoBehaviour> scripts = new List<MonoBehaviour>();
		static List<Coroutine> coroutines = new List<Coroutine>();
		static List<(Object obj, float at)> destroyQueue = new List<(Object, float)>();
		static List<MonoBehaviour> building;     // scripts added while a scene is built: woken after it
		static bool inFrame, loading;
		static string pendingLevel;
		static AsyncOperation pendingOp;
		static Dictionary<(Type, string), MethodInfo[]> methods = new Dictionary<(Type, string), MethodInfo[]>();
		static MethodInfo memberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

		public static IEnumerable<GameObject> AllObjects { get { return objects.FindAll(g => !g.destroyed); } }

		/// <summary>
		/// Each Step is one frame of a fixed deltaTime, 1/30 s unless given, and it sends only
		/// Start, Update and LateUpdate (plus Awake, OnEnable, OnDisable and OnDestroy as state
		/// changes); no FixedUpdate or OnGUI message is ever sent, unlike Unity, which runs
		/// FixedUpdate on its own physics clock.
		/// </summary>
		public static void Step(float deltaTime = 1f / 30f)
		{
			inFrame = true;
			Time.Advance(deltaTime);
			MonoBehaviour[] snap = scripts.ToArray();
			foreach (MonoBehaviour mb in snap)
				if (Running(mb) && !mb.started) { mb.started = true; Message(mb, "Start"); }
			foreach (MonoBehaviour mb in snap)
				if (Running(mb) && mb.started) Message(mb, "Update");
			foreach (Coroutine c in coroutines.ToArray())
			{
				if (c.done) continue;
				if (c.owner.destroyed || !c.owner.go.activeInHierarchy) { c.done = true; continue; }
				if (c.frame != Time.frameCount && Ready(c)) Advance(c);
			}
			coroutines.RemoveAll(c => c.done);
			foreach (MonoBehaviour mb in snap)
				if (Running(mb) && mb.started) Message(mb, "LateUpdate");
			// Triggers are checked once per frame, after LateUpdate, while Unity reports them in
			// its physics step before Update.
			Physics.StepTriggers();
			Input.EndFrame();
			for (int i = 0; i < destroyQueue.Count; i++)
				if (destroyQueue[i].at <= Time.time) { Object o = destroyQueue[i].obj; destroyQueue.RemoveAt(i--); DestroyNow(o); }
			inFrame = false;
			if (pendingLevel != null)
			{
				string level = pendingLevel;
				AsyncOperation op = pendingOp;
				pendingLevel = null; pendingOp = null;
				LoadNow(level);
				// An async load ends at the close of a single Step, with no frames of progress in
				// between, while Unity's LoadLevelAsync loads in the background over later frames.
				if (op != null) op.done = true;
			}
		}

		public static void RunFrames(int n, float dt = 1f / 30f) { for (int i = 0; i < n; i++) Step(dt); }

		public static void Reset()
		{
			foreach (GameObject go in objects.ToArray())
				if (go.transform.parent == null) DestroyNow(go);
			objects.Clear(); scripts.Clear(); coroutines.Clear(); destroyQueue.Clear();
			building = null; inFrame = loading = false; pendingLevel = null; pendingOp = null;
			Time.Reset(); Input.Reset(); Physics.Reset(); PlayerPrefs.Reset(); Resources.Reset(); Caching.Clear();
		}

		static bool Running(MonoBehaviour mb) { return !mb.destroyed && mb.isEnabled && mb.go.activeInHierarchy; }

		// ---- scene loading

		internal static void LoadLevel(string name, AsyncOperation op)
		{
			if (inFrame || loading || op != null) { pendingLevel = name; pendingOp = op; }
			else LoadNow(name);
		}

		static void LoadNow(string name)
		{
			foreach (GameObject go in objects.ToArray())
				if (!go.destroyed && go.transform.parent == null && !go.keepOnLoad) DestroyNow(go);
			if (BuildScene == null) { Debug.Log("No scene table: level '" + name + "' is not built"); return; }
			loading = true;
			building = new List<MonoBehaviour>();
			try { BuildScene(name); }
			catch (Exception e) { Debug.LogException(e); }
			List<MonoBehaviour> added = building;
			building = null;
			foreach (MonoBehaviour mb in added)
				if (!mb.destroyed && !mb.awoken && mb.go.activeInHierarchy) Wake(mb);
			loading = false;
		}

		// ---- objects and components

		internal static void Register(GameObject go) { go.inScene = true; objects.Add(go); }

		internal static void Added(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb == null || !c.go.inScene) return;
			scripts.Add(mb);
			if (building != null) building.Add(mb);
			else if (c.go.activeInHierarchy) Wake(mb);
		}

		static void Wake(MonoBehaviour mb)
		{
			mb.awoken = true;
			Message(mb, "Awake");
			if (mb.isEnabled && !mb.destroyed && mb.go.activeInHierarchy) Message(mb, "OnEnable");
		}

		static List<GameObject> Subtree(GameObject go, List<GameObject> list = null)
		{
			list = list ?? new List<GameObject>();
			list.Add(go);
			foreach (Transform t in go.transform.children) Subtree(t.go, list);
			return list;
		}

		static List<MonoBehaviour> Scripts(GameObject go)
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (Component c in go.components) if (c is MonoBehaviour mb) list.Add(mb);
			return list;
		}

		// Runs a change of active state, then sends Awake/OnEnable or OnDisable to every object whose state changed.
		internal static void ChangeActive(GameObject go, Action change)
		{
			if (!go.inScene || building != null) { change(); return; }
			List<GameObject> sub = Subtree(go);
			bool[] before = sub.ConvertAll(g => g.activeInHierarchy).ToArray();
			change();
			for (int i = 0; i < sub.Count; i++)
			{
				bool now = sub[i].activeInHierarchy;
				if (now == before[i] || sub[i].destroyed) continue;
				foreach (MonoBehaviour mb in Scripts(sub[i]))
				{
					if (mb.destroyed) continue;
					if (now) { if (!mb.awoken) Wake(mb); else if (mb.isEnabled) Message(mb, "OnEnable"); }
					else { if (mb.isEnabled && mb.awoken) Message(mb, "OnDisable"); StopCoroutines(mb); }
				}
			}
		}

		internal static void EnabledChanged(Behaviour b)
		{
			MonoBehaviour mb = b as MonoBehaviour;
			if (mb == null || !mb.awoken || mb.destroyed || !mb.go.activeInHierarchy) return;
			Message(mb, mb.isEnabled ? "OnEnable" : "OnDisable");
		}

		internal static void QueueDestroy(Object obj, float at)
		{
			if (!obj.destroyed) destroyQueue.Add((obj, at));
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj.destroyed) return;
			if (obj is GameObject g)
			{
				List<GameObject> sub = Subtree(g);
				foreach (GameObject o in sub)
					if (o.inScene && o.activeInHierarchy)
						foreach (MonoBehaviour mb in Scripts(o)) if (mb.isEnabled && mb.awoken && !mb.destroyed) Message(mb, "OnDisable");
				foreach (GameObject o in sub)
					foreach (MonoBehaviour mb in Scripts(o)) if (mb.awoken && !mb.destroyed) Message(mb, "OnDestroy");
				if (g.transform.parentT != null) g.transform.parentT.children.Remove(g.transform);
				foreach (GameObject o in sub)
				{
					o.destroyed = true;
					objects.Remove(o);
					foreach (Component c in o.components)
					{
						c.destroyed = true;
						if (c is MonoBehaviour mb) { scripts.Remove(mb); StopCoroutines(mb); }
					}
				}
			}
			else if (obj is Component c)
			{
				if (c is Transform) { Debug.LogError("Destroying the transform component is not allowed."); return; }
				if (c is MonoBehaviour mb)
				{
					if (mb.awoken && mb.isEnabled && mb.go.activeInHierarchy) Message(mb, "OnDisable");
					if (mb.awoken) Message(mb, "OnDestroy");
					scripts.Remove(mb);
					StopCoroutines(mb);
				}
				c.go.components.Remove(c);
				c.destroyed = true;
			}
			else obj.destroyed = true;
		}

		// ---- Instantiate: copy of the object, its children and components; references inside the copy point at the copy

		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			GameObject root = original as GameObject ?? (original as Component)?.go;
			if (root == null)
			{
				Object o = (Object)memberwiseClone.Invoke(original, null);
				o.name = original.name + "(Clone)";
				return o;
			}
			Dictionary<object, object> map = new Dictionary<object, object>();
			Transform copy = CopyTree(root.transform, map);
			copy.go.name = root.name + "(Clone)";
			foreach (object o in map.Values)
				if (o is Component c && !(c is Transform)) Remap(c, map);
			if (position.HasValue) { copy.localPosition = position.Value; copy.localRotation = rotation.Value; }
			List<GameObject> sub = Subtree(copy.go);
			foreach (GameObject g in sub) Register(g);
			foreach (GameObject g in sub)
				foreach (MonoBehaviour mb in Scripts(g)) Added(mb);
			return (Object)map[original];
		}

		static Transform CopyTree(Transform t, Dictionary<object, object> map)
		{
			GameObject g = new GameObject(t.go.name, false) { tag = t.go.tag, layer = t.go.layer, selfActive = t.go.selfActive };
			Transform nt = g.transform;
			nt.localPosition = t.localPosition; nt.localRotation = t.localRotation; nt.localScale = t.localScale;
			map[t.go] = g; map[t] = nt;
			foreach (Component c in t.go.components)
			{
				if (c is Transform || c.destroyed) continue;
				// Every field, serialized or not, is copied as it stands, so a reference to an
				// outside object is shared with the original; Unity's Instantiate copies only
				// serialized fields.
				Component nc = (Component)memberwiseClone.Invoke(c, null);
				nc.go = g;
				if (nc is MonoBehaviour mb) { mb.awoken = false; mb.started = false; }
				g.components.Add(nc);
				map[c] = nc;
			}
			foreach (Transform child in t.children)
			{
				Transform ct = CopyTree(child, map);
				ct.parentT = nt;
				nt.children.Add(ct);
			}
			return nt;
		}

		static void Remap(Component c, Dictionary<object, object> map)
		{
			// References into the copied tree are redirected in every field, private ones and
			// List<T> of objects included, where Unity does this only for serialized fields.
			for (Type t = c.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					object v = f.GetValue(c), n;
					if (v is Object && map.TryGetValue(v, out n)) f.SetValue(c, n);
					else if (v is Object[] arr)
					{
						Array copy = (Array)arr.Clone();
						for (int i = 0; i < arr.Length; i++)
							if (arr[i] is object e && map.TryGetValue(e, out n)) copy.SetValue(n, i);
						f.SetValue(c, copy);
					}
					else if (v is IList list && f.FieldType.IsGenericType && typeof(Object).IsAssignableFrom(f.FieldType.GetGenericArguments()[0]))
					{
						IList copy = (IList)Activator.CreateInstance(f.FieldType);
						foreach (object e in list) copy.Add(e != null && map.TryGetValue(e, out n) ? n : e);
						f.SetValue(c, copy);
					}
				}
		}

		// ---- messages

		static MethodInfo[] Methods(Type type, string name)
		{
			MethodInfo[] found;
			if (methods.TryGetValue((type, name), out found)) return found;
			List<MethodInfo> list = new List<MethodInfo>();
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && m.GetParameters().Length <= 1 && !list.Exists(x => x.GetBaseDefinition() == m.GetBaseDefinition())) list.Add(m);
			return methods[(type, name)] = list.ToArray();
		}

		// A lifecycle message: the script's parameterless method of that name, if any.
		static void Message(MonoBehaviour mb, string name)
		{
			foreach (MethodInfo m in Methods(mb.GetType(), name))
				if (m.GetParameters().Length == 0) { Invoke(mb, m, null); return; }
		}

		static void Invoke(MonoBehaviour mb, MethodInfo m, object[] args)
		{
			try
			{
				object r = m.Invoke(mb, args);
				if (r is IEnumerator e) StartCoroutine(mb, e);
			}
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
		}

		// direction 0: the object, 1: it and all its children, -1: it and its parents.
		internal static void Send(GameObject go, string name, object value, SendMessageOptions options, int direction)
		{
			List<GameObject> targets = direction > 0 ? Subtree(go) : new List<GameObject> { go };
			if (direction < 0) for (Transform t = go.transform.parent; t != null; t = t.parent) targets.Add(t.go);
			bool received = false;
			foreach (GameObject g in targets)
			{
				if (g.destroyed || !g.activeInHierarchy) continue;
				foreach (MonoBehaviour mb in Scripts(g))
				{
					MethodInfo[] ms = Methods(mb.GetType(), name);
					MethodInfo m = Array.Find(ms, x => x.GetParameters().Length == 1 && (value == null ? !x.GetParameters()[0].ParameterType.IsValueType : x.GetParameters()[0].ParameterType.IsInstanceOfType(value)))
						?? Array.Find(ms, x => x.GetParameters().Length == 0);
					if (m == null) continue;
					received = true;
					Invoke(mb, m, m.GetParameters().Length == 1 ? new object[] { value } : null);
				}
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + name + " has no receiver!");
		}

		// ---- coroutines

		internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine)
		{
			if (!mb.go.inScene || !mb.go.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine { owner = mb, routine = routine };
			coroutines.Add(c);
			Advance(c);
			return c;
		}

		internal static void StopCoroutines(MonoBehaviour mb)
		{
			foreach (Coroutine c in coroutines) if (c.owner == (object)mb) c.done = true;
		}

		static bool Ready(Coroutine c)
		{
			switch (c.wait)
			{
				case WaitForSeconds _: return Time.time >= c.resumeAt;
				case Coroutine k: return k.done;
				case WWW w: return w.isDone;
				case AsyncOperation a: return a.isDone;
				default: return true;
			}
		}

		static void Advance(Coroutine c)
		{
			c.frame = Time.frameCount;
			while (true)
			{
				bool more;
				try { more = c.routine.MoveNext(); }
				catch (Exception e) { Debug.LogException(e); more = false; }
				if (!more)
				{
					c.done = true;
					Coroutine w = c.waiter;
					if (w != null && !w.done && !w.owner.destroyed && w.owner.go.activeInHierarchy) Advance(w);
					return;
				}
				object y = c.routine.Current;
				if (y is IEnumerator nested) y = StartCoroutine(c.owner, nested);
				if (y is Coroutine k)
				{
					if (k.done) continue;
					k.waiter = c;
				}
				if (y is WaitForSeconds s) c.resumeAt = Time.time + s.seconds;
				c.wait = y;
				return;
			}
		}
	}
}
