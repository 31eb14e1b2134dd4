using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The frame timing that all gameplay moves by, a container that keeps objects made at run time
/// together, and a registry of the transforms that own colliders.
/// </summary>
[System.Serializable]
public class Engine : MonoBehaviour
{
	[System.NonSerialized]
	public static Engine script;

	/// <summary>
	/// Game time of this frame; slow motion (Time.timeScale) slows it down.
	/// </summary>
	[System.NonSerialized]
	public static float dt;

	/// <summary>
	/// Real time of this frame, whatever the game's speed.
	/// </summary>
	[System.NonSerialized]
	public static float dt2;

	[System.NonSerialized]
	public static int count;

	[System.NonSerialized]
	public static float fps30 = 1f / 30;

	[System.NonSerialized]
	public static float fps60 = 1f / 60;

	[System.NonSerialized]
	static Transform container;

	Dictionary<Collider, Transform> colliderTransforms = new Dictionary<Collider, Transform>();

	public virtual void Awake()
	{
		script = this;
	}

	/// <summary>
	/// Runs before the other scripts' Update, so they all move by this frame's time.
	/// </summary>
	public virtual void Update()
	{
		dt = Time.deltaTime;
		dt2 = Time.unscaledDeltaTime;
		count++;
	}

	public static void Tidy(GameObject obj)
	{
		Tidy(obj.transform);
	}

	/// <summary>
	/// Moves the object under the container, keeping its world position; this also takes it off
	/// whatever it was parented to.
	/// </summary>
	public static void Tidy(Transform t)
	{
		if (!container)
			container = new GameObject("Tidy").transform;

		t.parent = container;
	}

	public virtual void SetColliderTransform(Collider c, Transform t)
	{
		colliderTransforms[c] = t;
	}

	/// <summary>
	/// The transform registered for the collider, else its own.
	/// </summary>
	public virtual Transform GetColliderTransform(Collider c)
	{
		Transform t;
		return colliderTransforms.TryGetValue(c, out t) ? t : c.transform;
	}

	public virtual Zone GetColliderZone(Collider c)
	{
		return (Zone)c.GetComponent(typeof(Zone));
	}

	public virtual BaseAI GetColliderBaseAI(Collider c)
	{
		return (BaseAI)c.GetComponent(typeof(BaseAI));
	}
}
