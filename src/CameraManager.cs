using UnityEngine;

/// <summary>
/// Moves the render camera: it follows the selected players, keeps inside the camera zone they
/// are in and takes its zoom, shakes and rolls from hits, and can be taken off the players for a
/// scripted move (the Ape calls). With no player to follow it leaves the camera where it is.
/// uCollider is the camera's trigger volume on the CULL layer: enemies wake inside it.
/// </summary>
[System.Serializable]
public class CameraManager : MonoBehaviour
{
	[System.NonSerialized]
	public static CameraManager script;

	public Collider uCollider;
	public float followSpeed = 4;
	public float zoom = 5.5f;

	[System.NonSerialized] public Vector2 shakeSpeed;
	[System.NonSerialized] public float rollSpeed;

	bool animating;
	Vector3 animateTarget;
	float animateSpeed = 1;
	Vector3 restart;
	Zone cameraZone;
	int cameraZoneFrame = -1;
	int frame;

	public virtual void Awake()
	{
		script = this;
	}

	public virtual void ApeAnimateCameraStart()
	{
		animating = true;
		animateTarget = Render.script.trans.position;
		animateTarget.z = Render.script.mainCam.orthographicSize;
	}

	public virtual void ApeAnimateCameraStop()
	{
		animating = false;
	}

	public virtual void ApeAnimateCameraSpeed(float s)
	{
		animateSpeed = s;
	}

	public virtual void ApeAnimateCameraToX(float x)
	{
		animateTarget.x = x;
	}

	public virtual void ApeAnimateCameraToY(float y)
	{
		animateTarget.y = y;
	}

	/// <summary>
	/// z is the zoom: the camera's orthographic size.
	/// </summary>
	public virtual void ApeAnimateCameraToZ(float z)
	{
		animateTarget.z = z;
	}

	/// <summary>
	/// Called each frame while a player is in the zone.
	/// </summary>
	public virtual void SetCameraZoneParameters(Zone z)
	{
		cameraZone = z;
		cameraZoneFrame = frame;
	}

	public virtual void SetRestart(Vector3 p)
	{
		restart = p;
	}

	/// <summary>
	/// Ends a scripted move and puts the camera on the players at once, or on the restart point
	/// when there are none. The cull volume goes off until just after the enemies that the reset
	/// puts to sleep a second later are asleep; switched on again, it wakes those in view.
	/// </summary>
	public virtual void SetupCamera()
	{
		uCollider.enabled = false;
		CancelInvoke("Cull");
		Invoke("Cull", 1.1f);
		animating = false;
		Vector3 p = Render.script.trans.position;
		Vector2 t;
		if (!Target(out t))
			t = restart;
		p.x = t.x;
		p.y = t.y;
		Render.script.trans.position = p;
	}

	void Cull()
	{
		uCollider.enabled = true;
	}

	bool Target(out Vector2 t)
	{
		t = Vector2.zero;
		int n = 0;
		Player[] players = { Player.joeScript, Player.jimScript };
		foreach (Player p in players)
			if (p && p.gameObject.activeInHierarchy && p.enabled)
			{
				t += (Vector2)p.trans.position;
				n++;
			}
		if (n > 0)
			t = t * (1f / n);
		return n > 0;
	}

	public virtual void LateUpdate()
	{
		frame++;
		Transform cam = Render.script.trans;
		Camera c = Render.script.mainCam;
		Vector3 p = cam.position;
		Vector2 t;
		if (animating)
		{
			float k = Mathf.Clamp01(animateSpeed * 10 * Engine.dt);
			p.x = Mathf.Lerp(p.x, animateTarget.x, k);
			p.y = Mathf.Lerp(p.y, animateTarget.y, k);
			c.orthographicSize = Mathf.Lerp(c.orthographicSize, animateTarget.z, k);
		}
		else if (Target(out t))
		{
			float targetZoom = zoom;
			if (cameraZoneFrame >= frame - 1 && cameraZone)
			{
				targetZoom = cameraZone.zoom;
				t = Clamp(t, cameraZone.bounds, Render.script.units * 0.5f);
			}
			float k = Mathf.Clamp01(followSpeed * Engine.dt);
			p.x = Mathf.Lerp(p.x, t.x, k);
			p.y = Mathf.Lerp(p.y, t.y, k);
			c.orthographicSize = Mathf.Lerp(c.orthographicSize, targetZoom, Settings.defaultCameraZoomSpeed * 10 * Engine.dt);
		}
		else if (shakeSpeed.x == 0 && shakeSpeed.y == 0 && rollSpeed == 0)
			return;

		// Shake and roll die away within about a second.
		Vector2 shake = new Vector2(Random.Range(-1f, 1f) * shakeSpeed.x, Random.Range(-1f, 1f) * shakeSpeed.y);
		shakeSpeed = shakeSpeed * Mathf.Clamp01(1 - 5 * Engine.dt);
		rollSpeed = rollSpeed * Mathf.Clamp01(1 - 5 * Engine.dt);
		if (shakeSpeed.x * shakeSpeed.x + shakeSpeed.y * shakeSpeed.y < 0.0001f)
			shakeSpeed = Vector2.zero;
		if (Mathf.Abs(rollSpeed) < 0.01f)
			rollSpeed = 0;

		cam.position = p + (Vector3)shake * 0.1f;
		cam.eulerAngles = new Vector3(0, 0, rollSpeed * Mathf.Sin(Time.time * 40) * 0.2f);
	}

	/// <summary>
	/// Keeps a view of half size half centred on t inside the bounds; a view wider than the bounds
	/// stays on their middle.
	/// </summary>
	static Vector2 Clamp(Vector2 t, BoundsClass b, Vector2 half)
	{
		t.x = b.right - b.left < half.x * 2 ? (b.left + b.right) * 0.5f : Mathf.Clamp(t.x, b.left + half.x, b.right - half.x);
		t.y = b.top - b.bottom < half.y * 2 ? (b.top + b.bottom) * 0.5f : Mathf.Clamp(t.y, b.bottom + half.y, b.top - half.y);
		return t;
	}
}
