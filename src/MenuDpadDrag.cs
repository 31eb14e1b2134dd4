/*
 * Lets the player drag a control to a new spot. Drag, called while touched, stores the hit point
 * as a target, and LateUpdate eases the object toward it. LateUpdate also keeps the object inside
 * half the screen units and, optionally, on one side of the centre. Drag raises pressCount and
 * each LateUpdate lowers it, so the count reaches 0 one frame after the last Drag. On that frame
 * the position is saved under gameDataLink plus "x" and "y", which Start reads back.
 */
using UnityEngine;

public class MenuDpadDrag : MonoBehaviour
{
	public string gameDataLink;
	public int constrainSide;
	private Transform trans;
	
	private int pressCount;
	private Vector2 offset;
	private Vector2 target;
	private Vector3 originalPos;
	private Vector3 originalColliderSize;
	private Vector3 pos;
	private BoxCollider uCollider;
	private Renderer rend;

	public void Start()
	{
		// Start needs a BoxCollider here; the cast yields null otherwise and the next line throws.
		uCollider = collider as BoxCollider;
		originalColliderSize = uCollider.size;
		trans = transform;
		rend = renderer;

		if (gameDataLink.Length>0)
		{
			Vector3 lp = trans.localPosition;
			lp.x = GameData.GetFloat(gameDataLink+"x");
			trans.localPosition = lp;
			lp = trans.localPosition;
			lp.y = GameData.GetFloat(gameDataLink+"y");
			trans.localPosition = lp;
		}
		
		originalPos = trans.localPosition;
		pos = originalPos;
		
		
		pressCount = 0;
		offset.x = 0;
		offset.y = 0;
	}

	public void LateUpdate()	{
		Vector3 lp;
		if (pressCount>0)
		{
			// setup sharper trigger area
			uCollider.size = new Vector3(15,15,5);
			
			// Rate 30 × dt closes most of the gap within a few frames, which smooths finger
			// jitter.
			pos.x = Mathf.Lerp(pos.x, target.x, 30*Engine.dt);
			pos.y = Mathf.Lerp(pos.y, target.y, 30*Engine.dt);
			
			lp = trans.localPosition;
			lp.x = pos.x - offset.x;
			trans.localPosition = lp;
			lp = trans.localPosition;
			lp.y = pos.y - offset.y;
			trans.localPosition = lp;
		}
		else
		{
			// setup coarse y trigger area
			uCollider.size = originalColliderSize;
		}

		pressCount--;

		
		Vector2 screen = Render.script.GetScreenUnitSizeFixed(5.5f)*0.5f;
		Vector2 extents = rend.bounds.extents;

		lp = trans.localPosition;
		lp.x = pos.x - offset.x;
		trans.localPosition = lp;
		lp = trans.localPosition;
		lp.y = pos.y - offset.y;
		trans.localPosition = lp;


		// keep in bounds
		if (trans.localPosition.x - extents.x < -screen.x)
		{
			lp = trans.localPosition;
			lp.x = -screen.x + extents.x;
			trans.localPosition = lp;
		}

		if (trans.localPosition.x + extents.x > screen.x)
		{
			lp = trans.localPosition;
			lp.x = screen.x - extents.x;
			trans.localPosition = lp;
		}


		if (trans.localPosition.y - extents.y < -screen.y)
		{
			lp = trans.localPosition;
			lp.y = -screen.y + extents.y;
			trans.localPosition = lp;
		}

		if (trans.localPosition.y + extents.y > screen.y)
		{
			lp = trans.localPosition;
			lp.y = screen.y - extents.y;
			trans.localPosition = lp;
		}

		// constrainSide below 0 keeps the whole object left of centre, above 0 keeps it right of
		// centre, and 0 allows either side.
		if (constrainSide<0)
			if (trans.localPosition.x + extents.x > 0)
			{
				lp = trans.localPosition;
				lp.x = -extents.x;
				trans.localPosition = lp;
			}

		if (constrainSide>0)
			if (trans.localPosition.x - extents.x < 0)
			{
				lp = trans.localPosition;
				lp.x = extents.x;
				trans.localPosition = lp;
			}


		// Saved only on the frame the count is exactly 0, not on every idle frame after it.
		if (pressCount == 0 && gameDataLink.Length>0)
		{
			GameData.SetFloat(gameDataLink+"x", trans.localPosition.x);
			GameData.SetFloat(gameDataLink+"y", trans.localPosition.y);
		}
	}

	public void Drag(Vector3 hitPos) {
	
		// keep DPAD in UI space
		Vector3 parentPos = trans.parent.position;
		
		// First touch. The offset records where the finger grabbed the object, so the object keeps
		// that distance from the finger instead of snapping its centre to it.
		if (pressCount<=0)
		{
			pos = hitPos - parentPos;
			offset = pos - trans.localPosition;
			pressCount = 1;
		}
		
		// Store the target for smoothing
		target = hitPos - parentPos;
		// Together with the 1 set above, a first touch leaves the count at 2, so it outlasts the
		// next LateUpdate decrement.
		pressCount+=1;
	}
}
