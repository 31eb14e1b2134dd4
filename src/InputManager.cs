using UnityEngine;

/// <summary>
/// Reads the device once a frame for two input slots (slot 0 for the first player, 1 for the
/// second): the movement axes, the A (jump) and B (special) buttons, and the taps of this frame.
/// A touch sends Drag(point) to the UI collider under it every frame it is held, and Released()
/// when it is let go; a tap of A presses the highlighted menu item.
/// </summary>
[System.Serializable]
public class InputManager : MonoBehaviour
{
	[System.NonSerialized]
	public static InputManager script;

	[System.NonSerialized] public Vector2[] rawInput = new Vector2[2];
	[System.NonSerialized] public bool[] rawInputA = new bool[2];
	[System.NonSerialized] public bool[] rawInputB = new bool[2];
	[System.NonSerialized] public bool[] rawInputTapA = new bool[2];
	[System.NonSerialized] public float[] rawInputTapX = new float[2];
	[System.NonSerialized] public float[] rawInputTapY = new float[2];

	// Left, right, up, down, A and B of each slot.
	static readonly KeyCode[][] keys = {
		new KeyCode[] { KeyCode.LeftArrow, KeyCode.RightArrow, KeyCode.UpArrow, KeyCode.DownArrow, KeyCode.Z, KeyCode.X },
		new KeyCode[] { KeyCode.A, KeyCode.D, KeyCode.W, KeyCode.S, KeyCode.G, KeyCode.H } };

	public virtual void Awake()
	{
		script = this;
	}

	/// <summary>
	/// Runs before the scripts that read the input.
	/// </summary>
	public virtual void Update()
	{
		Highlight.Update();

		for (int i = 0; i < 2; i++)
		{
			KeyCode[] k = keys[i];
			rawInput[i] = new Vector2(Axis(k[0], k[1], false), Axis(k[3], k[2], false));
			rawInputA[i] = Input.GetKey(k[4]);
			rawInputB[i] = Input.GetKey(k[5]);
			rawInputTapX[i] = Axis(k[0], k[1], true);
			rawInputTapY[i] = Axis(k[3], k[2], true);
			rawInputTapA[i] = Input.GetKeyDown(k[4]);
		}

		UpdateTouch();

		if (rawInputTapA[0] && Highlight.currentHighlight)
			Highlight.currentHighlight.gameObject.SendMessage("Released", SendMessageOptions.DontRequireReceiver);
	}

	static float Axis(KeyCode negative, KeyCode positive, bool tap)
	{
		float v = 0;
		if (tap ? Input.GetKeyDown(negative) : Input.GetKey(negative))
			v -= 1;
		if (tap ? Input.GetKeyDown(positive) : Input.GetKey(positive))
			v += 1;
		return v;
	}

	void UpdateTouch()
	{
		if (!Input.GetMouseButton(0) && !Input.GetMouseButtonUp(0))
			return;

		Camera cam = Render.script.guiCamObj ? Render.script.guiCamObj.camera : Render.script.mainCam;
		Vector3 p = cam.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 0));
		RaycastHit hit;
		if (!Physics.Raycast(p, new Vector3(0, 0, 1), out hit, 1000, Mask.UI))
			return;

		if (Input.GetMouseButton(0))
			hit.collider.gameObject.SendMessage("Drag", hit.point, SendMessageOptions.DontRequireReceiver);
		else
			hit.collider.gameObject.SendMessage("Released", SendMessageOptions.DontRequireReceiver);
	}
}
