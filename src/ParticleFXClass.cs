/*
 * Data for one particle or effect slot: its object, renderer and sprite parts, plus motion, life,
 * colour and hit state. The used flag records whether the slot is taken, and Enable and Disable
 * set it together with the object's active state.
 */
using UnityEngine;

[System.Serializable]
public class ParticleFXClass 
{
	public int index = 0;
	public bool used = false;
	public Transform trans;
	
	public exSpriteAnimation anim;
	public exSprite sprite;
	public GameObject obj;
	public Renderer rend;
	public Color col;
	public Vector2 vel;
	public Vector2 vec2;
	public float damp;
	public bool looping;
	public float life;
	public ParticleType type;
	public int hasBeenRenderedCount;
	
	public Player playerScript;
	public BaseAI enemyScript;
	public LightClass cLight;
	public Flail flail;
	public Color originalColour;
	public float flash;
	public int hits;

	public ParticleFXClass script;
	
	/// <summary>
	/// Setting both here keeps the flag and the object's visibility from drifting apart.
	/// </summary>
	public virtual void Enable() {
		used = true;
		obj.SetActive(true);
	}
	
	public virtual void Disable() {
		used = false;
		obj.SetActive(false);
	}

	public virtual bool Playing() {
		return anim.IsPlaying(string.Empty);
	}

	
}
