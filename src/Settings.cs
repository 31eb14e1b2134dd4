/*
 * Game-wide tuning values kept in static fields. The class holds no per-instance state, so any
 * code can read or change them without a reference to a component.
 */
using UnityEngine;

[System.Serializable]
public class Settings : MonoBehaviour {
	static public bool recording = false;

	static public bool resetTimeOnDeath = true;
	
	// combo settings
	static public float scoreMultiplierTime = 1f;
	static public float scoreMultiplierLives = 1000f;
	static public float scoreMultiplierPigeons = 10f;
	
	// audio
	static public int maxSounds = 16;
	
	// default game values
	static public float gravity = 40f;
	static public float flashSpeed = 2.5f;
	static public float magicAngleNumber = 63.63f;
	static public Color defaultColour = new Color(0.5f, 0.5f, 0.5f, 0.5f);
	static public float rainHeight = 5f;	
	static public Vector2 enemyHitShake = new Vector2(0.3f, 0.5f);
	static public float playerHitRoll = 12f;
	static public float defaultCameraZoomSpeed = 0.3f;
}
