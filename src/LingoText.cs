using UnityEngine;

/// <summary>
/// Shows line textNumber of a lingo source in the exSpriteFont on the same object.
/// </summary>
[System.Serializable]
public class LingoText : MonoBehaviour
{
	public string lingoSource;
	public int textNumber;

	public virtual void Start()
	{
		Create();
	}

	public virtual void Create()
	{
		exSpriteFont font = GetComponent<exSpriteFont>();
		font.text = LingoSource.FindLingo(lingoSource).Get(textNumber);
		font.Commit();
	}
}
