using UnityEngine;

public enum cOffset{botCenter}

/// <summary>
/// A box for overlap tests without physics: pos is its centre, the point placed plus offset, and
/// size holds its half width and half height.
/// </summary>
public class ColliderClass
{
	public Vector2 pos;
	public Vector2 size;
	public Vector2 offset;

	public static ColliderClass Create()
	{
		return new ColliderClass();
	}

	public void Set(float x, float y, float w, float h)
	{
		pos = new Vector2(x, y);
		size = new Vector2(w, h);
	}

	public void SetSize(float w, float h)
	{
		size = new Vector2(w, h);
	}

	/// <summary>
	/// botCenter puts the bottom of the box on the point placed, for the current size.
	/// </summary>
	public void SetOffset(cOffset o)
	{
		offset = new Vector2(0, size.y);
	}

	public void SetOffset(float x, float y)
	{
		offset = new Vector2(x, y);
	}

	public void SetPos(float x, float y)
	{
		pos = new Vector2(x, y) + offset;
	}

	/// <summary>
	/// True when the two boxes overlap; boxes that only touch overlap too.
	/// </summary>
	public bool Collide(ColliderClass c)
	{
		return Mathf.Abs(pos.x - c.pos.x) <= size.x + c.size.x && Mathf.Abs(pos.y - c.pos.y) <= size.y + c.size.y;
	}

	public void Draw()
	{
		Utility.DebugDrawRect(new Vector3(pos.x, pos.y, 0), new Vector3(size.x, size.y, 0), 0);
	}
}
