/*
 * Drives a fast, two-health enemy through idle, patrol, chase, a lunging attack and death, with
 * Update dispatching each frame on state after the base AI bookkeeping. Chase picks its moves only
 * when the enemy has stopped and no pause is pending. The attack is a forced dash whose length,
 * speed and trigger range depend on intelligence. A sound plays on any frame where hurtPlayer is
 * set.
 */
using UnityEngine;

[System.Serializable]
public class BikerMedium : BaseAI {

	public override void Start () {
		script = this;
		SetupBaseAI ();
		cCollider.SetSize (0.55f, 0.92f);
		cCollider.SetOffset (cOffset.botCenter);
		starsOffset = new Vector3 (0.5f, 0.5f, -0.005f);
		
		type = EnemyType.BikerMedium;
		maxHealth = 2;
		walkSpeed = 1;
		// Running is four times walking speed, so chasing is much faster than patrolling.
		runSpeed = 4;
	}

	public override void Reset() {
		
		ResetBaseAI ();
		Idle ();

	}
	
	public override void Update() {
		UpdateBaseAI ();
		if (Game.paused)
			return;

		if (hurtBy)
			SayRandom (EnemySay.Hurt);

		switch (state) {
			
		case StateType.Idle:
			UpdateIdle();
			break;
		case StateType.Daze:
			UpdateDaze();
			break;
		case StateType.Patrol:
			UpdatePatrol();
			break;
		case StateType.Chase:
			UpdateChase();
			break;
		case StateType.Attack1:
			UpdateAttack1();
			break;
		case StateType.Dead:
			UpdateDead();
			break;
			
		}

		if (hurtPlayer)
			sound.PlaySound (2, trans.position);

		EndAI ();

	}

	
	public override void UpdateDaze () {
		
		PlayDaze ();
		if (stateTime <= 0)
			state = StateType.Patrol;
		
	}

	public override void Idle () {
		// Idle picks one of two idle clips. Choosing PlayIdle2 also sets a 5-second stateTime.
		if (Random.Range (0, 100) > 50)
			PlayIdle2 ();
		else
			PlayIdle1 ();
		SetState (StateType.Idle);
		CancelMovement ();
		
	}
	
	public override void UpdateIdle () {

		SayRandom (EnemySay.Idle);
		if (hurtBy)
			state = StateType.Chase;
		else {
			if (!Playing ())
				if (Random.Range (0, 100) > 50)
					PlayIdle2 ();
				else
					PlayIdle1 ();
			// While an idle clip is playing, aggro is checked with Aggro(); otherwise it is
			// checked with AggroLOS().
			if (Playing()) {
				if (Aggro ()) {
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
			if (stateTime <= 0) {
				if (trans.position.x < startPos.x)
					MoveTo (startPos.x + patrolRange, walkSpeed);
				else
					MoveTo (startPos.x - patrolRange, walkSpeed);
				PlayWalk ();
				state = StateType.Patrol;
			}
		}
		
	}
	
	
	public override void UpdatePatrol () {
		if (hurtBy) {
			if(!Stupid())
				state= StateType.Chase;
		}
		else {
			
			// There is a 1-in-120 chance per frame for Smart enemies. Unlike the heavy biker, Idle
			// here does not return, so the wall and aggro checks below still run this frame.
			if (intelligence == AIType.Smart && Random.Range (0, 120) == 0) {
				if (Random.Range (0, 100) > 40) {
					FacePlayer ();
					CancelMovement ();
				}
				if (Random.Range (0, 100) > 60)
					Idle ();
			}

			if (wallCollision != 0 || !Moving()) {
				StopPlaying();
				state = StateType.Idle;
				stateTime = 4;
				Idle();
			}
			else if (AggroLOS ()) {
				state = StateType.Chase;
				stateTime = -1;
			}
		}
	}
	
	public override void UpdateChase () {

		SayRandom (EnemySay.Combat);
		Vector3 aggroPos = AggroPos ();
		Vector2 dist = new Vector2 (Mathf.Abs (aggroPos.x - trans.position.x), Mathf.Abs (aggroPos.y - trans.position.y));
		
		
		if (dist.x > aggroRangeX || dist.y > aggroRangeY) {
			// This method only reads and zeroes boredTime. The chase is dropped for a 4-second
			// idle once boredTime exceeds 5 while the target is out of range.
			if(boredTime > 5) {
				StopPlaying();
				state = StateType.Idle;
				CancelMovement();
				stateTime = 4;
				Idle();
				return;
			}
		}
		else
			boredTime = 0;

		// Wall Collision?
		if (wallCollision != 0 && stateTime <= 0) {
			// On a wall with no pause pending, there is a 5% chance to stop for 4 seconds;
			// otherwise the enemy backs off 2 to 5 units away from the wall.
			if(Random.Range (0,100) < 5) {
				PlayIdle1();
				CancelMovement();
				stateTime = 4;
				return;
			}

			MoveTo(trans.position.x + Random.Range (2, 6) * -wallCollision, runSpeed);
			PlayRun();
		}

		// Chase or Attack?
		if (!Moving () && stateTime <= 0) {
			// Once stopped, a target more than 4 units above or below gives a 10% chance to pause.
			// More than 2 units off vertically, the enemy runs to within -3 to 2 of the target's
			// x; otherwise it runs to within half a unit.
			if (dist.y > 4 && Random.Range (0, 100) < 10) {
				PlayIdle1();
				CancelMovement();
				stateTime = 4;
			}
			else if (dist.y > 2) {
				MoveTo (aggroPos.x + Random.Range (-3, 3), runSpeed);
				PlayRun ();
			}
			else {
				MoveTo (aggroPos.x + Random.Range (-0.5f, 0.5f), runSpeed);
				PlayRun ();
			}
		}
		else {
			// Average enemies lunge 2 units ahead at speed 5 from within 1.2 units. Smart enemies
			// lunge 4 units ahead at speed 8 from within 4 units, but need a tighter 0.5 vertical
			// gap. Otherwise fast movement kicks up dust.
			if (intelligence == AIType.Average && attackTime <= 0 && stateTime <= 0 && dist.x < 1.2f && dist.y < 1) {
				FacePlayer ();
				MoveTo (trans.position.x + 2 * Mathf.Sign (sprite.scale.x), 5);
				state = StateType.Attack1;
				stateTime = -1;
			}
			else if (intelligence == AIType.Smart && attackTime <= 0 && stateTime <= 0 && dist.x < 4 && dist.y < 0.5f) {
				FacePlayer ();
				MoveTo (trans.position.x + 4 * Mathf.Sign (sprite.scale.x), 8);
				state = StateType.Attack1;
				stateTime = -1;
			}
			else if(Mathf.Abs (vel.x) > 2)
				SpawnDust();

		}

	}

	public override void UpdateAttack1 () {
		
		PlayAttack1 ();
		// When the clip ends the cooldown is set at the bottom: a fixed 1.8 for Smart, or 0.5 to 2
		// for others. This overrides the 1.8 set in the Stupid branch.
		if (!Playing ()) {
			if (intelligence != AIType.Stupid) {
				state = StateType.Chase;
				if (Random.Range (0, 100) < 80) {
					MoveTo (trans.position.x + Random.Range (-3, 3), runSpeed);
					PlayRun ();
				}
				else
					PlayIdle1 ();
			}
			else {
				StopPlaying ();
				attackTime = 1.8f;
				state = StateType.Idle;
				Idle();
			}

			if(intelligence == AIType.Smart)
				attackTime = 1.8f;
			else
				attackTime = Random.Range (0.5f, 2);
		}
		else
		if(intelligence == AIType.Smart)
			SpawnDust();
	}
	
	public override void UpdateDead () {
		
		PlayDead ();
		
	}

	public override void PlayIdle1() {
		
		// Both idle clips share AnimStateType.Idle, so while either is playing a call to the other
		// does nothing.
		if (animState != AnimStateType.Idle) {
			animState = AnimStateType.Idle;
			anim.Play("Biker Medium Idle 1");
			anim.GetCurrentAnimation().speed = 0.5f;
		}
		
	}
	
	public override void PlayIdle2() {
		
		if (animState != AnimStateType.Idle) {
			animState = AnimStateType.Idle;
			anim.Play("Biker Medium Idle 2");
			anim.GetCurrentAnimation().speed = 1;
			// The 5-second stateTime is set only when this clip starts, and it holds the enemy in
			// idle longer.
			stateTime = 5;
		}
		
	}	

	public override void PlayWalk() {
		
		if (animState != AnimStateType.Walk) {
			animState = AnimStateType.Walk;
			// Walk and run share one clip, played at 0.8 and 1.8 speed respectively.
			anim.Play("Biker Medium Run");
			anim.GetCurrentAnimation().speed = 0.8f;
		}
		
	}

	public override void PlayRun() {
		
		if (animState != AnimStateType.Run) {
			animState = AnimStateType.Run;
			anim.Play("Biker Medium Run");
			anim.GetCurrentAnimation().speed = 1.8f;
		}
		
	}


	public override void PlayAttack1() {

		if (animState != AnimStateType.Attack1) {
			// The attack sound and the 10% chance of a line happen once per attack, when the clip
			// starts.
			if(Random.Range (0, 100) < 10)
				Say (15, 2);
			sound.PlaySound(1, trans.position);
			animState = AnimStateType.Attack1;
			anim.Play ("Biker Medium Attack");
			anim.GetCurrentAnimation().speed = 1;
		}

	}


	public override void PlayDaze() {
		
		if (animState != AnimStateType.Hurt) {
			animState = AnimStateType.Hurt;
			anim.Play ("Biker Medium Hurt");
			anim.GetCurrentAnimation().speed = 1.5f;
		}
		
	}

	public override void PlayDead() {
		
		if (animState != AnimStateType.Dead) {
			SayRandom (EnemySay.Dead);
			anim.Play ("Biker Medium Death");
			animState = AnimStateType.Dead;
		}

	}


}
