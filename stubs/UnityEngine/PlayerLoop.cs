// Stand-in for the Unity engine's player loop: the host drives it one frame at a time.
// It keeps the scene's objects, runs the lifecycle messages, Invoke, coroutines and OnGUI,
// destroys objects at the end of the frame and loads scenes through the host's builders.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;
using System.Reflection;

namespace UnityEngine
{
	public static class PlayerLoop
	{
		static readonly List<GameObject> s_objects = new List<GameObject>();
		static readonly List<(Object obj, float time)> s_destroyQueue = new List<(Object, float)>();
		static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
		static readonly List<InvokeEntry> s_invokes = new List<InvokeEntry>();
		static readonly List<Action> s_nextFrame = new List<Action>();
		static readonly Dictionary<(Type, string, int), MethodInfo> s_methods = new Dictionary<(Type, string, int), MethodInfo>();
		static float s_fixedAccumulator;

		class InvokeEntry { public MonoBehaviour owner; public string method; public float time; public float repeat; }

		/// <summary>GameObjects created while this is set are assets (prefabs): no lifecycle, not found, kept.</summary>
		public static bool BuildingAssets { get; set; }

		/// <summary>Forgets every object and timer: a fresh engine (tests use it).</summary>
		public static void Reset()
		{
			// The old engine's objects read as destroyed, so statics that hold them (InAppManager.Instance) let go.
			foreach (GameObject go in s_objects)
			{
				go.m_destroyed = true;
				foreach (Component c in go.m_components) c.m_destroyed = true;
			}
			s_objects.Clear(); s_destroyQueue.Clear(); s_coroutines.Clear(); s_invokes.Clear(); s_nextFrame.Clear();
			s_fixedAccumulator = 0;
			Time.Reset(); Input.Reset(); GUI.Reset(); PlayerPrefs.DeleteAll();
			SceneManager.Reset(); Resources.Reset();
		}

		internal static void Register(GameObject go) => s_objects.Add(go);
		/// <summary>Runs an action at the start of the next frame, as UnitySendMessage delivers the native plugin's answers.</summary>
		internal static void NextFrame(Action action) => s_nextFrame.Add(action);
		internal static IEnumerable<GameObject> SceneObjects() => s_objects.Where(g => g.InScene).ToList();
		internal static IEnumerable<Component> SceneComponents() => SceneObjects().SelectMany(g => g.m_components.Where(c => !c.m_destroyed)).ToList();

		// ---- messages ------------------------------------------------------------------

		internal static MethodInfo FindMethod(Type t, string name, int args)
		{
			var key = (t, name, args);
			if (s_methods.TryGetValue(key, out MethodInfo mi)) return mi;
			for (Type c = t; c != null && mi == null; c = c.BaseType)
				mi = c.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(m => m.Name == name && m.GetParameters().Length == args);
			return s_methods[key] = mi;
		}

		/// <summary>Calls a method by name as Unity's messages do (private ones too); true when one was found.</summary>
		internal static bool Call(MonoBehaviour mb, string method, object value, bool allowNoArg)
		{
			MethodInfo mi = value != null ? FindMethod(mb.GetType(), method, 1) : null;
			mi ??= FindMethod(mb.GetType(), method, 0);
			if (mi == null && value == null) mi = FindMethod(mb.GetType(), method, 1);
			if (mi == null) return false;
			object[] args = mi.GetParameters().Length == 0 ? Array.Empty<object>() : new[] { ConvertArg(value, mi.GetParameters()[0].ParameterType) };
			if (args.Length == 1 && !Fits(args[0], mi.GetParameters()[0].ParameterType))
			{
				Debug.LogError($"Failed to call function {method} of class {mb.GetType().Name}: the argument {value} does not fit {mi.GetParameters()[0].ParameterType.Name}");
				return true;
			}
			object r = Invoke(mb, mi, args);
			if (r is IEnumerator e) StartCoroutine(mb, e, method);
			return true;
		}

		static object ConvertArg(object value, Type t)
		{
			if (value == null) return t.IsValueType ? Activator.CreateInstance(t) : null;
			if (t.IsInstanceOfType(value)) return value;
			try { return Convert.ChangeType(value, t, System.Globalization.CultureInfo.InvariantCulture); } catch { return value; }
		}

		static bool Fits(object arg, Type t) => arg == null ? !t.IsValueType : t.IsInstanceOfType(arg);

		static object Invoke(object target, MethodInfo mi, object[] args)
		{
			try { return mi.Invoke(target, args); }
			catch (TargetInvocationException e) when (!ThrowExceptions)
			{
				Debug.LogException(e.InnerException);
				return null;
			}
			catch (TargetInvocationException e)
			{
				System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
				throw;
			}
		}

		/// <summary>When set (tests), an exception in a script stops the frame instead of being logged.</summary>
		public static bool ThrowExceptions { get; set; }

		internal static void Message(Component c, string method)
		{
			if (c is MonoBehaviour mb && !c.m_destroyed) Call(mb, method, null, true);
		}

		// ---- lifecycle -------------------------------------------------------------------

		static bool s_building;

		internal static void ComponentAdded(Component c)
		{
			if (!s_building && c.gameObject.InScene && c.gameObject.activeInHierarchy) Awaken(c);
		}

		/// <summary>
		/// Runs a scene builder as a scene loads: the objects and their fields are set first, then
		/// Awake and OnEnable run for every active object, as after deserialization.
		/// </summary>
		public static void BuildScene(Action builder)
		{
			bool was = s_building;
			s_building = true;
			try { builder(); }
			finally { s_building = was; }
			if (was) return;
			foreach (GameObject go in SceneObjects())
				if (go.activeInHierarchy)
					foreach (Component c in go.m_components.ToList()) Awaken(c);
		}

		static void Awaken(Component c)
		{
			if (c.m_awoken || c.m_destroyed) return;
			c.m_awoken = true;
			Message(c, "Awake");
			if (c is Behaviour b && b.m_enabled && !c.m_destroyed && c.gameObject.activeInHierarchy) Message(c, "OnEnable");
		}

		internal static void HierarchyActivationChanged(GameObject go, bool active)
		{
			if (s_building) return;
			var all = new List<GameObject>();
			CollectTree(go, all);
			foreach (GameObject g in all)
			{
				if (g != go && !g.m_activeSelf) continue;
				if (!active) StopCoroutines(null, c => c.m_owner.gameObject == g);
				foreach (Component c in g.m_components.ToList())
				{
					if (active)
					{
						if (!c.m_awoken) Awaken(c);
						else if (c is Behaviour b && b.m_enabled) Message(c, "OnEnable");
					}
					else if (c.m_awoken && c is Behaviour b && b.m_enabled) Message(c, "OnDisable");
				}
			}
		}

		static void CollectTree(GameObject go, List<GameObject> list)
		{
			list.Add(go);
			foreach (Transform t in go.transform.m_children.ToList())
				if (t.gameObject.m_activeSelf) CollectTree(t.gameObject, list);
		}

		internal static void ScheduleDestroy(Object obj, float t) => s_destroyQueue.Add((obj, Time.time + t));

		/// <summary>
		/// A Transform passed here destroys its whole GameObject, whereas Unity refuses to destroy
		/// a Transform and logs an error.
		/// </summary>
		internal static void DestroyNow(Object obj)
		{
			if (obj.m_destroyed) return;
			if (obj is GameObject go)
			{
				foreach (Transform child in go.transform.m_children.ToList()) DestroyNow(child.gameObject);
				bool active = go.activeInHierarchy && go.InScene;
				foreach (Component c in go.m_components.ToList())
				{
					if (active && c.m_awoken && c is Behaviour b && b.m_enabled) Message(c, "OnDisable");
					if (c.m_awoken && go.InScene) Message(c, "OnDestroy");
					c.m_destroyed = true;
				}
				go.transform.m_parent?.m_children.Remove(go.transform);
				go.m_destroyed = true;
				s_objects.Remove(go);
				StopCoroutines(null, c => c.m_owner.gameObject == go);
				s_invokes.RemoveAll(i => i.owner.gameObject == go);
			}
			else if (obj is Transform tr) DestroyNow(tr.gameObject);
			else if (obj is Component c)
			{
				if (c.gameObject.activeInHierarchy && c.m_awoken && c is Behaviour b && b.m_enabled) Message(c, "OnDisable");
				if (c.m_awoken) Message(c, "OnDestroy");
				c.m_destroyed = true;
				c.gameObject.m_components.Remove(c);
				StopCoroutines(null, co => co.m_owner == c);
				s_invokes.RemoveAll(i => i.owner == c);
			}
			else obj.m_destroyed = true;
		}

		// ---- invoke and coroutines -------------------------------------------------------------

		internal static void AddInvoke(MonoBehaviour mb, string method, float time, float repeat) =>
			s_invokes.Add(new InvokeEntry { owner = mb, method = method, time = Time.time + time, repeat = repeat });
		internal static void CancelInvoke(MonoBehaviour mb, string method) =>
			s_invokes.RemoveAll(i => i.owner == mb && (method == null || i.method == method));

		internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine, string method)
		{
			var co = new Coroutine { m_routine = routine, m_owner = mb, m_method = method };
			if (routine == null) { co.m_done = true; return co; }
			s_coroutines.Add(co);
			Step(co);
			return co;
		}

		internal static void StopCoroutines(MonoBehaviour mb, Predicate<Coroutine> match)
		{
			foreach (Coroutine c in s_coroutines.Where(c => (mb == null || c.m_owner == mb) && match(c)).ToList())
			{
				c.m_done = true;
				s_coroutines.Remove(c);
			}
		}

		static void Step(Coroutine co)
		{
			bool more;
			try { more = co.m_routine.MoveNext(); }
			catch (Exception e) when (!ThrowExceptions) { Debug.LogException(e); more = false; }
			if (!more) { co.m_done = true; s_coroutines.Remove(co); return; }
			object y = co.m_routine.Current;
			co.m_wait = y is WaitForSeconds w ? (object)(Time.time + w.m_seconds) : y;
		}

		static bool Ready(Coroutine co)
		{
			switch (co.m_wait)
			{
				case float until: return Time.time >= until;
				case Coroutine other: return other.m_done;
				case WWW www: return www.isDone;
				// Every other yielded value resumes at the next frame's coroutine pass, after
				// Update. Unity resumes its end-of-frame and fixed-update waits at their own
				// points in the frame instead.
				default: return true;
			}
		}

		// ---- the frame ---------------------------------------------------------------------

		/// <summary>Runs one frame of dt real seconds.</summary>
		public static void Frame(float dt)
		{
			Time.Advance(dt);
			SceneManager.ProcessPendingLoad();
			Input.BeginFrame();

			StartPending();
			foreach (Action action in s_nextFrame.ToList()) { s_nextFrame.Remove(action); action(); }

			if (Time.timeScale > 0)
			{
				s_fixedAccumulator += Time.deltaTime;
				while (s_fixedAccumulator >= Time.fixedDeltaTime)
				{
					s_fixedAccumulator -= Time.fixedDeltaTime;
					foreach (MonoBehaviour mb in Behaviours()) if (Live(mb) && mb.m_started) Message(mb, "FixedUpdate");
				}
			}

			foreach (MonoBehaviour mb in Behaviours()) if (Live(mb) && mb.m_started) Message(mb, "Update");

			foreach (InvokeEntry inv in s_invokes.Where(i => i.time <= Time.time).OrderBy(i => i.time).ToList())
			{
				if (!s_invokes.Contains(inv)) continue;
				if (inv.repeat > 0) inv.time += inv.repeat; else s_invokes.Remove(inv);
				if (!inv.owner.m_destroyed) Call(inv.owner, inv.method, null, true);
			}

			foreach (Coroutine co in s_coroutines.ToList())
				if (!co.m_done && s_coroutines.Contains(co) && Ready(co)) Step(co);

			foreach (MonoBehaviour mb in Behaviours()) if (Live(mb) && mb.m_started) Message(mb, "LateUpdate");

			bool painted = false;
			foreach (Event e in Input.GuiEvents())
			{
				Paint(e);
				painted |= e.type == EventType.Repaint;
			}
			// The frame that asks for a scene load is painted before the load, with what it switched
			// on: that picture stays on screen while the scene loads.
			if (SceneManager.m_pending != null && !painted)
			{
				StartPending();
				Paint(new Event { type = EventType.Repaint, mousePosition = new Vector2(-1, -1) });
			}

			foreach (var d in s_destroyQueue.Where(d => d.time <= Time.time).ToList())
			{
				s_destroyQueue.Remove(d);
				DestroyNow(d.obj);
			}
		}

		static void StartPending()
		{
			foreach (MonoBehaviour mb in Behaviours().Where(b => !b.m_started))
			{
				if (mb.m_started || !Live(mb)) continue;
				mb.m_started = true;
				Message(mb, "Start");
			}
		}

		static void Paint(Event e)
		{
			GUI.BeginPass(e);
			foreach (MonoBehaviour mb in Behaviours()) if (Live(mb) && mb.m_started) { GUI.BeginBehaviour(mb); Message(mb, "OnGUI"); }
			GUI.EndPass();
		}

		static bool Live(MonoBehaviour mb) => !mb.m_destroyed && mb.m_enabled && mb.gameObject.activeInHierarchy && mb.gameObject.InScene;
		static List<MonoBehaviour> Behaviours() => s_objects.Where(g => g.InScene).SelectMany(g => g.m_components.OfType<MonoBehaviour>()).ToList();

		/// <summary>Unloads the scene: destroys every object not kept by DontDestroyOnLoad.</summary>
		internal static void UnloadScene()
		{
			foreach (GameObject go in s_objects.Where(g => g.InScene && g.transform.parent == null && !g.m_keepOnLoad).ToList())
				DestroyNow(go);
			s_destroyQueue.RemoveAll(d => d.obj.m_destroyed);
		}
	}

	internal static class Cloner
	{
		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			GameObject srcRoot = original as GameObject ?? (original as Component)?.gameObject;
			if (srcRoot == null)
			{
				// An object that belongs to no GameObject is copied field by field, so its arrays,
				// lists and other references are shared with the original. Unity's Instantiate
				// copies such an object's serialized data instead.
				Object copy = original.ShallowCopy();
				copy.RenewIdentity();
				return copy;
			}
			var map = new Dictionary<Object, Object>();
			bool wasBuilding = PlayerLoop.BuildingAssets;
			PlayerLoop.BuildingAssets = false;
			GameObject root = CopyTree(srcRoot, map);
			PlayerLoop.BuildingAssets = wasBuilding;
			root.name = srcRoot.name + "(Clone)";
			foreach (Object o in map.Values)
				if (o is Component c) Remap(c, map);
			if (position.HasValue) root.transform.position = position.Value;
			if (rotation.HasValue) root.transform.rotation = rotation.Value;
			if (root.activeInHierarchy)
				foreach (GameObject g in map.Values.OfType<GameObject>().ToList())
					if (g.activeInHierarchy) foreach (Component c in g.m_components.ToList()) PlayerLoop.ComponentAdded(c);
			return original is GameObject ? root : map[original];
		}

		static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map)
		{
			var go = new GameObject(src.name);
			go.tag = src.tag; go.layer = src.layer; go.m_activeSelf = src.m_activeSelf;
			map[src] = go;
			Transform t = go.transform, st = src.transform;
			t.localPosition = st.localPosition; t.localRotation = st.localRotation; t.localScale = st.localScale;
			map[st] = t;
			foreach (Component c in src.m_components.Skip(1))
			{
				if (c.m_destroyed) continue;
				// MemberwiseClone copies every field, private and unserialized ones included, and
				// Remap only swaps references into the copied tree and makes fresh arrays and
				// generic lists. Unity's Instantiate copies only serialized fields, so the rest
				// keep their initial values there, and serializable plain classes become separate
				// copies.
				var copy = (Component)c.ShallowCopy();
				copy.RenewIdentity();
				copy.m_awoken = false;
				if (copy is MonoBehaviour mb) mb.m_started = false;
				go.AddComponentInternal(copy);
				map[c] = copy;
			}
			foreach (Transform child in st.m_children)
			{
				GameObject cc = CopyTree(child.gameObject, map);
				cc.transform.m_parent = t;
				t.m_children.Add(cc.transform);
			}
			return go;
		}

		static void Remap(Component c, Dictionary<Object, Object> map)
		{
			for (Type type = c.GetType(); type != null && type != typeof(Component); type = type.BaseType)
			{
				foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					object v = f.GetValue(c);
					if (v is Object o && map.TryGetValue(o, out Object m)) f.SetValue(c, m);
					else if (v is Array a && !(v is string))
					{
						Array copy = (Array)a.Clone();
						for (int i = 0; i < copy.Length; i++)
							if (copy.GetValue(i) is Object e && map.TryGetValue(e, out Object me)) copy.SetValue(me, i);
						f.SetValue(c, copy);
					}
					else if (v is IList list && v.GetType().IsGenericType)
					{
						var copy = (IList)Activator.CreateInstance(v.GetType());
						foreach (object e in list) copy.Add(e is Object eo && map.TryGetValue(eo, out Object me) ? me : e);
						f.SetValue(c, copy);
					}
				}
			}
		}
	}
}
