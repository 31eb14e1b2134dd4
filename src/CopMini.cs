/*
 * A small cop enemy run as a per-frame state machine on top of BaseAI. Update runs the base logic,
 * then calls the handler for the current state, then EndAI. Each entry method such as Idle,
 * Patrol, Escape, Attack1 or Hurt plays a clip, sets the state and starts or cancels movement. The
 * matching update handler checks hurtBy first and then picks the next state. Once it spots a
 * player it hops and enters Escape, keeping its distance and shooting through Attack1 when
 * attackTime drops below zero.
 */
using UnityEngine;

[System.Serializable]
public class CopMini : BaseAI
{	
	/// <summary>
	/// Child object made in Start that serves as the muzzle point; Shoot mirrors its local x to the
	/// side the cop faces.
	/// </summary>
	GameObject shootObj;
	Transform shootTrans;

	public override void Start()
	{
		script = this;
		SetupBaseAI();

		cCollider.SetSize( 0.6f, 0.5f );
		cCollider.SetOffset( cOffset.botCenter );
		
		starsOffset = new Vector3( 0.5f, 0.6f, -0.005f );
		
		type = EnemyType.CopMini;
		maxHealth = 1;
		
		// Intelligence only tunes speeds here, e.g. Smart walks at 1.25 and runs at 4; any other
		// value leaves both untouched by this method.
		if( intelligence == AIType.Stupid )
		{
			walkSpeed = 0.8f;
			runSpeed  = 3;
		}
		
		if( intelligence == AIType.Average )
		{
			walkSpeed = 1.0f;
			runSpeed  = 3;
		}
		
		if( intelligence == AIType.Smart )
		{
			walkSpeed = 1.25f;
			runSpeed  = 4;
		}

		// Parented to trans so the muzzle follows the cop; (0.72, 0.78) is its offset before Shoot
		// mirrors x.
		shootObj       = new GameObject();
		shootTrans     = shootObj.transform;
		shootTrans.parent        = trans;
		shootTrans.localPosition = new Vector3( 0.72f, 0.78f );
		
		// Shifts the cop 0.005 along z once per Start call, so each call moves it again.
		Vector3 pos = trans.position;
		pos.z -= 0.005f;
		trans.position = pos;
	}
	
	public override void Reset()
	{
		ResetBaseAI();
		Idle();
	}
	
	public override void Update()
	{
		// The base update runs even while paused; only the state logic below is skipped.
		UpdateBaseAI();
		if( Game.paused )
			return;
		
		// Only these seven states have handlers; any other state gets just the base update and
		// EndAI.
		switch( state )
		{
			case StateType.Idle:       UpdateIdle();      break;
			case StateType.Hurt:       UpdateHurt();      break;
			case StateType.Patrol:     UpdatePatrol();    break;
			case StateType.Escape:     UpdateEscape();    break;
			case StateType.Attack1:    UpdateAttack1();   break;
			case StateType.MoveToLocation: UpdateMoveToLocation(); break;
			case StateType.Dead:       UpdateDead();      break;
		}
		EndAI();
	}
	
	public override void Hurt()
	{
		boredTime  = 0;
		// With attackTime at 1, Escape cannot choose Attack1 until attackTime falls below zero.
		attackTime = 1;
		PlayHurt();
		SetState( StateType.Hurt );
		CancelMovement();
	}
	
	public override void UpdateHurt()
	{
		// The hurt clip plays out fully, then the cop flees instead of returning to Idle.
		if( !Playing() )
			Escape();
	}
	
	public override void Idle()
	{
		PlayIdle();
		SetState( StateType.Idle );
		CancelMovement();
	}
	
	public override void UpdateIdle()
	{
		SayRandom( EnemySay.Idle );
		
		// Being hit takes priority over spotting a player in every update handler.
		if( hurtBy )
			Hurt();
		else if( AggroLOS() )
		{
			// A startled hop upward on sighting, followed by fleeing.
			vel.y = 8;
			CancelMovement();
			Escape();
		}
		else if( !Playing() )
			Patrol();
	}
	
	public override void Patrol()
	{
		// Heads to the far side of startPos, e.g. start 10, range 3, standing at x 9 gives a
		// target of 13.
		if( trans.position.x < startPos.x )
			MoveTo( startPos.x + patrolRange, walkSpeed );	
		else
			MoveTo( startPos.x - patrolRange, walkSpeed );	
		PlayWalk();
		SetState( StateType.Patrol );	
	}
	
	public override void UpdatePatrol()
	{
		if( hurtBy )
			Hurt();
		else if( AggroLOS() )
		{
			vel.y = 8;
			CancelMovement();
			Escape();
		}
		else
		{
			// Smart cops act on roughly 1 frame in 120: they face the player 59% of the time, then
			// go Idle 39% of the time or restart Patrol otherwise.
			if( intelligence == AIType.Smart &&
				Random.Range( 0, 120 ) == 0 )
			{
				if( Random.Range( 0, 100 ) > 40 )
					FacePlayer();
				if( Random.Range( 0, 100 ) > 60 )
					Idle();
				else
					Patrol();
			}
			
			// A wall hit or a finished move drops into Idle, which starts Patrol again once
			// Playing() reports false.
			if( wallCollision != 0 || !Moving() )
				Idle();
		}
	}
	
	public override void Escape()
	{
		PlayRun();
		boredTime = 0;
		SetState( StateType.Escape );
	}
	
	public override void UpdateEscape()
	{
		SayRandom( EnemySay.Combat );
		
		if( hurtBy )
			Hurt();
		else
		{
			Aggro();
			var aggroPos  = AggroPos();
	
			// Per-axis absolute distances; only x is used below.
			Vector2 diffPlayerPos = new Vector2( Mathf.Abs(aggroPos.x - trans.position.x), Mathf.Abs(aggroPos.y - trans.position.y) );
			
			if( wallCollision != 0 )
				MoveTo( startPos.x, runSpeed );
			else
			{
				
				// When leashed and outside startPos ± patrolRange, it runs to a random x between
				// start and its current x, e.g. start 0, range 5, at 8 gives a target in 0..8. The
				// return skips the rest of the frame.
				if( leash )
				{
					if( trans.position.x > startPos.x + patrolRange )
					{
						MoveTo( Random.Range(startPos.x,trans.position.x), runSpeed );
						return;
					}
					else if( trans.position.x < startPos.x - patrolRange )
					{
						MoveTo( Random.Range(startPos.x,trans.position.x), runSpeed );
						return;
					}
				}
	
				// Decides only once the last move has ended. Within 4 units it runs 2–4 units away
				// from the player, since it first faces the player and then uses -facing. Farther
				// away it shoots if attackTime < 0, or repositions the same way otherwise.
				if( !Moving() )
				{
					if( diffPlayerPos.x < 4 )
					{
						FacePlayer();
						MoveTo( trans.position.x + Random.Range(2f,4f)*-facing, runSpeed );
						return;
					}
					else if( attackTime < 0 )
					{
						FacePlayer();
						Attack1();
					}
					else
					{
						FacePlayer();					
						MoveTo( trans.position.x + Random.Range(2f,4f)*-facing, runSpeed );
					}
				}
	
				// Dust is spawned only while horizontal speed exceeds 2.
				if( Mathf.Abs(vel.x) > 2 )
					SpawnDust();
				
			}
		}

	}
	
	public override void MoveToLocation( float x )
	{
		MoveTo( x, runSpeed );
		PlayRun();
		boredTime = 0;
		SetState( StateType.MoveToLocation );
	}
	
	public override void UpdateMoveToLocation()
	{
		if( hurtBy )
			Hurt();
		else
		{
			if( Mathf.Abs(vel.x) > 2 )
				SpawnDust();
	
			boredTime = 0;
			// Here the leash bound is aggroRangeX instead of patrolRange, and it sends the cop
			// straight back to startPos.
			if( leash )
			{
				if( trans.position.x > startPos.x + aggroRangeX )
					MoveTo( startPos.x, runSpeed );
				if( trans.position.x < startPos.x - aggroRangeX )
					MoveTo( startPos.x, runSpeed );
			}
			// On arrival it switches to Escape to resume combat.
			if( atTarget )
				Escape();
		}
	}
	
	public override void Attack1()
	{
		PlayAttack1();
		boredTime = 0;
		SetState( StateType.Attack1 );
	}
	
	public override void UpdateAttack1()
	{
		if( hurtBy )
			Hurt();
		else
		{
			Aggro();
			var aggroPos  = AggroPos();
	
			Vector2 diffPlayerPos = new Vector2( Mathf.Abs(aggroPos.x - trans.position.x), Mathf.Abs(aggroPos.y - trans.position.y) );

			// A player closing within 4 units cuts the shot short and sends the cop into Escape.
			if( diffPlayerPos.x < 4 )
				Escape();
			else if( !Playing() )
			{
				if( Random.Range(0,100) < 50 )
					Escape();
				else
					Idle();
				// Sets the wait before the next shot to a random 0.5–2.0.
				attackTime = Random.Range( 0.5f, 2.0f );
			}
		}
	}
	
	public override void Shoot()
	{
		flash = 0.8f;
		
		Vector3 localPos = shootTrans.localPosition;
		// Taking the absolute value and applying facing's sign keeps the muzzle on the facing
		// side, even across repeated calls.
		if( facing < 0 )
			localPos.x = -Mathf.Abs(localPos.x);
		else
			localPos.x =  Mathf.Abs(localPos.x);
		shootTrans.localPosition = localPos;

		Vector2 spawnPos = shootTrans.position;
		// Fires along facing, rotated by the body's z tilt, at speed 16.
		Vector3 dir    = Quaternion.Euler( 0, 0, trans.eulerAngles.z ) * (Vector3.right*facing);                         
		
		ParticleFX.script.SpawnBullet( spawnPos, dir*16, trans.eulerAngles.z, cLight );
	}
	
	public override void UpdateDead()
	{
		PlayDead();
	}
	
	public override void Alert()
	{
		Vector3 aggroPos = Vector3.zero;
		Vector2 diffAggroPos = Vector2.zero;
		
		// The two player characters are checked separately, so if both are in range the hop and
		// Escape run twice.
		if( Player.joeScript.enabled )
		{
			aggroPos = Player.joeScript.trans.position;
			diffAggroPos = new Vector2( Mathf.Abs(aggroPos.x - trans.position.x), Mathf.Abs(aggroPos.y - trans.position.y) );
			if( diffAggroPos.x < aggroRangeX &&
				diffAggroPos.y < aggroRangeY )
			{
				vel.y = 8;
				FacePosition( aggroPos.x );
				AggroLOS();
				Escape();
			}
		}
		
		if( Player.jimScript.enabled )
		{
			aggroPos = Player.jimScript.trans.position;
			diffAggroPos = new Vector2( Mathf.Abs(aggroPos.x - trans.position.x), Mathf.Abs(aggroPos.y - trans.position.y) );
			if( diffAggroPos.x < aggroRangeX &&
				diffAggroPos.y < aggroRangeY )
			{
				print("spotted during idle");
				vel.y = 8;
				FacePosition( aggroPos.x );
				AggroLOS();
				Escape();
			}
		}
	}
	
	public override void PlayIdle()
	{
		// Each Play method checks animState first, so calling it every frame does not restart the
		// clip.
		if( animState != AnimStateType.Idle )
		{
			animState = AnimStateType.Idle;
			anim.Play("A_Cop_Idle");
			anim.GetCurrentAnimation().speed = 1.0f;
		}
	}
	
	public override void PlayWalk()
	{
		if( animState != AnimStateType.Walk )
		{
			animState = AnimStateType.Walk;
			// Walk reuses the run clip at 0.7 speed; PlayRun plays it at 1.5.
			anim.Play("A_Cop_Run");
			anim.GetCurrentAnimation().speed = 0.7f;
		}
	}
	
	public override void PlayRun()
	{
		if( animState != AnimStateType.Run )
		{
			animState = AnimStateType.Run;
			anim.Play("A_Cop_Run");
			anim.GetCurrentAnimation().speed = 1.5f;
		}
	}
	
	public override void PlayAttack1()
	{
		if( animState != AnimStateType.Attack1 )
		{
			animState = AnimStateType.Attack1;
			anim.Play("A_Cop_Shoot");
			anim.GetCurrentAnimation().speed = 1.0f;
		}
	}
	
	public override void PlayHurt()
	{
		if( animState != AnimStateType.Hurt )
		{
			animState = AnimStateType.Hurt;
			anim.Play("A_Cop_Hurt");
			anim.GetCurrentAnimation().speed = 1.5f;
		}
	}
	
	public override void PlayDead()
	{
		if( animState != AnimStateType.Dead )
		{
			// The death line is said once, because animState becomes Dead right after.
			SayRandom( EnemySay.Dead );
			anim.Play("A_Cop_Death");
			animState = AnimStateType.Dead;
		}
	}
}
