/*
 * Drives a heavy melee enemy through a BaseAI state machine. It idles and patrols around startPos
 * and chases once AggroLOS succeeds. Within 4 units it either jump-attacks a player above it or
 * charges one at its own level, then waits out a random attackTime cooldown. Two defend states
 * bounce it upward and flash it; DefendAir holds only while canDefend stays true. Update runs the
 * base step, the current state's handler, a hit sound whenever hurtPlayer is set, and finally
 * EndAI.
 */
using UnityEngine;

[System.Serializable]
public class CopHeavy : BaseAI
{	
	/// <summary>
	/// Keeps Defend1 running. UpdateDefendAir clears it when the player is more than 2 units away
	/// horizontally or immuneTime drops below zero. The state is left only once Playing() is also
	/// false.
	/// </summary>
	private bool canDefend = true;
	
	public override void Start ()
	{
		//Startup stuff		
		script = this;
		SetupBaseAI ();
		
		//Stats
		cCollider.SetSize (0.8f, 1f);
		cCollider.SetOffset (cOffset.botCenter);
		starsOffset = new Vector3 (0.85f,0.6f,-0.005f);
		type = EnemyType.CopHeavy;
		maxHealth = 3;
		
		//Specific AI
		if (intelligence == AIType.Stupid)
		{
			walkSpeed = 0.4f;
			runSpeed = 1;
		}
		
		if (intelligence == AIType.Average)
		{
			walkSpeed = 0.5f;
			runSpeed = 1.5f;
		}
		
		if (intelligence == AIType.Smart)
		{
			walkSpeed = 0.6f;
			runSpeed = 2;
		}
	}
	
	public override void Reset ()
	{
        
		ResetBaseAI ();
		Idle ();
		canDefend = false;
	}
	
	public override void Update ()
	{
        UpdateBaseAI ();
		
		if (Game.paused)	return;
        
		//State machine
		switch (state)
		{
			case StateType.Idle			:	UpdateIdle ();				break;
			case StateType.Specific		:	UpdateSpecific ();			break;
			case StateType.Hurt			:	UpdateHurt ();				break;
			case StateType.Patrol		:	UpdatePatrol ();			break;
			case StateType.Chase		:	UpdateChase ();				break;
			case StateType.MoveToLocation:	UpdateMoveToLocation ();	break;
			case StateType.Attack1		:	UpdateAttack1 ();			break;
			case StateType.Attack2		:	UpdateAttack2 ();			break;
			case StateType.Defend1		:	UpdateDefendAir ();			break;
			case StateType.Defend2		:	UpdateDefendGround ();		break;
			case StateType.Dead			:	UpdateDead ();				break;

		}
		
		//Hurt player sound
		if (hurtPlayer)	sound.PlaySound (3,trans.position);
		
		//Common
		EndAI ();

	}
	
	public override void Hurt ()
	{
		
		SayRandom (EnemySay.Hurt);
		boredTime = 0;
		attackTime = 1;
		PlayHurt ();
		SetState (StateType.Hurt);
		CancelMovement ();
	}
	
	public override void UpdateHurt ()
	{

		if (!Playing ())	Chase ();
	}
	
	public override void Idle ()
	{		
		PlayIdle ();
		SetState(StateType.Idle);
		CancelMovement ();
	}
	
	/// <summary>
	/// Every time the idle clip finishes with no player in sight and no hit, this goes straight to
	/// Patrol; there is no roll to stay idle.
	/// </summary>
	public override void UpdateIdle ()
	{		
		SayRandom (EnemySay.Idle);
		
		if (hurtBy)	Hurt ();
		else
		{
			if (AggroLOS())
			{
				CancelMovement();
				Chase ();
			}
			
			else if (!Playing())	Patrol ();
		}
	}
	
	/// <summary>
	/// Stands still in the Specific state. When Playing() turns false, UpdateSpecific restores the
	/// saved state and resumes the chase with boredTime cleared.
	/// </summary>
	public override void IdleWhileChase ()
	{		
		PlayIdle ();
		SetState(StateType.Specific);
		CancelMovement();
	}
	
	public override void UpdateSpecific ()
	{
		if (hurtBy)	Hurt ();
		else
		{
            if (!Playing())
			{
				RestoreState ();
				boredTime = 0;
				Chase ();
			}
		}
	}
	
	/// <summary>
	/// Values 41 to 99 (59 in 100) send it to the opposite side of startPos. Otherwise it walks to
	/// the edge it is facing, so it can pace to the same edge twice.
	/// </summary>
	public override void Patrol ()
	{
		//Seek clusters	
		if (Random.Range (0,100) > 40)
		{
			//Calculate a new point to go to
			if (trans.position.x < startPos.x)	MoveTo (startPos.x + patrolRange, walkSpeed);
			else								MoveTo (startPos.x - patrolRange, walkSpeed);
		}
		
		else
		{
			if (facing > 0)	MoveTo (startPos.x + patrolRange, walkSpeed);
			else			MoveTo (startPos.x - patrolRange, walkSpeed);
		}
		
		//Setup clips and states
		PlayWalk ();
		SetState (StateType.Patrol);
	}
	
	public override void UpdatePatrol ()
	{
		if (hurtBy)	Hurt ();
		else
		{
			if (AggroLOS())		Chase ();
			
			else
			{
				//Smart AI
				if (intelligence == AIType.Smart && Random.Range(0,120) == 0)
				{
					if(Random.Range(0,100) > 40)	FacePlayer ();
					if(Random.Range(0,100) > 60)	Idle ();
					else							Patrol ();
				}
				
				if (wallCollision != 0 || !Moving())	Idle ();
			}
		}
	}
	
	public override void Chase ()
	{		
		FacePlayer ();
		boredTime = 0;
		SetState (StateType.Chase);
		// The cop holds the idle pose until UpdateChase sees vel.x above 0.1 and switches to the
		// run clip.
		PlayIdle ();
		CancelMovement ();
	}
	
	public override void UpdateChase ()
	{
		SayRandom (EnemySay.Combat);
		
		if (hurtBy)	Hurt ();
		else
		{			
			//Run animation and dust
            if (Mathf.Abs(vel.x) > 0.1f)
			{
				PlayRun ();
				SpawnDust ();
			}
			
			var aggroed = Aggro ();
			var aggroPos = AggroPos ();
			var dist = new Vector2 (Mathf.Abs(aggroPos.x - trans.position.x),Mathf.Abs(aggroPos.y - trans.position.y));
			
			//Attack
			if (attackTime < 0 && dist.x < 4 && !Stupid())
			{
				//Attack 1
				if (dist.y > 1 && dist.y < 5 && aggroPos.y > trans.position.y)
				{
					// Attack1 is tested first, so a player 1 to 2 units above gets the jump rather
					// than the charge. For example, a player 3 above gives Attack1, one 1.5 below
					// gives Attack2, and one 3 below gives neither and is just chased.
					Attack1 ();
					return;
				}
				
				//Attack 2
				if (dist.y < 2)
				{
					Attack2 ();
					return;
				}				
			}
			
			//Chase the player. Dont run into walls
			if (wallCollision != 0)
			{
				// Values 51 to 99 (49 in 100) pause in place. Otherwise it runs 2 to 5 units in
				// the direction opposite to the sign of wallCollision.
				if (Random.Range (0,100) > 50)	IdleWhileChase ();
				else							MoveToLocation(trans.position.x + Random.Range(2f,5f) * -wallCollision);
			}
			
			else
			{
			
				//Not on top of the player
				if (dist.x > 1.4f)	MoveTo (aggroPos.x, runSpeed);
				
				//Safety: checked last, so the leash wins over the chase
				if (leash)
				{
					if (trans.position.x > startPos.x + aggroRangeX)	MoveTo (startPos.x,runSpeed);
					if (trans.position.x < startPos.x - aggroRangeX)	MoveTo (startPos.x,runSpeed);
				}
				
				//Stop moving if the player is far away and try to idle				
				if (!aggroed && boredTime > 5)	Idle ();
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
			if (atTarget)	Chase ();
		}
	}
	
	public override void Attack1 ()
	{		
		boredTime = 0;

		// A short immunity covers the start of the jump. vel (0, 14) sends it straight up, and the
		// landing is handled in UpdateAttack1.
		immuneTime = 0.4f;
		
		FacePlayer ();
		PlayAttack1 ();
		SetState(StateType.Attack1);	
		sound.PlaySound (2,trans.position);		
		vel = new Vector2 (0, 14);
	}
	
	public override void UpdateAttack1 ()
	{		
		if (hurtBy)	Hurt ();
		else
		{
			//Jump is done
			if (!Playing() && groundedCount > 0)
			{
				// Landing needs both Playing() false and groundedCount above zero, so a long fall
				// delays the shake, the slam sound and the return to Chase.
				Vibrate ();
				sound.PlaySound (0,trans.position);																
				Chase ();				
				attackTime = Random.Range (0.5f,1.5f);				
			}
		}
	}
	
	public override void Attack2 ()
	{	
		boredTime = 0;
		immuneTime = 0.1f;
		PlayAttack2 ();
		SetState(StateType.Attack2);	
		sound.PlaySound (2,trans.position);
		FacePlayer ();
		// Targets a point 8 units ahead at speed 8. UpdateAttack2 holds vel.x at 8 times facing
		// while the clip plays, so the charge keeps full speed until it ends.
		MoveTo (trans.position.x + 8 * facing, 8);
		vel.y = 8;
	}
	
	public override void UpdateAttack2 ()
	{		
		if (hurtBy)	Hurt ();
		else
		{
			//Charge up
			if (Playing())
			{
				SpawnDust ();
				vel.x = 8 * facing;
			}
			
			else
			{
				Chase ();				
				attackTime = Random.Range (1.5f,3);				
			}
		}
	}
	
	public override void DefendAir ()
	{	
		canDefend = true;
		PlaySpecific ("A_HeavyCop_Idle2");
		// PlaySpecific only starts a clip when animState is not Specific. Clearing it here lets
		// the first hurtPlayer frame in UpdateDefendAir switch to the DefendAir clip. Later calls
		// in this state leave that clip playing.
		animState = AnimStateType.None;
		boredTime = 0;
		immuneTime = 1.2f;
		SetState(StateType.Defend1);
	}
	
	public override void UpdateDefendAir ()
	{	
		//Hurt player
		if (hurtPlayer)
		{
			// About 2 frames in 300 while hurting the player, it says one of two lines, each with
			// half that chance.
			if (Random.Range (0,300) < 2)
			{
				if (Random.Range (0,100) > 50)	Say (15,3);
				else							Say (16,3);
			}
			
			PlaySpecific ("A_HeavyCop_DefendAir");
			sound.PlaySound (3,trans.position);
			vel.y = 8;
			flash = 0.8f;
		}
		
		//Check if the player is under him
		if (AggroLOS())
		{
			if (Mathf.Abs (AggroPos().x - trans.position.x) > 2)	canDefend = false;
		}
		
		//Immunity over
		if (immuneTime < 0 )	canDefend = false;
		
		//Idle
		if (!canDefend && !Playing ())
		{
			// Forcing immuneTime negative ends the defensive immunity the moment the cop leaves
			// this state.
			immuneTime = -1;			
			if (Random.Range (0,100) < 50)		Chase ();
			else								Idle ();
		}
	}
	
	public override void DefendGround ()
	{
		PlaySpecific ("A_HeavyCop_DefendGround");					
		boredTime = 0;
		immuneTime = 0.1f;				
		flash = 0.8f;
		vel.y = 3;
		SetState(StateType.Defend2);
		sound.PlaySound (0,trans.position,0.5f,0.5f);
	}
	
	public override void UpdateDefendGround ()
	{
		// hurtBy is not checked here, so the defend clip always finishes before a 50/50 choice
		// between Chase and Idle.
		if (!Playing ())
		{
			if (Random.Range (0,100) < 50)		Chase ();
			else								Idle ();
		}
	}
	
	public override void UpdateDead ()	{  PlayDead();  }

	public override void Alert ()
	{
		var aggroPos = new Vector3();
		var dist = new Vector2 (); 
		
		
		if (Player.joeScript.enabled)
		{
			aggroPos = Player.joeScript.trans.position;
			dist = new Vector2 (Mathf.Abs(aggroPos.x - trans.position.x),Mathf.Abs(aggroPos.y - trans.position.y));
            if (dist.x < aggroRangeX && dist.y < aggroRangeY)
			{
				FacePosition (aggroPos.x);
				AggroLOS();
				Chase ();
			}
		}
		
		if (Player.jimScript.enabled)
		{
			aggroPos = Player.jimScript.trans.position;
			dist = new Vector2 (Mathf.Abs(aggroPos.x - trans.position.x),Mathf.Abs(aggroPos.y - trans.position.y));
			if (dist.x < aggroRangeX && dist.y < aggroRangeY)
			{
				FacePosition (aggroPos.x);
				AggroLOS();
				Chase ();
			}
		}
	}
	
	public override void Vibrate ()
	{
		//Shake
		var renderPos = new Vector2 (Render.script.trans.position.x,Render.script.trans.position.y);
		var abovePos = new Vector2 (trans.position.x,trans.position.y + 2);
		// Strength falls linearly with the distance from Render.script's position to a point 2
		// above the cop. At 4 units it is 0.6, which adds 0.18 shake and sets volume to 0.48; at
		// 10 or more it is 0.
		var strength = 1 - Mathf.Clamp01 (Vector2.Distance (renderPos, abovePos) * 0.1f);
		CameraManager.script.shakeSpeed.y += strength * 0.3f;		
		sound.PlaySound (1,trans.position,strength * 0.8f,-0.5f);
	}
	
	public override void PlayIdle ()
	{
		if (animState != AnimStateType.Idle)
		{
			if (Random.Range (0,100) < 50)	anim.Play("A_HeavyCop_Idle1");
			else							anim.Play("A_HeavyCop_Idle2");
			
			animState = AnimStateType.Idle;				
			anim.GetCurrentAnimation().speed = 1;
		}
	}
	
	public override void PlayWalk ()
	{
		if (animState != AnimStateType.Walk)
		{			
			animState = AnimStateType.Walk;
			anim.Play("A_HeavyCop_Walk");
			anim.GetCurrentAnimation().speed = 1.2f;
		}
	}
	
	public override void PlayRun ()
	{
		if (animState != AnimStateType.Run)
		{			
			animState = AnimStateType.Run;
			anim.Play("A_HeavyCop_Walk");
			anim.GetCurrentAnimation().speed = 2.5f;
		}
	}
	
	public override void PlayAttack1 ()
	{
		if (animState != AnimStateType.Attack1)
		{			
			sound.PlaySound (1,trans.position);
			animState = AnimStateType.Attack1;
			anim.Play("A_HeavyCop_Attack1");
			anim.GetCurrentAnimation().speed = 1;
		}
	}
	
	public override void PlayAttack2 ()
	{
		if (animState != AnimStateType.Attack2)
		{			
			sound.PlaySound (1,trans.position);
			animState = AnimStateType.Attack2;
			anim.Play("A_HeavyCop_Attack2");
			anim.GetCurrentAnimation().speed = 1;
		}
	}
	
	public override void PlaySpecific (string s)
	{
		if (animState != AnimStateType.Specific)
		{			
			sound.PlaySound (1,trans.position);
			animState = AnimStateType.Specific;
			anim.Play(s);
			anim.GetCurrentAnimation().speed = 1;
		}
	}
	
	public override void PlayHurt ()
	{
		if (animState != AnimStateType.Hurt)
		{			
			animState = AnimStateType.Hurt;
			anim.Play("A_HeavyCop_Hurt");
			anim.GetCurrentAnimation().speed = 1.5f;
		}
	}
	
	public override void PlayDead ()
	{
		if (animState != AnimStateType.Dead)
		{
			SayRandom (EnemySay.Dead);
			// Movement stops when the death clip starts. The animState guard makes this run once,
			// although UpdateDead calls it every frame.
			CancelMovement ();
			anim.Play("A_HeavyCop_Death");
			animState = AnimStateType.Dead;
		}
	}
}
