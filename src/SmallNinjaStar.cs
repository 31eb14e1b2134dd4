/*
 * Moves the single projectile of the SmallNinja that is its parent. Awake parks it at z 9999 and
 * disables it. Shoot aims it and enables it. Update spins and moves it, then disables it once it
 * passes the edge of the Render view it is heading toward. A trigger hit hurts a player or stops
 * on a platform, each with a puff.
 */
using UnityEngine;
[System.Serializable]
public class SmallNinjaStar : MonoBehaviour
 {
	SmallNinja parent;
	Transform trans;
	TrailClass trail;
	Collider uCollider;
	public Renderer rend;
	Vector3 vel;
	SmallNinjaStar script;
	
	public void Awake (){
		script=this;
		trans = transform;
		parent=(SmallNinja)transform.parent.GetComponent(typeof(SmallNinja));
		uCollider=(Collider)GetComponent (typeof(Collider));
		trail=(TrailClass)GetComponent(typeof(TrailClass));
		rend=renderer;
		
		trans.position=new Vector3(trans.position.x,trans.position.y,9999);
		Engine.Tidy (gameObject);
		Disable ();
	}

	public void Update (){
		trans.eulerAngles=new Vector3(trans.eulerAngles.x,trans.eulerAngles.y,trans.eulerAngles.z + 300 * Engine.dt);
		trans.position += vel * Engine.dt;
		
		// Only the edge being approached is tested: with the view centred at x 0 and units.x 20, a
		// star moving right stops past x 10.
		if (vel.x > 0)
			if (trans.position.x > Render.script.trans.position.x + Render.script.units.x * 0.5f)
				Disable ();
		if (vel.x < 0)
			if (trans.position.x < Render.script.trans.position.x - Render.script.units.x * 0.5f)
				Disable ();
		
		if (vel.y > 0)
			if (trans.position.y > Render.script.trans.position.y + Render.script.units.y * 0.5f)
				Disable ();
		if (vel.y < 0)
			if (trans.position.y < Render.script.trans.position.y - Render.script.units.y * 0.5f)
				Disable ();
	}

   public void Shoot (Vector3 p1,Vector3 p2){
		// The speed is a constant 10: from (0,0) to (3,4) the velocity is (6,8).
		vel=(p2 - p1).normalized * 10;
		trans.position=p1;
		Enable ();
	}

   public void OnTriggerEnter(Collider other)
	{
		float angle;
		GameObject otherObj;
		
		otherObj=other.gameObject;
		int layer = otherObj.layer;
		
		if (layer == Layer.ZONECOLLIDER) {
			Player player = null;
			if (otherObj.transform.parent == Player.joeScript.trans)
				player = Player.joeScript;
			if (otherObj.transform.parent == Player.jimScript.trans)
				player = Player.jimScript;
			player.Hurt (false);
			// Adding 180 points the puff back against the star's travel.
			angle = Utility.Angle2D (0, 0, vel.x, vel.y) + 180;
			ParticleFX.script.BulletPuff (trans.position, angle);
			Disable ();
		}else if(layer == Layer.PLATFORM){
			angle = Utility.Angle2D (0, 0, vel.x, vel.y) + 180;
			ParticleFX.script.BulletPuff (trans.position, angle);
			Disable ();
		}else if(layer == Layer.PLATFORMPASS){
			angle = Utility.Angle2D (0, 0, vel.x, vel.y) + 180;
			ParticleFX.script.BulletPuff (trans.position, angle);
			Disable ();
		}
	}

	/// <summary>
	/// Collider, script and renderer switch together; SmallNinja reads rend.enabled to tell whether
	/// the star is free.
	/// </summary>
	public void Enable (){
		uCollider.enabled = true;
		script.enabled = true;
		rend.enabled = true;
	}

	public void Disable (){
		uCollider.enabled = false;
		script.enabled = false;
		rend.enabled = false;
	}
}
