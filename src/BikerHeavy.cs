/*
 * Drives a slow, three-health enemy through idle, patrol, chase, a ground-slam attack and death.
 * Each frame, Update runs the base AI bookkeeping and then dispatches on state to one UpdateX
 * method. Earthquake only arms a pending shockwave, and Update launches it through
 * ExecuteEarthquake once the enemy is grounded. UpdateEarthquake then repeats on a timer, walking
 * a point forward along the platforms, shaking the camera and hurting any enabled player standing
 * near it. allowEarthquake blocks a new shockwave until the current one ends or finds no ground.
 */
using UnityEngine;

[System.Serializable]
public class BikerHeavy : BaseAI {

	public bool allowVibrate = true;

		public override void Start () {
		script = this;
		SetupBaseAI ();
		cCollider.SetSize (1, 1.1f);
		cCollider.SetOffset (cOffset.botCenter);
		starsOffset = new Vector3 (0.15f, 1.6f, -0.005f);

		type = EnemyType.BikerHeavy;
		maxHealth = 3;
		walkSpeed = 0.7f;
		// Walk and run speeds are equal, so patrolling and chasing cover ground at the same pace.
		runSpeed = 0.7f;

	
	}

	public override void Reset() {

		ResetBaseAI ();
		Idle ();
		// Clears any shockwave still in progress, so a reset enemy can slam again and no earlier
		// UpdateEarthquake repeat keeps firing.
		allowEarthquake = true;
		executeEarthquake = false;
		CancelInvoke("UpdateEarthquake");

	}
	
	public override void Update() {
		UpdateBaseAI ();
		// The pause check comes after UpdateBaseAI, so base bookkeeping still runs while paused
		// but no state logic does.
		if (Game.paused)
			return;

		if (hurtBy)
			SayRandom (EnemySay.Hurt);

		// A stomp armed in mid-air waits here until landing, and the flag is cleared before
		// launching so each stomp fires once.
		if (executeEarthquake) {
			if(grounded) {
				executeEarthquake = false;
				ExecuteEarthquake();
			}
		}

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
		case StateType.Attack2:
			UpdateAttack2();
			break;
		case StateType.Dead:
			UpdateDead();
			break;

		}

		EndAI ();

	}

	public override void UpdateDaze () {

		PlayDaze ();
		// When the daze timer runs out the enemy goes straight to Patrol without a new MoveTo
		// being issued.
		if (stateTime <= 0)
			state = StateType.Patrol;

	}

	public override void Idle () {

		PlayIdle1 ();
		SetState (StateType.Idle);
		CancelMovement ();

	}
	
	public override void UpdateIdle () {

		SayRandom (EnemySay.Idle);
		if (!Playing ())
			PlayIdle1 ();

		if (hurtBy) {
			if(!Stupid())
				state = StateType.Chase;
		}
		else if (AggroLOS ()) {
			state = StateType.Chase;
			// A stateTime of -1 lets chase act on its first frame, because its moves are gated on
			// stateTime <= 0.
			stateTime = -1;
		}
		else if (stateTime <= 0) {
			// Heads for the patrol end on the far side of startPos: with startPos.x 10 and
			// patrolRange 3, from x 8 it walks to 13, and from x 12 it walks to 7.
			if (trans.position.x < startPos.x)
				MoveTo (startPos.x + patrolRange, walkSpeed);
			else
				MoveTo (startPos.x - patrolRange, walkSpeed);
			PlayWalk ();
			state = StateType.Patrol;
		}

	}


	public override void UpdatePatrol () {

		if (hurtBy)
			state= StateType.Chase;
		else {

			// Smart enemies get a 1-in-180 chance per frame to break patrol. In that case there is
			// a 59% chance to face the player and stop, and a separate 39% chance to drop into
			// Idle.
			if (intelligence == AIType.Smart && Random.Range (0, 180) == 0) {
				if (Random.Range (0, 100) > 40) {
					FacePlayer ();
					CancelMovement ();
				}
				if (Random.Range (0, 100) > 60) {
					Idle ();
					return;
				}
			}

			if (wallCollision != 0 || !Moving ()) {
				StopPlaying ();
				state = StateType.Idle;
				stateTime = 4;
				Idle ();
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
		float r;


		if (dist.x > aggroRangeX || dist.y > aggroRangeY) {
			// Boredom only accumulates, in seconds, while the target is outside the aggro box.
			// More than 5 seconds out of range ends the chase with a 3-second idle.
			boredTime = boredTime + 1 * Engine.dt;
			if(boredTime > 5) {
				StopPlaying();
				CancelMovement();
				state = StateType.Idle;
				stateTime = 3;
				Idle();
				return;
			}
		}
		else
			boredTime = 0;

		// Wall Collision?
		if (wallCollision != 0) {
			// There is a 15% chance to stand still for 2 seconds. Otherwise the enemy backs off 2
			// to 5 units away from the wall; with wallCollision 1 and a roll of 3, it runs to x
			// minus 3.
			r = Random.Range (0, 100);
			if(r < 15) {
				PlayIdle1 ();
				CancelMovement();
				stateTime = 2;
			}
			else {
				r = Random.Range (2, 6) * -wallCollision;
				MoveTo(trans.position.x + r, runSpeed);
				PlayRun();
			}
		}
		else { // No Collision

			// Chase?
			if (stateTime <= 0) {
				// Beyond 2 units horizontally it runs to the target's x plus or minus up to 1;
				// closer than that it stands still.
				if(dist.x > 2) {
					r = Random.Range (-1f, 1f);
					MoveTo (aggroPos.x + r, runSpeed);
					PlayRun();
				}
				else {
					PlayIdle1();
					CancelMovement();
				}
			}
			
			// Outside patrol range?
			if (leash) {
				// If tp.x has left startPos plus or minus patrolRange, it is pulled 0.01 back
				// inside, and the enemy pauses 2 seconds facing the player. For example, with
				// startPos.x 10, patrolRange 3 and tp.x 6, tp.x becomes 7.01.
				if (tp.x < startPos.x - patrolRange) {
					PlayIdle1();
					CancelMovement();
					stateTime = 2;
					FacePlayer ();
					tp.x = startPos.x - patrolRange + 0.01f;
				}
				else if (tp.x > startPos.x + patrolRange) {
					PlayIdle1();
					CancelMovement();
					stateTime = 2;
					FacePlayer ();
					tp.x = startPos.x + patrolRange - 0.01f;
				}
			}
			
			// Attack?
			if (attackTime <= 0 && stateTime <= 0 && intelligence != AIType.Stupid)
			if (dist.x < aggroRangeX && dist.y < 4) {
				// An attack needs the cooldown and pause both expired and a non-Stupid
				// intelligence. The target must also be inside aggroRangeX horizontally and within
				// 4 units vertically.
				FacePlayer ();
				CancelMovement();
				state = StateType.Attack2;
				stateTime = -1;
			}
		}
	}


	public override void UpdateAttack2 () {

		PlayAttack2 ();

		if (!Playing ()) {

			state = StateType.Chase;
			// Once the attack clip ends, there is an 89% chance to run to a spot 3 units left to 2
			// units right, and otherwise to stand. A new cooldown of 0.5 to 1 second follows.
			if (Random.Range (0, 100) > 10) {
				MoveTo(trans.position.x + Random.Range (-3, 3), runSpeed);
				StopPlaying ();
				PlayRun();
			}
			else {
				StopPlaying();
				PlayIdle1();
				CancelMovement();
			}

			attackTime = Random.Range(0.5f, 1);
		}

	}

	public override void UpdateDead () {

		PlayDead ();

	}

	// ANIMATION =====================================================================================

	public override void PlayIdle1() {

		// Each Play method restarts its clip only when animState changes, so calling it every
		// frame leaves the running clip alone.
		if (animState != AnimStateType.Idle) {
			animState = AnimStateType.Idle;
			anim.Play ("Biker Heavy Idle");
			anim.GetCurrentAnimation().speed = 0.7f;
		}

	}

	public override void PlayWalk() {
		
		if (animState != AnimStateType.Walk) {
			animState = AnimStateType.Walk;
			anim.Play ("Biker Heavy Walk");
			anim.GetCurrentAnimation().speed = 0.7f;
		}

	}

	public override void PlayDaze() {
		
		if (animState != AnimStateType.Hurt) {
			animState = AnimStateType.Hurt;
			anim.Play ("Biker Heavy Hurt");
			anim.GetCurrentAnimation().speed = 0.5f;
		}
		
	}

	public override void PlayRun() {
		
		if (animState != AnimStateType.Run) {
			animState = AnimStateType.Run;
			anim.Play ("Biker Heavy Walk");
			anim.GetCurrentAnimation().speed = 0.5f;
		}

	}

	public override void PlayAttack2() {

		if (animState != AnimStateType.Attack2) {
			// There is a 10% chance of a spoken line, split roughly evenly between the two Say
			// calls.
			if (Random.Range (0, 100) < 10)
				if (Random.Range (0, 100) > 50)
					Say (15, 4);
				else
					Say (16, 4);
			animState = AnimStateType.Attack2;
			anim.Play ("Biker Heavy Attack");
			anim.GetCurrentAnimation().speed = 1;
		}

	}

	public override void PlayDead() {
		
		if (animState != AnimStateType.Dead) {
			SayRandom (EnemySay.Dead);
			anim.Play ("Biker Heavy Death");
			animState = AnimStateType.Dead;
		}

	}

	
	// HEAVY STUFF ===================================================================================
	
	bool executeEarthquake;
	Vector3 earthquakePos;
	float earthquakeDir;
	int earthquakeCount;
	bool allowEarthquake;

	public override void Earthquake () {

		// A stomp while the last shockwave is still running makes no new one.
		if (!allowEarthquake)
			return;
		executeEarthquake = true;
		// The step direction is the facing sign of sprite.scale.x, so the wave advances 1.2 units
		// per step the way the enemy faces.
		earthquakeDir = Mathf.Sign (sprite.scale.x) * 1.2f;

		sound.PlaySound (1, trans.position);

	}
	
	public override void ExecuteEarthquake () {
		
		CancelMovement ();
		earthquakePos = trans.position;
		earthquakePos.x += earthquakeDir;
		allowEarthquake = false;
		
		// The first point sits one step ahead of the enemy. Up to 8 steps follow at 0.15-second
		// intervals, starting almost at once, reaching at most 9.6 units ahead.
		earthquakeCount = 8;
		InvokeRepeating ("UpdateEarthquake", 0.001f, 0.15f);
		
	}
	
	public override void UpdateEarthquake () {
		
		boredTime = 0;
		stateTime = -1;
		
		// Probes from 2 units above to 3 below the enemy's height at the wave's x and snaps the
		// wave onto the platform hit. With no platform there, the wave ends early and stomps are
		// allowed again.
		p1 = new Vector3 (earthquakePos.x, trans.position.y + 2, 0);
		p2 = new Vector3 (earthquakePos.x, trans.position.y - 3, 0);
		if (Physics.Linecast (p1, p2, out hit, Mask.ALLPLATFORMS))
			earthquakePos.y = hit.point.y;
		else {
			allowEarthquake = true;
			CancelInvoke ("UpdateEarthquake");
			return;
		}

		// Shake and particle size fade as the count drops: at count 8 the vertical shake is 0.8
		// and the particle scale clamps to 1, while at count 2 they are 0.2 and 0.5.
		CameraManager.script.shakeSpeed = new Vector2 (0.4f, 0.25f * earthquakeCount * 0.4f);
		ParticleFX.script.SpawnEarthquake (earthquakePos, Mathf.Clamp (0.25f * earthquakeCount,0,1), cLight);
		
		Vector2 dist;
		if (Player.joeScript.enabled) {
			dist = new Vector2(Mathf.Abs (earthquakePos.x - Player.joePlayerPos.x), Mathf.Abs (earthquakePos.y - Player.joePlayerPos.y));
			// A player within 1.5 units horizontally and 0.25 vertically of the current wave point
			// is hurt on this step.
			if (dist.x < 1.5f && dist.y < 0.25f)
				Player.joeScript.Hurt(false);
		}
		if (Player.jimScript.enabled) {
			dist = new Vector2(Mathf.Abs (earthquakePos.x - Player.jimPlayerPos.x), Mathf.Abs (earthquakePos.y - Player.jimPlayerPos.y));
			if (dist.x < 1.5f && dist.y < 0.25f)
				Player.jimScript.Hurt(false);
		}
		
		earthquakePos.x += earthquakeDir;
		
		earthquakeCount --;
		if (earthquakeCount <= 0) {
			allowEarthquake = true;
			CancelInvoke ("UpdateEarthquake");
		}
		
	}
	
	public override void Vibrate () {

		if (!allowVibrate)
			return;

		Vector2 renderPos = Render.script.trans.position;
		Vector2 abovePos = trans.position + new Vector3(0,2,0);
		// Strength falls by 0.1 per unit of distance between the render object and a point 2 units
		// above the enemy. At 4 units it is 0.6, and at 10 or more it is 0.
		float strength = 1 - Mathf.Clamp01(Vector2.Distance (renderPos, abovePos) * 0.1f);

		CameraManager.script.shakeSpeed.y += strength * 0.3f;

		sound.PlaySound (1, trans.position, strength * 0.8f, -0.5f);

	}

}
