// Stand-in for UnityEngine's object model (Object, Component, Behaviour, MonoBehaviour, GameObject,
// Transform), written from the game's calls. No rendering; it holds the state the game reads back.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute { }

	public class Object
	{
		[NonSerialized] internal bool destroyed;
		[NonSerialized] string objectName = "";

		public Object() { Host.all.Add(this); }

		public virtual string name { get { return objectName; } set { objectName = value; } }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
		public static bool operator ==(Object x, Object y)
		{
			bool xn = IsNull(x), yn = IsNull(y);
			return xn || yn ? xn && yn : ReferenceEquals(x, y);
		}
		public static bool operator !=(Object x, Object y) { return !(x == y); }
		public static implicit operator bool(Object o) { return !IsNull(o); }
		public override bool Equals(object o) { return o is Object u ? this == u : o == null && IsNull(this); }
		public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }
		/// <summary>
		/// Only the name is returned. Unity's ToString adds the type in brackets, such as "Cube
		/// (UnityEngine.GameObject)".
		/// </summary>
		public override string ToString() { return name; }

		/// <summary>Copies the object; a GameObject is copied with its children and components.</summary>
		public static Object Instantiate(Object original) { return original.Copy(); }

		/// <summary>
		/// Any Object other than a GameObject gets a member-wise copy. An instantiated component
		/// therefore stays on the same GameObject, keeps its name and is not added to the frame
		/// loop. Unity copies the component's whole GameObject, names it with "(Clone)" and returns
		/// the copy's component.
		/// </summary>
		internal virtual Object Copy() { var c = (Object)MemberwiseClone(); Host.all.Add(c); return c; }

		/// <summary>Live objects of the type (scene objects only if they are active).</summary>
		public static Object[] FindObjectsOfType(Type type)
		{
			return Host.Collect(type, o => o is GameObject g ? g.activeInHierarchy : !(o is Component c) || c.gameObject.activeInHierarchy);
		}
	}

	public class Component : Object
	{
		[NonSerialized] internal GameObject owner;
		[NonSerialized] internal bool awoken;

		public GameObject gameObject { get { return owner; } }
		public Transform transform { get { return owner.transform; } }
		public Collider collider { get { return owner.collider; } }
		public Renderer renderer { get { return owner.renderer; } }
		public override string name { get { return owner.name; } set { owner.name = value; } }
		public Component GetComponent(Type type) { return owner.GetComponent(type); }
		public T GetComponent<T>() where T : Component { return owner.GetComponent<T>(); }
		public void SendMessage(string methodName) { owner.SendMessage(methodName); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { owner.SendMessage(methodName, value, options); }

		/// <summary>The built-in components' own wake-up; scripts get Awake by name instead.</summary>
		internal virtual void Wake() { }
	}

	public class Behaviour : Component
	{
		[NonSerialized] bool isEnabled = true;
		public bool enabled
		{
			get { return isEnabled; }
			// When the flag changes, scripts get no OnEnable or OnDisable message. Only
			// EnabledChanged runs, and MonoBehaviour leaves it empty. Unity sends those messages.
			set { if (isEnabled != value) { isEnabled = value; EnabledChanged(); } }
		}
		internal virtual void EnabledChanged() { }
	}

	public class MonoBehaviour : Behaviour
	{
		[NonSerialized] internal bool started;

		public void Invoke(string methodName, float time) { Host.AddInvoke(this, methodName, time, -1); }
		public void InvokeRepeating(string methodName, float time, float repeatRate) { Host.AddInvoke(this, methodName, time, repeatRate); }
		public void CancelInvoke() { Host.invokes.RemoveAll(i => i.target == this); }
		public void CancelInvoke(string methodName) { Host.invokes.RemoveAll(i => i.target == this && i.method == methodName); }
		public static void print(object message) { Debug.Log(message); }
	}

	public sealed class GameObject : Object
	{
		[NonSerialized] internal List<Component> components = new List<Component>();
		[NonSerialized] bool active = true;
		public int layer { get; set; }

		public GameObject() : this("New Game Object") { }

		/// <summary>Also a host hook: the scene builders make their objects with a name.</summary>
		public GameObject(string name)
		{
			this.name = name;
			Host.objects.Add(this);
			Attach(new Transform());
		}

		public Transform transform { get { return (Transform)components[0]; } }
		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy { get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

		/// <summary>A deactivated collider's trigger contacts end without OnTriggerExit.</summary>
		public void SetActive(bool value)
		{
			active = value;
			if (value) Host.WakeTree(this);
			else Physics.overlaps.RemoveWhere(p => !p.Item1.Live || !p.Item2.Live);
		}

		public Collider collider { get { return GetComponent<Collider>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }

		internal Component Attach(Component c)
		{
			c.owner = this;
			components.Add(c);
			if (c is MonoBehaviour m) Host.behaviours.Add(m);
			if (c is Host.IAdvancing) Host.advancing.Add(c);
			return c;
		}

		public Component AddComponent(Type componentType)
		{
			var c = Attach((Component)Activator.CreateInstance(componentType, true));
			Host.InitSerialized(c);
			Host.WakeTree(this);
			return c;
		}

		public Component AddComponent(string className)
		{
			var t = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(className) ?? a.GetType("UnityEngine." + className)).FirstOrDefault(x => x != null);
			return AddComponent(t);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component GetComponent(Type type) { return components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed); }
		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }
		public Component[] GetComponents(Type type) { return components.Where(c => type.IsInstanceOfType(c) && !c.destroyed).ToArray(); }

		public T[] GetComponentsInChildren<T>() where T : Component
		{
			var list = new List<T>();
			Walk(this, g => { if (g.activeInHierarchy) list.AddRange(g.components.OfType<T>()); });
			return list.ToArray();
		}

		internal static void Walk(GameObject g, Action<GameObject> act)
		{
			act(g);
			foreach (Transform child in g.transform.children.ToArray()) Walk(child.gameObject, act);
		}

		/// <summary>The first active object with this name.</summary>
		public static GameObject Find(string name)
		{
			return Host.objects.FirstOrDefault(g => !g.destroyed && g.name == name && g.activeInHierarchy);
		}

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }

		/// <summary>Calls the method of that name on every script of the object, as Unity does.</summary>
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool received = false;
			if (activeInHierarchy)
				foreach (var c in components.OfType<MonoBehaviour>().ToArray())
					received |= Host.Call(c, methodName, value);
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver! (" + name + ")");
		}

		internal override Object Copy()
		{
			var map = new Dictionary<Object, Object>();
			var clone = CopyTree(this, null, map);
			clone.name = name + "(Clone)";
			foreach (var pair in map)
				if (pair.Key is Component c && !(c is Transform))
					Host.CopyFields(c, (Component)pair.Value, map);
			Host.WakeTree(clone);
			return clone;
		}

		static GameObject CopyTree(GameObject g, Transform parent, Dictionary<Object, Object> map)
		{
			var clone = new GameObject(g.name) { layer = g.layer, active = g.active };
			map[g] = clone;
			map[g.transform] = clone.transform;
			clone.transform.CopyLocal(g.transform, parent);
			foreach (var c in g.components.Skip(1))
				map[c] = clone.Attach((Component)Activator.CreateInstance(c.GetType(), true));
			foreach (Transform child in g.transform.children)
				CopyTree(child.gameObject, clone.transform, map);
			return clone;
		}
	}

	public class Transform : Component, IEnumerable
	{
		[NonSerialized] Vector3 localPos;
		[NonSerialized] Quaternion localRot = Quaternion.identity;
		[NonSerialized] Vector3 scale = Vector3.one;
		[NonSerialized] Transform parentTrans;
		[NonSerialized] internal List<Transform> children = new List<Transform>();

		public Vector3 localPosition { get { return localPos; } set { localPos = value; } }
		public Quaternion localRotation { get { return localRot; } set { localRot = value; } }
		public Vector3 localScale { get { return scale; } set { scale = value; } }
		/// <summary>
		/// Scales are multiplied axis by axis and parent rotations are ignored. Unity's lossyScale
		/// takes parent rotations into account.
		/// </summary>
		public Vector3 lossyScale { get { return parentTrans == null ? scale : Vector3.Scale(parentTrans.lossyScale, scale); } }

		public Vector3 position
		{
			get { return parentTrans == null ? localPos : parentTrans.TransformPoint(localPos); }
			set { localPos = parentTrans == null ? value : parentTrans.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return parentTrans == null ? localRot : parentTrans.rotation * localRot; }
			set { localRot = parentTrans == null ? value : Quaternion.Inverse(parentTrans.rotation) * value; }
		}

		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }

		public Vector3 TransformPoint(Vector3 p)
		{
			var local = localPos + localRot * Vector3.Scale(scale, p);
			return parentTrans == null ? local : parentTrans.TransformPoint(local);
		}

		public Vector3 InverseTransformPoint(Vector3 p)
		{
			var local = (parentTrans == null ? p : parentTrans.InverseTransformPoint(p)) - localPos;
			local = Quaternion.Inverse(localRot) * local;
			return new Vector3(Div(local.x, scale.x), Div(local.y, scale.y), Div(local.z, scale.z));
		}

		static float Div(float a, float b) { return b == 0 ? 0 : a / b; }

		/// <summary>Re-parenting keeps the world position, rotation and scale.</summary>
		public Transform parent
		{
			get { return parentTrans; }
			set
			{
				Vector3 p = position, s = lossyScale;
				Quaternion r = rotation;
				if (parentTrans != null) parentTrans.children.Remove(this);
				parentTrans = value;
				if (value != null) value.children.Add(this);
				position = p;
				rotation = r;
				var ps = value == null ? Vector3.one : value.lossyScale;
				scale = new Vector3(Div(s.x, ps.x), Div(s.y, ps.y), Div(s.z, ps.z));
				if (value != null) Host.WakeTree(gameObject);
			}
		}

		internal void CopyLocal(Transform from, Transform newParent)
		{
			parentTrans = newParent;
			if (newParent != null) newParent.children.Add(this);
			localPos = newParent == null ? from.position : from.localPos;
			localRot = newParent == null ? from.rotation : from.localRot;
			scale = from.scale;
		}

		public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }
	}
}
