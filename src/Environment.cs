using UnityEngine;

/// <summary>
/// The environment (weather and ambience) of the part of the level the player is in, set by
/// environment zones.
/// </summary>
[System.Serializable]
public class Environment : MonoBehaviour
{
	[System.NonSerialized]
	public static Environment script;

	public EnvironmentType environment;

	public virtual void Awake()
	{
		script = this;
	}
}
