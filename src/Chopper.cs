/*
 * Moves a hovering enemy that stays over its start position until a player comes within aggroRange
 * horizontally of startPos. It then follows Render.script's x, aims its bazooka at the nearest
 * player and fires rockets on a random timer. Each Update picks the closest player and lets the
 * current state set target. It then smooth-damps toward target with a cosine bob and tilts the
 * body by its horizontal motion. Awake must run before Start and Reset, since both read the cache.
 */
using UnityEngine;

public enum ChopperState{Idle, Chase}

[System.Serializable]
public class Chopper : MonoBehaviour
{
	public Transform bazooka;
	public Transform bazookaTip;
	public float chaseDistance;
	public bool flipped;

	private float aggroRange;
	private float hoverHeight;
	
	//Private stuff
	private ChopperState state;
	private float hoverCount;
	private Chopper script;
	private CacheClass cache;
	private Vector3 target;
	private Vector3 startPos;
	private Vector3 oldPos;
	private float angleSpeed;
	private Vector2 vel;
	private Vector3 closestPos;
	private float angle;
	private float fireDelay;
	
	/// <summary>
	/// aggroRange and hoverHeight are private, so these are the only values they ever get.
	/// </summary>
	public Chopper ()
	{
		chaseDistance = 20;
		aggroRange = 8;
		hoverHeight = 6;
	}
	
	public virtual void Awake ()
	{
		script = this;
		cache = CacheClass.Create (gameObject);
	}
	
	public virtual void Start ()
	{
		startPos = cache.trans.position;
		target.y = cache.trans.position.y;
	}
	
	public virtual void CanReset ()
	{
		Game.canReset = true;
	}
	
	public virtual void Reset ()
	{
		angle = 0;
		fireDelay = 5;
		cache.trans.position = startPos;
		oldPos = startPos;
		angleSpeed = 0;
		vel = Vector2.zero;
		Idle ();
	}
	
	public virtual void Update ()
	{		
		if (Game.paused)	return;
				
		//AI		
		GetDistanceToPlayer ();
		switch (state)
		{
			case ChopperState.Idle		:	UpdateIdle ();		break;
			case ChopperState.Chase		:	UpdateChase ();		break;
		}
		
		//Depth
		var angles = cache.trans.eulerAngles;
		if (flipped)	angles.y = 180;
		else			angles.y = 0;
		cache.trans.eulerAngles = angles;
		
		//Hover
		hoverCount += 2.5f * Engine.dt;			
		var pos = cache.trans.position;
		// Speed is capped at 5 horizontally and 6 vertically. hoverCount grows 2.5 per unit of
		// Engine.dt, so the 0.8 bob around target.y repeats about every 2.5 units of time.
		pos.x = Mathf.SmoothDamp(pos.x, target.x, ref vel.x, 0.3f, 5);		
		pos.y = Mathf.SmoothDamp (pos.y, target.y + Mathf.Cos(hoverCount) * 0.8f, ref vel.y, 0.3f, 6);
		cache.trans.position = pos;
		
		//Rotate
		var rot = cache.trans.eulerAngles;
		// The tilt target is the x change since the last frame times 300. Moving 0.01 to the right
		// in one frame leans toward -3 degrees. oldPos is refreshed right after for the next
		// frame.
		rot.z = Mathf.SmoothDampAngle(rot.z, (oldPos.x - cache.trans.position.x) * 300, ref angleSpeed, 0.2f);
		cache.trans.eulerAngles = rot;
		oldPos = cache.trans.position;
		
		//Reset bazooka z
		var bazookaPos = bazooka.position;
		bazookaPos.z = -0.1f;
		bazooka.position = bazookaPos;
	}
	
	public virtual void Idle ()
	{
		state = ChopperState.Idle;
	}
	
	public virtual void UpdateIdle ()
	{
		target.x = startPos.x;
		
		//Aggro
		if (Mathf.Abs(startPos.x - closestPos.x) < aggroRange)
		{
			state = ChopperState.Chase;
			target.y = closestPos.y + hoverHeight;
		}
		
		else	target.y = startPos.y;
	}
	
	public virtual void UpdateChase ()
	{
		//Follow the right player
		if (flipped)	target.x = Render.script.trans.position.x + 3.5f;
		else			target.x = Render.script.trans.position.x - 3.5f;
		
		//Aim
		Aim ();
		
		//Fire
		Fire ();
		
		//Let go of the player
		if (Mathf.Abs(startPos.x - cache.trans.position.x) > chaseDistance)		state = ChopperState.Idle;
	}
	
	public virtual void Aim ()
	{
		angle = Mathf.Atan2(closestPos.y - bazookaTip.position.y, closestPos.x - bazookaTip.position.x) * Mathf.Rad2Deg;
		bazooka.rotation = Quaternion.Euler (0,0,angle);
	}
	
	public virtual void Fire ()
	{
		if (fireDelay < 0)
		{
			var vel = MathClass.RotateVector2 (new Vector2 (16,0),angle);
			ParticleFX.script.Rocket (bazookaTip.position,vel,null);
			// Reset starts the delay at 5, and each rocket resets it to between 2 and 5. It counts
			// down only while UpdateChase calls Fire. Rocket velocity is (16, 0) rotated to the
			// aim angle.
			fireDelay = Random.Range (2f,5f);
		}
		
		else			fireDelay = fireDelay - (Engine.dt);
	}
	
	public virtual void GetDistanceToPlayer ()
	{
		var playerType = Game.script.character;
		
		//Both
		if (playerType == PlayerType.Both)
		{			
			// Only x distances are compared, and a tie goes to Jim. For any other character
			// setting, closestPos keeps its previous value.
			if (Mathf.Abs(Player.joePlayerPos.x - cache.trans.position.x) < Mathf.Abs(Player.jimPlayerPos.x - cache.trans.position.x))	closestPos = Player.joePlayerPos;
			else																													closestPos = Player.jimPlayerPos;
		}
		
		//Joe
		else if (playerType == PlayerType.Joe)
		{
			closestPos = Player.joePlayerPos;
		}
		
		//Jim
		else if (playerType == PlayerType.Jim)
		{
			closestPos = Player.jimPlayerPos;
		}
	}
}
