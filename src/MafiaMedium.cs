/*
 * A three-health melee enemy run as a per-frame state machine. It idles, patrols between points
 * patrolRange either side of startPos, and switches to Chase when hurt or when the player is in
 * aggro with line of sight. Chase picks a close hit (Attack1) or a forward lunge (Attack2) from
 * its intelligence level, the distance to the player and the attackTime and stateTime timers.
 * Earthquake only arms a flag. Update then calls ExecuteEarthquake once the enemy is grounded,
 * which starts a repeating UpdateEarthquake that walks a shockwave forward in 1.2-unit steps.
 * allowEarthquake stays false while a shockwave runs, and Reset cancels one in progress. Many
 * transitions assign state directly instead of calling an entry method, so timers and animations
 * are set by hand around them.
 */
using UnityEngine;

[System.Serializable]
public class MafiaMedium : BaseAI {

	Vector3 earthquakePos;
	float earthquakeDir;
	int earthquakeCount;
	bool allowEarthquake;
	bool executeEarthquake;

	public override void Start()
	{
		script = this;
		
		SetupBaseAI();
		cCollider.SetSize(0.62f, 0.65f);
		cCollider.SetOffset(cOffset.botCenter);

		starsOffset = new Vector3(1.1f, 0.6f, -0.005f);

		type = EnemyType.MafiaMedium;
		maxHealth = 3;
		
		walkSpeed = 1.5f;
		runSpeed = 3;
	}

	public override void Reset()
	{
		ResetBaseAI();
		Idle();
		allowEarthquake = true;
		executeEarthquake = false;
		// Stops a shockwave still repeating from before the reset.
		CancelInvoke("UpdateEarthquake");
	}

	public override void Update(){
		UpdateBaseAI();
		
		if (Game.paused) return;

		if (hurtBy != null){
			SayRandom(EnemySay.Hurt);
		}

		// Waiting for grounded makes the shockwave start from where the enemy lands.
		if (executeEarthquake && grounded){
			executeEarthquake = false;
			ExecuteEarthquake();
		}
		
		switch(state){
		case StateType.Idle:		UpdateIdle(); 		break;
		case StateType.Daze:		UpdateDaze(); 		break;
		case StateType.Patrol:		UpdatePatrol(); 	break;
		case StateType.Chase:		UpdateChase(); 		break;
		case StateType.Attack1:		UpdateAttack1(); 	break;
		case StateType.Attack2:		UpdateAttack2(); 	break;
		case StateType.Dead:		UpdateDead(); 		break;
		}

		EndAI();
	}

	public override void UpdateDaze(){
		PlayDaze();
		if (stateTime < 0){
			// Patrol is entered without a new MoveTo. If no movement is under way, UpdatePatrol
			// drops back to Idle.
			state = StateType.Patrol;
		}
	}

	public override void Idle(){
		PlayIdle1();
		SetState(StateType.Idle);
		CancelMovement();
	}

	public override void UpdateIdle(){
		SayRandom(EnemySay.Idle);
		if (!Playing()) PlayIdle1();
		if (hurtBy != null){
			// Stupid enemies stay idle when hurt.
			if (!Stupid()) state = StateType.Chase;
		}
		else if(AggroLOS()){
			state = StateType.Chase;
			stateTime = -1;
		}
		else if(stateTime < 0){
			// The patrol heads to the far side of the start point. For example, start 10,
			// patrolRange 4 and x 9 give a target of 14.
			if (trans.position.x < startPos.x) MoveTo(startPos.x + patrolRange, walkSpeed);
			else MoveTo(startPos.x - patrolRange, walkSpeed);
			PlayWalk();
			state = StateType.Patrol;
		}
	}

	public override void UpdatePatrol(){
		if (hurtBy != null){
			state = StateType.Chase;
			return;
		}

		// Int Range(0, 180) fires on about 1 frame in 180. The two following rolls are
		// independent, so the enemy can both stop to face the player and then drop to Idle.
		if (intelligence == AIType.Smart && Random.Range(0, 180) == 0){
			if (Random.Range(0, 100) > 40){
				FacePlayer();
				CancelMovement();
			} if (Random.Range(0, 100) > 60){
				Idle();
				return;
			}
		}

		if (wallCollision != 0 || !Moving()){
			StopPlaying();
			state = StateType.Idle;
			// UpdateIdle starts the next patrol leg only once stateTime is below 0.
			stateTime = 4;
			Idle();
		} else if(AggroLOS()){
			state = StateType.Chase;
			stateTime = -1;
		}
	}

	public override void UpdateChase(){
		SayRandom(EnemySay.Combat);
		Vector3 aggroPos = AggroPos();
		Vector2 aggroOffset = new Vector2(Mathf.Abs(aggroPos.x - trans.position.x), Mathf.Abs(aggroPos.y - trans.position.y));

		// Only time spent outside the aggro box counts, and returning inside resets it. After 5 s
		// out of range, the enemy idles for 3.
		if (aggroOffset.x > aggroRangeX || aggroOffset.y > aggroRangeY){
			boredTime = boredTime + (1 * Engine.dt);
			if (boredTime > 5) {
				StopPlaying();
				CancelMovement();
				state = StateType.Idle;
				stateTime = 3;
				Idle();
				return;
			} 
		}
		else boredTime = 0;

		if (wallCollision != 0){
			float r = Random.Range(0, 100);
			// The int roll gives a 15 in 100 chance to pause. Otherwise it backs off 2–5 units
			// (int Range(2, 6)) opposite the sign of wallCollision.
			if (r < 15) {
				PlayIdle1();
				CancelMovement();
				stateTime = 2;
			} else {
				r = Random.Range(2, 6) * -wallCollision;
				MoveTo(trans.position.x + r, runSpeed);
				PlayRun();
			}
		}
		else if (!Moving() && stateTime < 0){
			float r = Random.Range(0, 100);
			// A player more than 4 above or below causes a 3 s pause 10% of the time. Above 2, the
			// enemy runs to the player's x plus an int offset of -3..2. Otherwise it runs to
			// within ±0.5.
			if (aggroOffset.y > 4 && r < 10) {
				PlayIdle1();
				CancelMovement();
				stateTime = 3;
				dustDelay = 3;
			}
			else if (aggroOffset.y > 2) {
				r = Random.Range(-3, 3);
				MoveTo(aggroPos.x + r, runSpeed);
				PlayRun();
			}
			else{
				r = Random.Range(-0.5f, 0.5f);
				MoveTo(aggroPos.x + r, runSpeed);
				PlayRun();
			}
		}
		else{
			// Average: hit when within 1.5 across and 0.5 vertically, lunge between 1.5 and 3
			// across. The lunge moves 3.5 units toward the sprite's facing at speed 4.5. Stupid
			// enemies never attack from here.
			if (intelligence == AIType.Average && attackTime < 0 && stateTime < 0){
				if (aggroOffset.x < 1.5f && aggroOffset.y < 0.5f){
					FacePlayer();
					state = StateType.Attack1;
					stateTime = -1;
					return;
				}

				if (aggroOffset.x >= 1.5f && aggroOffset.x < 3 && aggroOffset.y < 3){
					FacePlayer();
					MoveTo(trans.position.x + (3.5f * Mathf.Sign(sprite.scale.x)), 4.5f);
					state = StateType.Attack2;
					stateTime = -1;
					return;
				}
			}

			// Smart enemies use a wider lunge band, 1.6 to 8. They also stop first if their
			// velocity points away from where they face.
			if (intelligence == AIType.Smart && attackTime < 0 && stateTime < 0){
				if (aggroOffset.x < 1.6f && aggroOffset.y < 0.5f){
					FacePlayer();
					if (Mathf.Sign(sprite.scale.x) != Mathf.Sign(vel.x)) CancelMovement();
					state = StateType.Attack1;
					stateTime = -1;
					return;
				}

				if (aggroOffset.x >= 1.6f && aggroOffset.x < 8 && aggroOffset.y < 3){
					FacePlayer();
					MoveTo(trans.position.x + (3.5f * Mathf.Sign(sprite.scale.x)), 4.5f);
					state = StateType.Attack2;
					stateTime = -1;
					return;
				}
			}
			
			if (Moving()) SpawnDust();
		}
	}

	public override void UpdateAttack1(){
		PlayAttack1();
		if (!Playing()){
			// Non-Stupid enemies return to Chase: 80% run to a nearby x offset of -3..2, and the
			// rest stand still.
			if (intelligence != AIType.Stupid){
				state = StateType.Chase;
				if (Random.Range(0, 100) < 80){
					MoveTo(trans.position.x + Random.Range(-3, 3), runSpeed);
					PlayRun();
				}
				else {
					PlayIdle1();
					CancelMovement();
				}
			} else {
				StopPlaying();
				attackTime = 1.8f;
				state = StateType.Idle;
				Idle();
			}

			// Sets the cooldown for the other intelligence levels; Stupid keeps the 1.8 from the
			// branch above.
			if (intelligence == AIType.Smart) attackTime = 0.5f;
			else if (intelligence != AIType.Stupid) attackTime = Random.Range(0.5f, 2f);
		}
	}

	public override void UpdateAttack2(){
		PlayAttack2();
		if (!Playing()){
			state = StateType.Chase;
			// Values 16..99 (84%) run to a new spot. The rest stand idle.
			if (Random.Range(0, 100) > 15) {
				MoveTo(trans.position.x + Random.Range(-3, 3), runSpeed);
				StopPlaying();
				PlayRun();
			} else {
				StopPlaying();
				PlayIdle1();
				CancelMovement();
			}

			if (intelligence == AIType.Smart) attackTime = Random.Range(1f, 2.5f);
			if (intelligence == AIType.Average) attackTime = Random.Range(1f, 4f);
		}
	}

	public override void UpdateDead() { PlayDead(); }

	public override void PlayIdle1(){
		// Each Play method checks animState so that calling it every frame does not restart the
		// clip.
		if (animState != AnimStateType.Idle){
			animState = AnimStateType.Idle;
			anim.Play("A_Mafia_Medium_Idle");
			anim.GetCurrentAnimation().speed = 1;
		}
	}

	public override void PlayWalk(){
		if (animState != AnimStateType.Walk){
			animState = AnimStateType.Walk;
			anim.Play("A_Mafia_Medium_Run");
			// Walk and run share one clip at different speeds. Their separate animState values
			// make a switch between them restart it.
			anim.GetCurrentAnimation().speed = 0.8f;
		}
	}

	public override void PlayRun(){
		if (animState != AnimStateType.Run){
			animState = AnimStateType.Run;
			anim.Play("A_Mafia_Medium_Run");
			anim.GetCurrentAnimation().speed = 1.5f;
		}
	}

	public override void PlayAttack1(){
		if (animState != AnimStateType.Attack1){
			animState = AnimStateType.Attack1;
			anim.Play("A_Mafia_Medium_Hit_01");
			anim.GetCurrentAnimation().speed = 1.5f;
		}
	}
	
	public override void PlayAttack2(){
		if (animState != AnimStateType.Attack2){
			if (Random.Range(0, 100) < 10) if (Random.Range(0, 100) > 50) Say(15, 4); else Say(16, 4);
			animState = AnimStateType.Attack2;
			anim.Play("A_Mafia_Medium_Hit_02");
			anim.GetCurrentAnimation().speed = 1.5f;
		}
	}

	public override void PlayAttack3(){
		if (animState != AnimStateType.Attack3){
			animState = AnimStateType.Attack3;
			anim.Play("A_Mafia_Medium_Hit_03");
			anim.GetCurrentAnimation().speed = 1;
		}
	}

	public override void PlayDaze(){
		if (animState != AnimStateType.Hurt){
			animState = AnimStateType.Hurt;
			anim.Play("A_Mafia_Medium_Daze");
			anim.GetCurrentAnimation().speed = 1.5f;
		}
	}

	public override void PlayDead(){
		if (animState != AnimStateType.Dead){
			SayRandom(EnemySay.Dead);
			anim.Play("A_Mafia_Medium_Death");
			animState = AnimStateType.Dead;
		}
	}

	public override void Earthquake(){
		// A slam while the last shockwave is still running makes no new one.
		if (!allowEarthquake) return;
		executeEarthquake = true;
		earthquakeDir = (Mathf.Sign(sprite.scale.x) * 1.2f);
		sound.PlaySound(1, trans.position);
	}
	
	public override void ExecuteEarthquake(){
		CancelMovement();
		earthquakePos = trans.position;
		// The first step lands 1.2 units in front, in the facing direction captured by Earthquake.
		earthquakePos.x += earthquakeDir;
		allowEarthquake = false;

		// Smart enemies send four steps, and the others send one.
		if (intelligence == AIType.Smart) earthquakeCount = 4;
		else earthquakeCount = 1;

		// The first step runs almost at once, then one runs every 0.15 s.
		InvokeRepeating("UpdateEarthquake", 0.001f, 0.15f);
	}
	
	public override void UpdateEarthquake(){
		p1 = new Vector3(earthquakePos.x, trans.position.y + 2);
		p2 = new Vector3(earthquakePos.x, trans.position.y - 3);
		// A line cast from 2 above to 3 below the body height at the step's x snaps the step onto
		// a platform. With no platform under it, the shockwave ends early and a new one is
		// allowed.
		if (Physics.Linecast(p1, p2, out hit, Mask.ALLPLATFORMS)) earthquakePos.y = hit.point.y;
		
		else {
			allowEarthquake = true;
			CancelInvoke("UpdateEarthquake");
			return;
		}
			
		if (intelligence == AIType.Smart){
			// Size and vertical shake shrink as steps run out. A count of 4 gives size 1 and shake
			// 0.4, and a count of 1 gives 0.25 and 0.1.
			CameraManager.script.shakeSpeed = new Vector2(0.4f, 0.25f * earthquakeCount * 0.4f);
			ParticleFX.script.SpawnEarthquake(earthquakePos, 0.25f * earthquakeCount, cLight);
		}
		else {
			CameraManager.script.shakeSpeed = new Vector2(0.4f, 0.4f);
			ParticleFX.script.SpawnEarthquake(earthquakePos, 1, cLight);
		}
			
		// The hurt test uses the step just spawned: players within 1.5 across and 0.25 vertically
		// are hit. Disabled players are skipped.
		if (Player.joeScript.enabled){
			Vector2 distance = new Vector2(Mathf.Abs(earthquakePos.x - Player.joePlayerPos.x), Mathf.Abs(earthquakePos.y - Player.joePlayerPos.y));
			if (distance.x < 1.5f && distance.y < 0.25f) Player.joeScript.Hurt(false);
		}
		if (Player.jimScript.enabled){
			Vector2 distance = new Vector2(Mathf.Abs(earthquakePos.x - Player.jimPlayerPos.x), Mathf.Abs(earthquakePos.y - Player.jimPlayerPos.y));
			if (distance.x < 1.5f && distance.y < 0.25f) Player.jimScript.Hurt(false);
		}
		
		// With four steps, the hits land at x offsets 1.2, 2.4, 3.6 and 4.8 from the body.
		earthquakePos.x += earthquakeDir;
		
		earthquakeCount--;
		if (earthquakeCount <= 0){
			allowEarthquake = true;
			CancelInvoke("UpdateEarthquake");
		}
	}
}
