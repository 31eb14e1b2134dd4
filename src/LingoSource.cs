using UnityEngine;

/// <summary>
/// A bank of text lines, found by the name of its object: what characters say, power-up names and
/// the texts of the menus.
/// </summary>
[System.Serializable]
public class LingoSource : MonoBehaviour
{
	/// <summary>
	/// The number of lines a source holds; every source holds the same number.
	/// </summary>
	[System.NonSerialized]
	public static int numItems;

	public string[] items;

	public virtual void Awake()
	{
		numItems = items.Length;
	}

	/// <summary>
	/// The source on the active object of that name, or null.
	/// </summary>
	public static LingoSource FindLingo(string name)
	{
		GameObject obj = GameObject.Find(name);
		return obj ? obj.GetComponent<LingoSource>() : null;
	}

	public virtual string Get(int index)
	{
		return items[index];
	}
}
