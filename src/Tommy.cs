using UnityEngine;

[System.Serializable]
public class Tommy : BaseAI
{
	GameObject shootObj;
	Transform shootTrans;
	
	// Start is called once before the first update
	public override void Start()
	{
		script = this; // Allows derived class to store a global reference to itself

		SetupBaseAI();
		
		// A half-size collider anchored at the bottom center.
		cCollider.SetSize(uCollider.size.x*0.5f, uCollider.size.y*0.5f);
		cCollider.SetOffset(cOffset.botCenter);
		
		starsOffset = new Vector3(-0.5f, 0.6f, -0.005f);
		
		type = EnemyType.Tommy;

		maxHealth = 2;

		if(intelligence == AIType.Stupid){
			walkSpeed = 0.8f;
			runSpeed = 5;
		}
		if(intelligence == AIType.Average){
			walkSpeed = 1.0f;
			runSpeed = 5;
		}
		if(intelligence == AIType.Smart){
			walkSpeed = 1.25f;
			runSpeed = 5;
		}
		
		//Shoot Point
		shootObj = new GameObject();
		shootTrans = shootObj.transform;
		shootTrans.parent = trans;
		shootTrans.localPosition = new Vector3(1.0f, 0.8f);

		// Shifts Tommy 0.005 lower in z, the same z shift starsOffset uses.
		Vector3 pos = trans.position; pos.z -= 0.005f;  trans.position = pos;
	}
	
	public override void Reset()
	{
		ResetBaseAI();
		Idle();
	}

	public override void Update()
	{
		UpdateBaseAI();
		if(Game.paused) return;

		if(hurtBy) SayRandom(EnemySay.Hurt);

		// States
		if(state == StateType.Idle) UpdateIdle();
		else if(state == StateType.Hurt) UpdateHurt();
		else if(state == StateType.Patrol) UpdatePatrol();
		else if(state == StateType.Escape) UpdateEscape();
		else if(state == StateType.Attack1) UpdateAttack1();
		else if(state == StateType.Dead) UpdateDead();
		
		EndAI();
	}


	// Custom Functions


	// Hurt: Use when being hurt	
	public override void Hurt()
	{
		boredTime = 0;
		// Pushes the next shot back, since UpdateEscape attacks only once attackTime is below 0.
		attackTime = 1;
		PlayHurt();
		SetState(StateType.Hurt);
		CancelMovement();
	}
	
	public override void UpdateHurt(){
		if(Playing() == false) Escape();
	}


	// IDLE: Stand still and wait for something to happen
	// Usually used when the enemy is just born, or for a pause state
	public override void Idle()
	{
		PlayIdle();
		SetState(StateType.Idle);
		CancelMovement();
	}
	
	public override void UpdateIdle(){
		SayRandom(EnemySay.Idle);
		
		if(hurtBy) Hurt(); // If at any point we get hurt, run to the Hurt state
		else if(AggroLOS()) { CancelMovement(); Escape(); } // Detected an enemy, engage it
		else if(Playing() == false) Patrol();
	}


	// Patrol: Routine state where enemy wonders around aimlessly
	public override void Patrol()
	{
		// Heading to the far side of startPos each time makes the patrol swing back and forth by
		// patrolRange.
		if(trans.position.x < startPos.x) MoveTo(startPos.x + patrolRange, walkSpeed);
		else MoveTo(startPos.x - patrolRange, walkSpeed);
		
		PlayWalk();
		SetState(StateType.Patrol);
	}
	
	public override void UpdatePatrol(){
		if(hurtBy) Hurt();
		else if(AggroLOS()) { CancelMovement(); Escape(); }
		else 
		{
			// INTELLIGENCE BASED STATEMENTS
			if(intelligence == AIType.Smart && Random.Range(0,120) == 0){
				if(Random.Range(0,100) > 40) FacePlayer();
				if(Random.Range(0, 100) > 60) Idle();
				else Patrol();
			}

			// A wall hit or a finished move ends the patrol leg.
			if(wallCollision != 0 || Moving() == false) Idle();
		}
	}


	// Escape: When the enemy has discovered the player, stand its ground and shoot at them
	public override void Escape()
	{
		PlayIdle();
		boredTime = 0;
		SetState(StateType.Escape);
	}

	public override void UpdateEscape(){
		SayRandom(EnemySay.Combat);

		CancelMovement();

		if(hurtBy) Hurt();
		else
		{
			bool aggro = Aggro(); // First check if the player is still within range
			if(attackTime < 0) { FacePlayer(); Attack1(); } // Else, Attack
			
			if(hurtPlayer)
				if(Random.Range(0, 200) < 30)
					if(Random.Range(0,100) > 50)
						Say(15, 3); // Have a wild message
					else
						Say(16, 3);

			// Leaves Escape only when out of range and boredTime exceeds 2.
			if(!aggro && boredTime > 2) Idle();
		}
	}

	
	public override void MoveToLocation(float x)
	{
		MoveTo(x, runSpeed);
		PlayRun();
		boredTime = 0;
		SetState(StateType.MoveToLocation);
	}
	
	public override void UpdateMoveToLocation()
	{
		if(hurtBy) Hurt();
		else{			
			// SHOW DUST WHEN RUNNING
			if(Mathf.Abs(vel.x) > 2) SpawnDust();

			boredTime = 0;

			// If enemy is chasing beyond its aggro range
			// Return back to starting Position
			if(leash){
				// With leash on, straying more than aggroRangeX from startPos sends Tommy back to
				// it.
				if(trans.position.x > startPos.x + aggroRangeX) MoveTo(startPos.x, runSpeed);
				if(trans.position.x < startPos.x - aggroRangeX) MoveTo(startPos.x, runSpeed);
			}

			if(atTarget) Escape();
		}
	}

	public override void Attack1()
	{
		PlayAttack1();
		
		boredTime = 0;
		
		SetState(StateType.Attack1);
	}

	public override void UpdateAttack1(){
		
		if(hurtBy) Hurt(); // If we are hurt, run away from state...
		else if(Playing() == false) { 
			if(Random.Range(0, 100) < 50) Escape(); // Exit Attack1 state into Escape or Idle
			else Idle();

			// Gives a wait of 0.1 to 0.5 before the next shot from Escape.
			attackTime = Random.Range(0.1f, 0.5f); // Set Attack Speed depending on enemy
		}
	}

	public override void Shoot()
	{
		flash = 0.8f; // Create Flash effect
		
		// Make it so bullet will always come from the tip of the gun, even if Tommy is facing opposite directions
		if(facing < 0){
			// Flips the muzzle's local x to the facing side: facing -1 puts it at x -1, and facing
			// 1 puts it at x 1.
			Vector3 pos = shootTrans.localPosition; pos.x = -Mathf.Abs(pos.x); shootTrans.localPosition = pos;}
		else{
			Vector3 pos = shootTrans.localPosition; pos.x = Mathf.Abs(pos.x); shootTrans.localPosition = pos;}

		Vector2 spawnPos = shootTrans.position;
		// Bullet direction follows Tommy's z rotation. At 0 degrees and facing -1 it is (-1,0,0),
		// which is scaled to a velocity of 16.
		Vector3 dir = Quaternion.Euler(0,0,trans.eulerAngles.z) * (Vector3.right * facing);
		ParticleFX.script.SpawnBullet(spawnPos, dir*16, trans.eulerAngles.z, cLight);
	}



	public override void UpdateDead() { PlayDead(); }

	// Overiden Functions
	public override void PlayIdle(){
		// The animState check keeps a clip from restarting on every call.
		if(animState != AnimStateType.Idle){ animState = AnimStateType.Idle; anim.Play("Tommy idle"); anim.GetCurrentAnimation().speed = 1;}
	}

	public override void PlayWalk(){
		// Walk and run share the same clip, played at speed 0.7 and 2.
		if(animState != AnimStateType.Walk){ animState = AnimStateType.Walk; anim.Play("Tommy run"); anim.GetCurrentAnimation().speed = 0.7f;}
	}

	public override void PlayRun(){
		if(animState != AnimStateType.Run){ animState = AnimStateType.Run; anim.Play("Tommy run"); anim.GetCurrentAnimation().speed = 2;}
	}

	public override void PlayAttack1(){
		if(animState != AnimStateType.Attack1){
			// SFX
			sound.PlaySound(1, trans.position);

			animState = AnimStateType.Attack1; anim.Play("Tommy shoot"); anim.GetCurrentAnimation().speed = 2;
		}
	}

	public override void PlayHurt(){
		if(animState != AnimStateType.Hurt){ animState = AnimStateType.Hurt; anim.Play("Tommy hurt"); anim.GetCurrentAnimation().speed = 1.5f;}
	}

	public override void PlayDead(){
		if(animState != AnimStateType.Dead){
			print("ok");
			SayRandom(EnemySay.Dead);
			anim.Play("Tommy death");
			animState = AnimStateType.Dead;
		}
	}


} // End of Class
