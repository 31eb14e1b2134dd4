using UnityEngine;

/// <summary>
/// One slot of SoundManager's pool of audio sources, and what it is playing.
/// </summary>
public class SoundClass
{
	public GameObject obj;
	public Transform trans;
	public AudioSource audioSource;
	public SoundData data;
	public float v;
	public float p;
}
