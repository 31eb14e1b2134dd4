/*
 * A stationary tear-gas cop: Reset turns physics off, and only the Idle, Hurt, Attack1 and Dead
 * states have handlers, so it never moves. While aggroed in Idle, it starts an attack on 29% of
 * frames once attackTime is below zero. Each finished attack sets a new wait of 2 to 2 +
 * attackTimeDelay. Shoot lobs a canister whose angle and speed come from the distance to the aggro
 * position.
 */
using UnityEngine;

[System.Serializable]
public class CopTeargas : BaseAI
{
	Transform parentHack;
	Vector3 parentHackPos;
	GameObject shootObj;
	Transform shootTrans;
	/// <summary>
	/// Extra random spread added to the wait after each attack: 3, 2 or 1 for Stupid, Average or
	/// Smart.
	/// </summary>
	float attackTimeDelay;
	
	public override void Start()
	{
		script = this;
		SetupBaseAI();
		
		cCollider.SetSize( 0.3f, 0.9f );
		cCollider.SetOffset( cOffset.botCenter );
		
		starsOffset = new Vector3( -0.3f, 0.7f, -0.005f );
		
		type = EnemyType.CopTeargas;
		maxHealth = 2;
		
		if( intelligence == AIType.Stupid )
		{
			attackTimeDelay = 3.0f;
		}
		
		if( intelligence == AIType.Average )
		{
			attackTimeDelay = 2.0f;
		}
		
		if( intelligence == AIType.Smart )
		{
			attackTimeDelay = 1.0f;
		}

		shootObj       = new GameObject();
		shootTrans     = shootObj.transform;
		shootTrans.parent        = trans;
		// The sign of x here does not matter, because Shoot replaces it with facing's sign.
		shootTrans.localPosition = new Vector3( -0.43f, 1.43f, 0 );
	}
	
	public override void Reset()
	{
		ResetBaseAI();
		Idle();
		// Set after Idle, so physics stays off from the first frame.
		usePhysics = false;
	}
	
	public override void Update()
	{
		UpdateBaseAI();
		if( Game.paused )
			return;
		
		switch( state )
		{
			case StateType.Idle:       UpdateIdle();      break;
			case StateType.Hurt:       UpdateHurt();      break;
			case StateType.Attack1:    UpdateAttack1();   break;
			case StateType.Dead:       UpdateDead();      break;
		}
		EndAI();
	}
	
	public override void Hurt()
	{
		SayRandom( EnemySay.Hurt );
		boredTime  = 0;
		attackTime = 1;
		PlayHurt();
		SetState( StateType.Hurt );
		CancelMovement();
	}
	
	public override void UpdateHurt()
	{
		// After a hit it returns to Idle, which faces the player again.
		if( !Playing() )
			Idle();
	}
	
	public override void Idle()
	{
		FacePlayer();
		Vector2 scale = sprite.scale;
		scale.x = -scale.x;
		sprite.scale = scale;
		PlayIdle();
		SetState( StateType.Idle );
		CancelMovement();
	}
	
	public override void UpdateIdle()
	{
		if( hurtBy )
			Hurt();
		else if( Aggro() )
		{
			SayRandom( EnemySay.Combat );
			// Random.Range(0, 100) > 70 passes for 71..99, i.e. 29% per frame.
			if( attackTime < 0 && Random.Range(0, 100) > 70)
				Attack1();
		}
		else
			SayRandom( EnemySay.Idle );
	}
	
	public override void Attack1()
	{
		FacePlayer();
		boredTime = 0;
		// Gives 0.4 of immunity at the start of each attack.
		immuneTime = 0.4f;
		PlayAttack1();
		SetState( StateType.Attack1 );
	}
	
	public override void UpdateAttack1()
	{
		if( hurtBy )
			Hurt();
		else
		if( !Playing() )
		{
			Idle();
			// For example, Average waits between 2.0 and 4.0.
			attackTime = Random.Range( 2.0f, 2.0f + attackTimeDelay );
		}
	}
	
	public override void Shoot()
	{
		Vibrate();
		sound.PlaySound( 0, trans.position );
		flash = 0.8f;
		
		Vector3 localPos = shootTrans.localPosition;
		if( facing < 0 )
			localPos.x = -Mathf.Abs(localPos.x);
		else
			localPos.x =  Mathf.Abs(localPos.x);
		shootTrans.localPosition = localPos;
		
		var aggroPos = AggroPos();
		Vector2 diffAggroPos = new Vector2( Mathf.Abs(aggroPos.x - trans.position.x), Mathf.Abs(aggroPos.y - trans.position.y) );
		var aggroMag = diffAggroPos.magnitude;
		float angle       = 0.0f;
		float speed       = 0.0f;

		// Aims upward only when the target is higher: 20 degrees per unit of height, capped at 60,
		// plus 0–9. Every shot is then raised to at least 30, e.g. 1 unit above gives 30 and 4
		// above gives 60–69.
		if( aggroPos.y > trans.position.y )
			angle = Mathf.Abs(Mathf.Clamp(diffAggroPos.y*20,0,60)) + Random.Range(0,10);
		
		if( angle < 30 )
			angle = 30;
		
		// Speed grows with distance, e.g. at distance 5: (10 + 1) * 0.8 = 8.8.
		speed = (aggroMag*2 + Random.Range(0.5f,1.5f))*0.8f;
		
		// Adds the local offset directly to the world position, without the cop's rotation or
		// scale.
		Vector2 spawnPos = trans.position + shootTrans.localPosition;
		// angle*facing tilts the shot upward whichever way the cop faces.
		Vector3 shootDir    = Quaternion.Euler( 0, 0, trans.eulerAngles.z + angle*facing ) * (Vector3.right*facing);                         
		
		ParticleFX.script.TeargasCan( spawnPos, shootDir*speed, cLight );
	}
	
	public override void UpdateDead()
	{
		PlayDead();
	}
	
	public override void Vibrate()
	{
		Vector2 renderPos = Render.script.trans.position;
		Vector2 abovePos  = trans.position + new Vector3(0,2);
		// Strength is 1 when the view is at the point 2 units above the cop and falls linearly to
		// 0 at 10 units, e.g. 4 units away gives 0.6.
		var strength      = 1.0f - Mathf.Clamp01( Vector2.Distance(renderPos, abovePos) * 0.1f );
		
		CameraManager.script.shakeSpeed.y += strength*0.3f;
		sound.PlaySound( 1, trans.position, strength*0.8f, -0.5f );
	}
	
	public override void PlayIdle()
	{
		if( animState != AnimStateType.Idle )
		{
			anim.Play("A_Cop_Teargas_Idle");		
			animState = AnimStateType.Idle;
			anim.GetCurrentAnimation().speed = 1.0f;
		}
	}
	
	public override void PlayHurt()
	{
		if( animState != AnimStateType.Hurt )
		{
			anim.Play("A_Cop_Teargas_Hurt");		
			animState = AnimStateType.Hurt;
			anim.GetCurrentAnimation().speed = 1.0f;
		}
	}
	
	public override void PlayAttack1()
	{
		if( animState != AnimStateType.Attack1 )
		{
			// Because of the animState guard, this sound plays once per attack.
			sound.PlaySound( 1, trans.position );
			animState = AnimStateType.Attack1;
			anim.Play("A_Cop_Teargas_Shoot");
			anim.GetCurrentAnimation().speed = 1.0f;
		}
	}
	
	public override void PlayDead()
	{
		if( animState != AnimStateType.Dead )
		{
			SayRandom( EnemySay.Dead );
			anim.Play("A_Cop_Teargas_Death");
			animState = AnimStateType.Dead;
			anim.GetCurrentAnimation().speed = 1.0f;
		}
	}
}
