using UnityEngine;

/// <summary>
/// The camera the game is seen through: where it looks (trans), how much of the world the screen
/// shows (units, in world units) and how far the screen has faded in (oldR, 0 black to 1 full).
/// It sits on the main camera.
/// </summary>
[System.Serializable]
public class Render : MonoBehaviour
{
	[System.NonSerialized]
	public static Render script;

	/// <summary>
	/// The GUI camera, which the menu keeps at the render camera's position for touch input.
	/// </summary>
	public GameObject guiCamObj;

	public Material postMat;

	[System.NonSerialized] public Transform trans;
	[System.NonSerialized] public Camera mainCam;
	[System.NonSerialized] public Vector3 units;
	[System.NonSerialized] public float oldR;
	[System.NonSerialized] public RenderTexture RT;

	public virtual void Awake()
	{
		script = this;
		trans = transform;
		mainCam = gameObject.camera;
		RT = new RenderTexture();
		if (!postMat)
			postMat = new Material();
		postMat.mainTexture = RT;
		units = GetScreenUnitSizeFixed(mainCam.orthographicSize);
	}

	/// <summary>
	/// The screen's width and height in world units when the camera's zoom (its orthographic
	/// size) is zoom.
	/// </summary>
	public virtual Vector2 GetScreenUnitSizeFixed(float zoom)
	{
		return new Vector2(zoom * 2 * Screen.width / Screen.height, zoom * 2);
	}

	/// <summary>
	/// The screen shows the game's tint faded by the menu panel's tween.
	/// </summary>
	public virtual void LateUpdate()
	{
		units = GetScreenUnitSizeFixed(mainCam.orthographicSize);
		Game game = Game.script;
		if (game)
			oldR = game.tint.r * Mathf.Clamp01(game.res);
	}
}
