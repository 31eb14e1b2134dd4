using UnityEngine;

/// <summary>
/// Moves a box through the level by linecasts against the platform layers. Each frame the owner
/// sets vel, the displacement of this frame, and the platform it rides (parent), then calls
/// Calculate, which moves trans and reports what the box hit. size holds the box's half width and
/// half height; the box stands on pos (the feet), so it moves from pos.y up to pos.y + 2 * size.y.
/// </summary>
[System.Serializable]
public class Flail : MonoBehaviour
{
	public Vector2 size = new Vector2(0.4f, 0.8f);

	[System.NonSerialized] public Transform trans;
	[System.NonSerialized] public Transform parent;
	[System.NonSerialized] public Vector3 pos;
	[System.NonSerialized] public Vector3 vel;
	[System.NonSerialized] public int hitDirX;
	[System.NonSerialized] public int hitDirY;
	[System.NonSerialized] public Collider hitColliderX;
	[System.NonSerialized] public Collider hitColliderY;
	[System.NonSerialized] public Vector3 hitPoint;

	// Layer masks for moving left, right, up and down.
	int maskLeft, maskRight, maskUp, maskDown;

	Transform oldParent;
	Vector3 oldParentPos;

	/// <summary>
	/// The rays start this far inside the box, and a box this close above a floor stands on it.
	/// </summary>
	const float skin = 0.05f;

	/// <summary>
	/// A horizontal move smaller than this still stops at a wall, but does not count as running
	/// into it (a spent push).
	/// </summary>
	const float minMove = 0.001f;

	public virtual void SetMask(int horizontal, int vertical)
	{
		SetAllMasks(horizontal, horizontal, vertical, vertical);
	}

	public virtual void SetAllMasks(int left, int right, int up, int down)
	{
		maskLeft = left;
		maskRight = right;
		maskUp = up;
		maskDown = down;
	}

	public virtual void SetPos(Vector3 p)
	{
		pos = p;
		trans.position = p;
	}

	/// <summary>
	/// Forgets the movement, the contacts and the platform ridden.
	/// </summary>
	public virtual void Reset()
	{
		vel = Vector3.zero;
		hitDirX = 0;
		hitDirY = 0;
		hitColliderX = null;
		hitColliderY = null;
		parent = null;
		oldParent = null;
	}

	/// <summary>
	/// Moves by vel from where trans is, carried along by a moving parent, and stops at the first
	/// platform in the way on each axis. Standing still on a floor still reports it below.
	/// </summary>
	public virtual void Calculate()
	{
		Vector3 p = trans.position;
		if (parent != null && parent == oldParent)
			p += parent.position - oldParentPos;
		oldParent = parent;
		if (parent != null)
			oldParentPos = parent.position;

		hitDirX = 0;
		hitDirY = 0;
		hitColliderX = null;
		hitColliderY = null;

		// Horizontal: three rays from the centre line, near the feet, at the middle and near the top.
		p.x += vel.x;
		if (vel.x != 0)
		{
			int side = vel.x > 0 ? 1 : -1;
			RaycastHit hit;
			for (int i = -1; i <= 1; i++)
			{
				Vector3 from = new Vector3(p.x - vel.x, p.y + size.y + i * size.y * 0.8f, p.z);
				if (Cast(from, new Vector3(side, 0, 0), size.x + Mathf.Abs(vel.x), side < 0 ? maskLeft : maskRight, out hit))
					if (hitColliderX == null || Mathf.Abs(hit.point.x - from.x) < Mathf.Abs(hitPoint.x - from.x))
					{
						hitDirX = Mathf.Abs(vel.x) > minMove ? side : 0;
						hitColliderX = hit.collider;
						hitPoint = hit.point;
						p.x = hit.point.x - side * size.x;
					}
			}
		}

		// Vertical: three rays from just above the feet (or just below the top).
		int dir = vel.y > 0 ? 1 : -1;
		float length = Mathf.Abs(vel.y) + skin * 2;
		RaycastHit vhit;
		float best = float.MaxValue;
		for (int i = -1; i <= 1; i++)
		{
			Vector3 from = new Vector3(p.x + i * size.x * 0.9f, p.y + size.y + dir * (size.y - skin), p.z);
			if (Cast(from, new Vector3(0, dir, 0), length, dir < 0 ? maskDown : maskUp, out vhit) && vhit.distance < best)
			{
				best = vhit.distance;
				hitDirY = dir;
				hitColliderY = vhit.collider;
				hitPoint = vhit.point;
			}
		}
		if (hitDirY != 0)
			p.y = dir < 0 ? hitPoint.y : hitPoint.y - size.y * 2;
		else
			p.y += vel.y;

		pos = p;
		trans.position = p;
	}

	static bool Cast(Vector3 from, Vector3 dir, float length, int mask, out RaycastHit hit)
	{
		return Physics.Linecast(from, from + dir * length, out hit, mask);
	}

	/// <summary>
	/// True when a box of half size size centred on pos overlaps the collider class's box (the tear
	/// gas cloud places pos at the middle of its cloud).
	/// </summary>
	public virtual bool Collide(ColliderClass c)
	{
		ColliderClass box = ColliderClass.Create();
		box.Set(pos.x, pos.y, size.x, size.y);
		return box.Collide(c);
	}
}
