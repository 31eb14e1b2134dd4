// Stand-in for the Unity engine's own loop: scenes built by registered builders, the frame loop
// (Awake, Start, Update, triggers, Invoke timers, clips, LateUpdate, level loads) and calling scripts'
// message methods by name. Its public members are host hooks for the example and the tests.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Host
	{
		internal interface IAdvancing { void Advance(float gameDelta, float realDelta); }

		internal class Timer { public MonoBehaviour target; public string method; public double due; public float rate; }

		internal static List<Object> all = new List<Object>();
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static List<Component> advancing = new List<Component>();
		internal static List<Timer> invokes = new List<Timer>();
		internal static double time;
		internal static float deltaTime, unscaledDeltaTime;
		internal static string pendingLevel;
		static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
		static readonly Dictionary<(Type, string), (MethodInfo method, Type parameter)[]> methods = new Dictionary<(Type, string), (MethodInfo, Type)[]>();
		static bool building;

		/// <summary>Where Debug.Log and print write.</summary>
		public static TextWriter log = Console.Out;
		/// <summary>Exceptions thrown by scripts; like Unity, the loop logs them and goes on.</summary>
		public static int errors;
		public static event Action<string> SceneLoaded;
		public static int frameCount { get; private set; }

		/// <summary>Registers the code that makes what a scene file would hold.</summary>
		public static void Register(string scene, Action build) { builders[scene] = build; }

		/// <summary>Destroys the scene, builds the named one and wakes its objects.</summary>
		public static void Load(string scene)
		{
			pendingLevel = null;
			if (!builders.TryGetValue(scene, out var build))
			{
				Debug.LogError("Scene '" + scene + "' is missing: no builder is registered for it");
				return;
			}
			// Every GameObject and component is dropped here with no OnDestroy message, and none
			// is kept across loads. Unity sends OnDestroy to the scripts of the scene it unloads
			// and keeps objects marked DontDestroyOnLoad.
			foreach (var o in all) if (o is GameObject || o is Component) o.destroyed = true;
			all.RemoveAll(o => o.destroyed);
			objects.Clear(); behaviours.Clear(); advancing.Clear(); invokes.Clear(); Physics.overlaps.Clear();
			Application.loadedLevelName = scene;
			building = true;
			try { build(); }
			finally { building = false; }
			foreach (var g in objects.ToArray()) WakeOwn(g);
			SceneLoaded?.Invoke(scene);
		}

		/// <summary>Runs frames of dt real seconds each.</summary>
		public static void Step(int frames = 1, float dt = 1f / 60)
		{
			for (int i = 0; i < frames; i++) Frame(dt);
		}

		/// <summary>Forgets every scene object, timer, the clock and the random sequence (a fresh start for a test).</summary>
		public static void Clear()
		{
			foreach (var o in all) o.destroyed = true;
			all.Clear(); objects.Clear(); behaviours.Clear(); advancing.Clear(); invokes.Clear(); Physics.overlaps.Clear();
			time = 0; frameCount = 0; errors = 0; pendingLevel = null; Time.timeScale = 1; Random.source = new System.Random(1);
			Input.Clear();
			Application.loadedLevelName = "";
		}

		static void Frame(float dt)
		{
			frameCount++;
			Graphics.drawn.Clear();
			Input.NextFrame();
			unscaledDeltaTime = dt;
			deltaTime = dt * Time.timeScale;
			time += deltaTime;
			foreach (var m in behaviours.ToArray())
				if (Runs(m) && !m.started) { m.started = true; Call(m, "Start", null); }
			foreach (var m in behaviours.ToArray())
				if (Runs(m) && m.started) Call(m, "Update", null);
			// Triggers are checked after Update, and FixedUpdate is never called. Unity runs
			// FixedUpdate and its trigger messages in the physics step before Update.
			Physics.CheckTriggers();
			RunInvokes();
			foreach (var c in advancing.ToArray())
				if (!c.destroyed && c.gameObject.activeInHierarchy) ((IAdvancing)c).Advance(deltaTime, dt);
			foreach (var m in behaviours.ToArray())
				if (Runs(m) && m.started) Call(m, "LateUpdate", null);
			if (pendingLevel != null) Load(pendingLevel);
		}

		static bool Runs(MonoBehaviour m) { return !m.destroyed && m.enabled && m.awoken && m.gameObject.activeInHierarchy; }

		internal static void AddInvoke(MonoBehaviour target, string method, float delay, float rate)
		{
			invokes.Add(new Timer { target = target, method = method, due = time + delay, rate = rate });
		}

		static void RunInvokes()
		{
			invokes.RemoveAll(t => t.target.destroyed);
			for (int guard = 0; guard < 10000; guard++)
			{
				var next = invokes.Where(t => t.due <= time + 1e-6 && t.target.gameObject.activeInHierarchy).OrderBy(t => t.due).FirstOrDefault();
				if (next == null) return;
				if (next.rate < 0) invokes.Remove(next);
				else next.due = next.rate > 0 ? next.due + next.rate : time + 1e-5;
				Call(next.target, next.method, null);
			}
		}

		internal static void WakeTree(GameObject g) { GameObject.Walk(g, WakeOwn); }

		static void WakeOwn(GameObject g)
		{
			if (building || g.destroyed || !g.activeInHierarchy) return;
			foreach (var c in g.components.ToArray())
			{
				if (c.awoken) continue;
				c.awoken = true;
				// Awake is the only message sent when a script wakes. Unity follows Awake with
				// OnEnable for an enabled script, and this stub never sends OnEnable.
				if (c is MonoBehaviour m) Call(m, "Awake", null);
				else c.Wake();
			}
		}

		/// <summary>Calls a script's method by name, as Unity finds message methods: any access, inherited too.</summary>
		internal static bool Call(Component c, string name, object value)
		{
			var type = c.GetType();
			if (!methods.TryGetValue((type, name), out var found))
			{
				var list = new List<MethodInfo>();
				for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
					list.AddRange(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.Where(mi => mi.Name == name && mi.GetParameters().Length <= 1 && !list.Any(o => o.GetBaseDefinition() == mi.GetBaseDefinition())));
				methods[(type, name)] = found = list.Select(mi => (mi, mi.GetParameters().FirstOrDefault()?.ParameterType)).ToArray();
			}
			var call = found.FirstOrDefault(m => m.parameter != null && Fits(m.parameter, value));
			if (call.method == null) call = found.FirstOrDefault(m => m.parameter == null);
			if (call.method == null) return false;
			try { call.method.Invoke(c, call.parameter != null ? new[] { value } : null); }
			catch (TargetInvocationException e)
			{
				errors++;
				Debug.LogError(type.Name + "." + name + ": " + e.InnerException);
			}
			return true;
		}

		static bool Fits(Type t, object value) { return value == null ? !t.IsValueType : t.IsInstanceOfType(value); }

		internal static Object[] Collect(Type type, Func<Object, bool> keep)
		{
			var found = all.Where(o => !o.destroyed && type.IsInstanceOfType(o) && keep(o)).ToArray();
			var array = Array.CreateInstance(type, found.Length);
			Array.Copy(found, array, found.Length);
			return (Object[])array;
		}

		/// <summary>Copies what Unity would save of a component: public fields of scripts, all fields of built-in ones.</summary>
		internal static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
		{
			// For scripts only public fields are copied, whatever attributes a private field
			// carries. Unity's Instantiate also copies private fields marked SerializeField.
			bool builtIn = from.GetType().Assembly == typeof(Host).Assembly;
			if (from is Behaviour b) ((Behaviour)to).enabled = b.enabled;
			for (var t = from.GetType(); t != typeof(Object); t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsNotSerialized && !f.IsInitOnly && (builtIn || f.IsPublic) && Copyable(f.FieldType))
						f.SetValue(to, CopyValue(f.GetValue(from), map, 0));
		}

		/// <summary>
		/// A script made while a scene is built is as if loaded from the scene file: its saved fields
		/// hold no null strings, arrays, lists or serializable classes.
		/// </summary>
		internal static void InitSerialized(Component c)
		{
			if (!building || c.GetType().Assembly == typeof(Host).Assembly) return;
			foreach (var f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
			{
				var t = f.FieldType;
				if (f.IsNotSerialized || f.GetValue(c) != null) continue;
				if (t == typeof(string)) f.SetValue(c, "");
				else if (t.IsArray) f.SetValue(c, Array.CreateInstance(t.GetElementType(), 0));
				else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) || t.IsSerializable && t.IsClass
					&& !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t) && t.GetConstructor(Type.EmptyTypes) != null)
					f.SetValue(c, Activator.CreateInstance(t));
			}
		}

		static bool Copyable(Type t)
		{
			return t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || t.IsArray
				|| (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) || t.IsSerializable && !typeof(Delegate).IsAssignableFrom(t);
		}

		static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
		{
			switch (v)
			{
				case null: return null;
				case Object o: return map.TryGetValue(o, out var c) ? c : o;
				case string _: return v;
				case Array a:
					var array = (Array)a.Clone();
					for (int i = 0; i < a.Length; i++) array.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
					return array;
				case System.Collections.IList l when v.GetType().IsGenericType:
					var list = (System.Collections.IList)Activator.CreateInstance(v.GetType());
					foreach (var e in l) list.Add(CopyValue(e, map, depth + 1));
					return list;
			}
			var type = v.GetType();
			if (type.IsValueType || depth > 8) return v;
			var copy = Activator.CreateInstance(type, true);
			foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public))
				if (!f.IsNotSerialized && Copyable(f.FieldType)) f.SetValue(copy, CopyValue(f.GetValue(v), map, depth + 1));
			return copy;
		}
	}
}
