/*
 * Drives a small melee enemy as a per-frame state machine on top of BaseAI. Start sizes the
 * collider and sets health and speeds. Update runs the base update, then calls one UpdateX method
 * chosen by state, then calls EndAI. Idle and Patrol wander around startPos until aggro fires, and
 * Chase closes on AggroPos and picks an attack by intelligence. Attack1 and Attack2 play their
 * clip and hand back to Chase or Idle when it ends. stateTime and attackTime are compared against
 * zero to gate each decision. The Play methods restart a clip only when animState changes, so
 * calling them every frame is harmless.
 */
using UnityEngine;

[System.Serializable]
public class MafiaSmall : BaseAI
{
	public override void Start()
	{
		script = this;
		
		SetupBaseAI();
		
		cCollider.SetSize(0.6f, 0.5f);
		cCollider.SetOffset(cOffset.botCenter);
		starsOffset = new Vector3(0, 0.5f, -0.005f);
		
		type = EnemyType.MafiaSmall;
		
		maxHealth = 2;
		
		walkSpeed = 1.5f;
		runSpeed = 4;
	}

	public override void Reset()
	{
		ResetBaseAI();
		Idle();
	}
	
	public override void Update() 
	{
		UpdateBaseAI();
		// UpdateBaseAI still runs while paused; everything below it is skipped.
		if (Game.paused) return;
		
		if (hurtBy) {
			SayRandom(EnemySay.Hurt);
		}

		switch (state) {
		case StateType.Idle: 					UpdateIdle(); break;
		case StateType.Daze: 					UpdateDaze(); break;
		case StateType.Patrol:					UpdatePatrol(); break;
		case StateType.Chase:					UpdateChase(); break;
		case StateType.Attack1:					UpdateAttack1(); break;
		case StateType.Attack2:					UpdateAttack2(); break;
		case StateType.Dead:					UpdateDead(); break;
		}

		if (hurtPlayer) {
			sound.PlaySound("Mafia", trans.position);
		}

		EndAI();
	}

	public override void UpdateDaze()
	{
		PlayDaze();
		// Patrol is entered without a new move target here, so if nothing is moving the enemy,
		// UpdatePatrol drops straight back to Idle.
		if (stateTime < 0) {
			state = StateType.Patrol;
		}
	}

	public override void Idle()
	{
		// The integer Range gives 0..99, so values above 50 (51..99) pick Idle2 49 times in 100.
		if (Random.Range(0, 100) > 50) {
			PlayIdle2();
		}
		else {
			PlayIdle1();
		}
		
		SetState(StateType.Idle);
		CancelMovement();
	}
	
	public override void UpdateIdle()
	{
		SayRandom(EnemySay.Idle);
		
		// Hurt
		if (hurtBy) {
			state = StateType.Chase;
		}
		else {
			// When the idle clip finishes, this re-rolls one. Both clips share AnimStateType.Idle,
			// though, so if animState is already Idle nothing restarts and Playing() stays false.
			if (!Playing()) {
				if (Random.Range(0, 100) > 50) {
					PlayIdle2();
				}
				else {
					PlayIdle1();
				}
			}
			
			// Plain Aggro is checked while a clip plays, and the line-of-sight check only when
			// nothing plays. stateTime is set to -1 so Chase may act on its first frame.
			if (Playing()) {
				if (Aggro()) {
					state = StateType.Chase;
					stateTime = -1;
					return;
				}
			}
			else if (AggroLOS()) {
				state = StateType.Chase;
				stateTime = -1;
				return;
			}
			
			// When the idle timer runs out, the enemy walks to the far side of startPos. For
			// example, with startPos.x 10 and patrolRange 3, from x 8 it targets 13, and from x 11
			// it targets 7.
			if (stateTime < 0) {
				if (trans.position.x < startPos.x) {
					MoveTo(startPos.x + patrolRange, walkSpeed);
				} 
				else {
					MoveTo(startPos.x - patrolRange, walkSpeed);
				}
				
				PlayWalk();
				state = StateType.Patrol;
			}
		}
	}
	
	public override void UpdatePatrol()
	{
		// Hurt
		if (hurtBy) {
			// Dumb enemies like to give up
			if (!Stupid()) {
				state = StateType.Chase;
			}
		}
		else {
			// Look around if smart (sometimes)
			if (intelligence == AIType.Smart) {
				// There is a 1 in 120 chance per frame. Then there is a 59 in 100 chance (41..99)
				// to stop and face the player and, independently, a 39 in 100 chance (61..99) to
				// go Idle.
				if (Random.Range(0, 120) == 0) {
					if (Random.Range(0, 100) > 40) {
						FacePlayer();
						CancelMovement();
					}
					if (Random.Range(0, 100) > 60) {
						Idle();
					}
				}
			}

			// Wall collision -> Back to idle
			if (wallCollision != 0 || !Moving()) {
				StopPlaying();
				state = StateType.Idle;
				stateTime = 4;
				Idle();
			}
			else if (AggroLOS()) {
				state = StateType.Chase;
				stateTime = -1;
			}
		}
	}

	public override void UpdateChase()
	{
		SayRandom(EnemySay.Combat);

		Vector3 aggroPos = AggroPos();
		Vector2 targetDistance = new Vector2(Mathf.Abs(aggroPos.x - trans.position.x), Mathf.Abs(aggroPos.y - trans.position.y));
		
		// Boredom only ends the chase while the target is outside the aggro box; inside it,
		// boredTime is zeroed every frame.
		if (targetDistance.x > aggroRangeX || targetDistance.y > aggroRangeY) {
			// Take a break if far from player for a while
			if (boredTime > 5) {
				StopPlaying();
				state = StateType.Idle;
				CancelMovement();
				stateTime = 4;
				Idle();
				return;
			}
		}
		else {
			// Updated boredTime since player is close
			boredTime = 0;
		}
		
		// Run around wall collision
		if (wallCollision != 0) {
			if (stateTime < 0) {
				// There is a 5 in 100 chance to stand still with stateTime 4 instead of running
				// away from the wall.
				if (Random.Range(0, 100) < 5) {
					PlayIdle1();
					CancelMovement();
					stateTime = 4;
					return;
				}
			
				// Range(2, 6) on ints gives 2..5, moved opposite to wallCollision's sign. For
				// example, with wallCollision 1 at x 10, the target is 5..8.
				MoveTo(trans.position.x + Random.Range(2, 6) * -wallCollision, runSpeed);
				PlayRun();
			}
		}

		// Stopped moving, do something
		if (!Moving() && stateTime < 0) {
			// With a vertical gap over 4, there is a 10 in 100 chance to wait. A gap over 2
			// scatters the target by an int in -3..2, and otherwise by a float within ±0.5.
			if (targetDistance.y > 4 && Random.Range(0, 100) < 10) {
				PlayIdle1();
				CancelMovement();
				stateTime = 4;
			}
			else if (targetDistance.y > 2) {
				MoveTo(aggroPos.x + Random.Range(-3, 3), runSpeed);
				PlayRun();
			}
			else {
				MoveTo(aggroPos.x + Random.Range(-0.5f, 0.5f), runSpeed);
				PlayRun();
			}
		}
		else if (intelligence == AIType.Average && attackTime < 0 && stateTime < 0 && targetDistance.x < 1.2f && targetDistance.y < 1) {
			// Average
			FacePlayer();
			// An Average enemy lunges 2 units toward the sign of sprite.scale.x at speed 5, only
			// within 1.2 horizontally and 1 vertically and with both timers below zero.
			MoveTo(trans.position.x + 2 * Mathf.Sign(sprite.scale.x), 5);
			state = StateType.Attack1;
			stateTime = -1;
		}
		else {
			// Smart AI strategy
			if (intelligence == AIType.Smart && attackTime < 0 && stateTime < 0) {
				// Close in
				if (targetDistance.x < 4 && targetDistance.y < 0.5f) {
					FacePlayer();
					// A Smart enemy lunges from up to 4 units away, covering 4 units at speed 8.
					MoveTo(trans.position.x + 4 * Mathf.Sign(sprite.scale.x), 8);
					state = StateType.Attack1;
					stateTime = -1;
					return;
				}
				// Jump up
				else if (targetDistance.x < 2 && targetDistance.y > 0.5f && targetDistance.y < 5) {
					if (aggroPos.y > trans.position.y) {
						FacePlayer();
						CancelMovement();
						// The jump only happens when the player is higher; vel.y 14 launches it
						// into the uppercut state.
						vel.y = 14;
						state = StateType.Attack2;
						stateTime = -1;
						return;
					}
				}
			}
			
			if (Mathf.Abs(vel.x) > 2) {
				SpawnDust();
			}
		}
	}
	
	public override void UpdateAttack1()
	{
		PlayAttack1();

		// Everything below waits for the hit clip to finish.
		if (!Playing()) {
			// Go back to attacking if not stupid (needs to wait for attack times in this case)
			if (intelligence != AIType.Stupid) {
				state = StateType.Chase;
				
				// With an 80 in 100 chance (0..79), it runs to an int offset in -3..2; otherwise
				// it idles while back in Chase.
				if (Random.Range(0, 100) < 80) {
					MoveTo(trans.position.x + Random.Range(-3, 3), runSpeed);
					PlayRun();
				}
				else {
					PlayIdle1();
				}
			}
			else {
				StopPlaying();
				attackTime = 1.8f;
				state = StateType.Idle;
				Idle();
			}

			// Attack again if smart; Stupid keeps the 1.8 set in its branch above
			if (intelligence == AIType.Smart) {
				attackTime = 1.8f;
			} else if (intelligence != AIType.Stupid) {
				// Average gets a random cooldown from 0.5 to 2.0.
				attackTime = Random.Range(0.5f, 2.0f);
			}
		} else {
			if (intelligence == AIType.Smart) {
				SpawnDust();
			}
		}
	}
	
	public override void UpdateAttack2()
	{
		FacePlayer();
		PlayAttack2();
	
		// Was attacking
		if (!Playing()) {
			// Back to attacking
			state = StateType.Chase;
			attackTime = Random.Range(0.5f, 2.0f);
			
			if (Random.Range(0, 100) < 80) {
				MoveTo(trans.position.x + Random.Range(-3, 3), runSpeed);
				PlayRun();
			}
			else if (Random.Range(0, 100) < 50) {
				PlayIdle1();
				stateTime = 4;
			}
			else {
				PlayIdle2();
				stateTime = 4;
			}
		}
	}

	public override void UpdateDead()
	{
		PlayDead();
	}

	public override void PlayIdle1()
	{
		// PlayIdle1 and PlayIdle2 share AnimStateType.Idle, so neither replaces the other clip
		// once idling.
		if (animState != AnimStateType.Idle) {
			animState = AnimStateType.Idle;
			anim.Play("A_MafiaSmall_Idle01");
			anim.GetCurrentAnimation().speed = 1;
		}
	}
	
	public override void PlayIdle2()
	{
		if (animState != AnimStateType.Idle) {
			animState = AnimStateType.Idle;
			anim.Play("A_MafiaSmall_Idle02");
			anim.GetCurrentAnimation().speed = 1;
		}
	}
	
	public override void PlayWalk()
	{
		if (animState != AnimStateType.Walk) {
			animState = AnimStateType.Walk;
			anim.Play("A_MafiaSmall_Walk");
			anim.GetCurrentAnimation().speed = 1.5f;
		}
	}
	
	public override void PlayRun()
	{
		if (animState != AnimStateType.Run) {
			animState = AnimStateType.Run;
			anim.Play("A_MafiaSmall_Run");
			anim.GetCurrentAnimation().speed = 1.5f;
		}
	}
	
	public override void PlaySkid()
	{
		if (animState != AnimStateType.Skid) {
			animState = AnimStateType.Skid;
			anim.Play("A_MafiaSmall_Skid");
			anim.GetCurrentAnimation().speed = 1;
		}
	}
	
	public override void PlayAttack1()
	{
		if (animState != AnimStateType.Attack1) {
			if (Random.Range(0, 100) < 10) {
				Say(EnemySay.Attack1, 2);
			}
			
			sound.PlaySound("EnemyAttack", trans.position);
			
			animState = AnimStateType.Attack1;
			anim.Play("A_MafiaSmall_Hit");
			anim.GetCurrentAnimation().speed = 1.0f;
		}
	}
	
	public override void PlayAttack2()
	{
		if (animState != AnimStateType.Attack2) {
			if (Random.Range(0, 100) < 10) {
				Say(EnemySay.Attack2, 2);
			}
			
			sound.PlaySound("EnemyAttack", trans.position);
			
			animState = AnimStateType.Attack2;
			anim.Play("A_MafiaSmall_Uppercut");
			anim.GetCurrentAnimation().speed = 1.5f;
			
			// Immunity is granted once, when the uppercut starts.
			immuneTime = 0.25f;
		}
	}

	public override void PlayDaze()
	{
		// Uses the Hurt anim state, as the bikers' daze does, so PlayRun after a daze restarts the
		// run.
		if (animState != AnimStateType.Hurt) {
			animState = AnimStateType.Hurt;
			anim.Play("A_MafiaSmall_Daze");
			anim.GetCurrentAnimation().speed = 1.5f;
		}
	}

	public override void PlayDead()
	{
		// The death line and clip fire only once; the clip keeps whatever speed the animator sets.
		if (animState != AnimStateType.Dead) {
			SayRandom(EnemySay.Dead);
			
			anim.Play("A_MafiaSmall_Death");
			animState = AnimStateType.Dead;
		}
	}
}
