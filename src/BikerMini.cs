/*
 * Drives a small ranged enemy through a BaseAI state machine. It idles and patrols around startPos
 * until AggroLOS succeeds, then hops (vel.y = 8) into Escape. In Escape it keeps at least 4 units
 * of horizontal distance from the player and shoots once its attackTime cooldown is below zero.
 * Update runs the shared base step, then the handler for the current state, then EndAI. Shoot
 * fires from a child transform that Start creates, so Start must run before any shot.
 */
using UnityEngine;

[System.Serializable]
public class BikerMini : BaseAI
{	
	/// <summary>
	/// Empty child object parented to this enemy in Start; Shoot uses its transform as the muzzle
	/// point and mirrors its x to match facing.
	/// </summary>
	private GameObject shootObj;
	private Transform shootTrans;
	
	public override void Start ()
	{
		//Startup stuff		
		script = this;
		SetupBaseAI ();
		
		//Stats
		cCollider.SetSize (0.6f, 0.5f);
		cCollider.SetOffset (cOffset.botCenter);
		starsOffset = new Vector3 (0,0.6f,-0.005f);
		type = EnemyType.BikerMini;
		maxHealth = 1;
		
		//Specific AI
		if (intelligence == AIType.Stupid)
		{
			walkSpeed = 0.8f;
			runSpeed = 3;
		}
		
		if (intelligence == AIType.Average)
		{
			walkSpeed = 1;
			runSpeed = 4;
		}
		
		if (intelligence == AIType.Smart)
		{
			walkSpeed = 1.25f;
			runSpeed = 5;
		}
		
		//Create nested objects
		shootObj = new GameObject();
		shootTrans = shootObj.transform;
		shootTrans.parent = trans;
		shootTrans.localPosition = new Vector3 (0.72f, 0.78f);
		
		//Fix coll position
		trans.position = trans.position - new Vector3 (0, 0, 0.005f);
	}
	
	public override void Reset ()
	{

		ResetBaseAI ();
		Idle ();
	}
	
	public override void Update ()
	{
        // This call comes before the pause check, so the base step still runs while paused; only
        // the state handlers and EndAI are skipped.
        UpdateBaseAI ();
		
		if (Game.paused)	return;
        
		//State machine
		switch (state)
		{
			case StateType.Idle		:	UpdateIdle ();		break;
			case StateType.Hurt		:	UpdateHurt ();		break;
			case StateType.Patrol	:	UpdatePatrol ();	break;
			case StateType.Escape	:	UpdateEscape ();	break;
			case StateType.Attack1	:	UpdateAttack1 ();	break;
			case StateType.MoveToLocation	:	UpdateMoveToLocation ();	break;
			case StateType.Dead		:	UpdateDead ();		break;
		}
		
		//Common
		EndAI ();

	}
	
	public override void Hurt ()
	{		
		boredTime = 0;
		// UpdateEscape only attacks while attackTime is below zero, so setting it to 1 here holds
		// off the next shot after a hit.
		attackTime = 1;
		PlayHurt ();
		SetState (StateType.Hurt);
		CancelMovement ();
	}
	
	public override void UpdateHurt ()
	{

		if (!Playing ())	Escape ();
	}
	
	public override void Idle ()
	{		
		PlayIdle ();
		SetState(StateType.Idle);
		CancelMovement();
	}
	
	public override void UpdateIdle ()
	{		
		SayRandom (EnemySay.Idle);
		
		if (hurtBy)	Hurt ();
		else
		{
			if (AggroLOS())
			{
				vel.y = 8;
				CancelMovement();
				Escape ();
			}
			
			else if (!Playing())
			{
				//20% chance to move
				if (Random.Range(0,5) == 1)	Patrol ();
				else
				{
					//stay here
					animState = AnimStateType.None;
					// Clearing animState first gets past the guard in PlayIdle, so the idle clip
					// restarts. The next 1-in-5 roll then waits until Playing() is false again.
					Idle ();
				}
			}
		}
	}
	
	/// <summary>
	/// Heads for the opposite side of startPos. With startPos.x = 0 and patrolRange 5, from x = -2
	/// it walks to 5, and from there back to -5, so patrols alternate between the two edges.
	/// </summary>
	public override void Patrol ()
	{		
		//Calculate a new point to go to
		if (trans.position.x < startPos.x)	MoveTo (startPos.x + patrolRange, walkSpeed);
		else								MoveTo (startPos.x - patrolRange, walkSpeed);
		
		//Setup clips and states
		PlayWalk ();
		SetState (StateType.Patrol);
	}
	
	public override void UpdatePatrol ()
	{
		if (hurtBy)	Hurt ();
		else
		{
			if (AggroLOS())
			{
				vel.y = 8;
				CancelMovement();
				Escape ();
			}
			
			else
			{
				//Smart AI
				if (intelligence == AIType.Smart && Random.Range(0,120) == 0)
				{
					// About once in 120 frames a Smart enemy may turn to the player (values 41 to
					// 99, 59 in 100). It then idles (39 in 100) or plans a new patrol. The wall
					// and movement check below still runs afterwards.
					if(Random.Range(0,100) > 40)	FacePlayer ();
					if(Random.Range(0,100) > 60)	Idle ();
					else							Patrol ();
				}
				
				if (wallCollision != 0 || !Moving())	Idle ();
			}
		}
	}
	
	public override void Escape ()
	{		
		PlayRun ();
		boredTime = 0;
		SetState (StateType.Escape);
	}
	
	public override void UpdateEscape ()
	{
		SayRandom (EnemySay.Combat);

		
		if (hurtBy)	Hurt ();
		else
		{			
			Aggro ();
			var aggroPos = AggroPos ();
			var dist = new Vector2 (Mathf.Abs(aggroPos.x - trans.position.x),Mathf.Abs(aggroPos.y - trans.position.y));
			
			//Safety
            
			if (wallCollision != 0)	MoveTo (startPos.x, runSpeed);

			else
			{
				// When leashed and more than patrolRange from startPos, it runs to a random point
				// between startPos.x and where it stands. For example, from x = 7 with startPos.x
				// = 0 and patrolRange 5 it picks a point in 0..7. The return skips all attack
				// logic this frame.
				if (leash)
				{
					if (trans.position.x > startPos.x + patrolRange)
					{
						MoveTo (Random.Range(startPos.x,trans.position.x), runSpeed);
						return;
					}
					
					if (trans.position.x < startPos.x - patrolRange)
					{
						MoveTo (Random.Range(startPos.x,trans.position.x), runSpeed);
						return;
					}
				}
				
				if (!Moving())
				{
										
					//Too close
					if (dist.x < 4)
					{
						FacePlayer ();
						// FacePlayer runs first so that -facing points away from the player. With
						// facing +1 at x = 10, the target lands between 6 and 8.
						MoveTo (trans.position.x + Random.Range(2f,4f) * -facing, runSpeed);
						return;
					}

					//In range
					else
					{
						if (attackTime < 0)
						{
							// Stupid enemies never shoot here; they only back off, exactly as they
							// do during the cooldown.
							if (intelligence != AIType.Stupid)
							{
								FacePlayer ();
								Attack1 ();
							}
							
							//Stupid AI
							else
							{							
								FacePlayer ();
								MoveTo (trans.position.x + Random.Range(2f,4f) * -facing, runSpeed);
							}
						}
						
						//Cooldown
						else
						{
							FacePlayer ();
							MoveTo (trans.position.x + Random.Range(2f,4f) * -facing, runSpeed);
						}
					}
				}
               
               //Dust	
               if (Mathf.Abs(vel.x) > 2)	SpawnDust ();				
			}
		}		
	}

	public override void MoveToLocation (float x)
	{
		MoveTo (x, runSpeed);
		PlayRun ();
		boredTime = 0;
		SetState (StateType.MoveToLocation);
	}
	
	public override void UpdateMoveToLocation ()
	{
	
		if (hurtBy)	Hurt ();
		else
		{
			//Dust	
            if (Mathf.Abs(vel.x) > 2)	SpawnDust ();			
			
			//Boredom
			boredTime = 0;
			
			//OOB
			if (leash)
			{
				if (trans.position.x > startPos.x + aggroRangeX) MoveTo (startPos.x,runSpeed);
				if (trans.position.x < startPos.x - aggroRangeX) MoveTo (startPos.x,runSpeed);
			}
			
			//At target location
			if (atTarget)	Escape ();
		}
	}
	
	public override void Attack1 ()
	{		
		PlayAttack1 ();
		boredTime = 0;
		SetState(StateType.Attack1);	
	}
	
	public override void UpdateAttack1 ()
	{		
		if (hurtBy)	Hurt ();
		else
		{
			Aggro ();
			var aggroPos = AggroPos ();
			var dist = new Vector2 (Mathf.Abs(aggroPos.x - trans.position.x),Mathf.Abs(aggroPos.y - trans.position.y));
			
			//Go away
			if (dist.x < 4)	Escape ();
			
			else
			{
				//Shooting is done
						
				if (!Playing())
				{
					//50% chance to idle
					if (Random.Range (0,100) < 50)	Escape ();	
					else							Idle ();
					// Set after the next state is chosen, giving a wait of 0.5 to 2 before Escape
					// may call Attack1 again.
					attackTime = Random.Range (0.5f,2f);
				}
			}
		}
	}
	
	public override void Shoot ()
	{
        flash = 0.8f;
		
		var pos = new Vector2 ();
		// This local vel holds the shot velocity and hides the body velocity field of the same
		// name for the rest of the method.
		var vel = new Vector2 ();
		
		if (facing < 0)
		{
			var localPos = shootTrans.localPosition;
			localPos.x = -Mathf.Abs(localPos.x);
			shootTrans.localPosition = localPos;
		}
		
		else
		{
			var localPos = shootTrans.localPosition;
			localPos.x = Mathf.Abs(localPos.x);
			shootTrans.localPosition = localPos;
		}
		// The shot direction is right times facing, rotated by the body's z tilt. With z = 0 and
		// facing -1 the shot moves at (-16, 0). The tilt angle is also handed to SpawnShiv.
		var dir = Quaternion.Euler (0,0,trans.eulerAngles.z) * (Vector3.right * facing);

		
		pos = shootTrans.position;
		vel = dir * 16;
        
        ParticleFX.script.SpawnShiv (pos,vel,trans.eulerAngles.z,cLight);	
        
	}
	
	public override void UpdateDead ()	{  PlayDead();  }

	public override void Alert ()
	{
		var aggroPos = new Vector3();
		var dist = new Vector2 (); 
		
		
		// Each enabled player is tested in turn. If both are within aggroRangeX and aggroRangeY,
		// Escape is entered twice and the second FacePosition decides the facing.
		if (Player.joeScript.enabled)
		{
			aggroPos = Player.joeScript.trans.position;
			dist = new Vector2 (Mathf.Abs(aggroPos.x - trans.position.x),Mathf.Abs(aggroPos.y - trans.position.y));
            if (dist.x < aggroRangeX && dist.y < aggroRangeY)
			{
				vel.y = 8;
				FacePosition (aggroPos.x);
				AggroLOS();
				Escape ();
			}
		}
		
		if (Player.jimScript.enabled)
		{
			aggroPos = Player.jimScript.trans.position;
			dist = new Vector2 (Mathf.Abs(aggroPos.x - trans.position.x),Mathf.Abs(aggroPos.y - trans.position.y));
			if (dist.x < aggroRangeX && dist.y < aggroRangeY)
			{
				print("spotted during idle");
				vel.y = 8;
				FacePosition (aggroPos.x);
				AggroLOS();
				Escape ();
			}
		}
	}
	
	public override void PlayIdle ()
	{
		if (animState != AnimStateType.Idle)
		{			
			animState = AnimStateType.Idle;
			anim.Play("Biker Mini Idle");
			anim.GetCurrentAnimation().speed = 1;
		}
	}
	
	public override void PlayWalk ()
	{
		if (animState != AnimStateType.Walk)
		{			
			animState = AnimStateType.Walk;
			// Walk and run share this clip and differ only in playback speed (0.7 against 1.5).
			// Their separate animState values let a switch between them take effect.
			anim.Play("Biker Mini Run");
			anim.GetCurrentAnimation().speed = 0.7f;
		}
	}
	
	public override void PlayRun ()
	{
		if (animState != AnimStateType.Run)
		{			
			animState = AnimStateType.Run;
			anim.Play("Biker Mini Run");
			anim.GetCurrentAnimation().speed = 1.5f;
		}
	}
	
	public override void PlayAttack1 ()
	{
		if (animState != AnimStateType.Attack1)
		{			
			animState = AnimStateType.Attack1;
			anim.Play("Biker Mini Shoot");
			anim.GetCurrentAnimation().speed = 1;
		}
	}
	
	public override void PlayHurt ()
	{
		if (animState != AnimStateType.Hurt)
		{			
			animState = AnimStateType.Hurt;
			anim.Play("Biker Mini Hurt");
			anim.GetCurrentAnimation().speed = 1.5f;
		}
	}
	
	public override void PlayDead ()
	{
		if (animState != AnimStateType.Dead)
		{
			// The animState guard means the death line and clip start only once, even though
			// UpdateDead calls this every frame.
			SayRandom (EnemySay.Dead);
			anim.Play("Biker Mini Death");
			animState = AnimStateType.Dead;
		}
	}
}
