/*
 * Runs a ninja enemy with its own MediumNinjaState field instead of BaseAI's state. Each entry
 * method (Idle, Run, RunRandom, AttackAir, AttackGround, Hurt, Die) sets animation, movement,
 * state and collider together, and Update dispatches to the matching UpdateX each frame. Being
 * hurt and hitting the player are handled before dispatch, so they override the current state for
 * that frame. The collider is resized per state, and attacks widen it and push it forward by
 * facing.
 */
using UnityEngine;

public enum MediumNinjaState{Idle, Run, AttackGround, AttackAir, Hurt, Dead}

[System.Serializable]
public class MediumNinja : BaseAI
{
	/// <summary>
	/// This lets a Smart ninja air-attack from UpdateRun whatever the height gap; it is cleared
	/// once used.
	/// </summary>
	public bool forceAirAttack = false;
	
	private MediumNinjaState mediumNinjaState;

	public override void Start()
	{
		script = this;

		SetupBaseAI();

		cCollider.SetSize(uCollider.size.x * 0.4f, uCollider.size.y * 0.5f);
		cCollider.SetOffset(cOffset.botCenter);
		
		starsOffset = new Vector3(0.85f, 0.6f, -9999);

		type = EnemyType.MediumNinja;

		maxHealth = 2;
		
		// Decide on run speed by intelligence
		if (intelligence == AIType.Stupid) runSpeed = 2.0f;
		if (intelligence == AIType.Average) runSpeed = 3.0f;
		if (intelligence == AIType.Smart) runSpeed = 3.5f;
	}

	public override void Reset()
	{
		ResetBaseAI();
		Idle();
	}
	
	public override void Update()
	{
		UpdateBaseAI();
		if (Game.paused) return;
		
		// Hurt
		if (hurtBy) {
			// This runs on each frame hurtBy is set. Die ignores repeat calls once dead.
			if (health < 1) {
				Die();
			}
			else {
				Hurt();
			}
		}
		
		// Attack
		if (hurtPlayer) {
			FacePlayer();
			AttackGround();
		}

		// Combat chatter is only said in Run and the two attack states.
		switch (mediumNinjaState) {
		case MediumNinjaState.Idle:					UpdateIdle(); break;
		case MediumNinjaState.Run:					SayRandom(EnemySay.Combat);
													UpdateRun(); break;
		case MediumNinjaState.AttackGround:			SayRandom(EnemySay.Combat);
													UpdateAttackGround(); break;
		case MediumNinjaState.AttackAir:			SayRandom(EnemySay.Combat);
													UpdateAttackAir(); break;
		case MediumNinjaState.Hurt:					UpdateHurt(); break;
		case MediumNinjaState.Dead:					UpdateDead(); break;
		}
		
		EndAI();
		cCollider.Draw();
	}

	public override void Idle()
	{
		CancelMovement();
		PlayAnim("Medium ninja idle", 1.0f);
		
		mediumNinjaState = MediumNinjaState.Idle;
		
		cCollider.SetSize(0.5f, 0.8f);
		// The offset uses facing at call time and is only recomputed by the next entry method.
		cCollider.SetOffset(0.1f * facing, 0.7f);
	}
	
	public override void UpdateIdle()
	{
		// Nothing is decided while stateTime is non-negative; the ninja only chatters.
		if (stateTime < 0) {
			if (Aggro()) {
				Run();
			}
			else {
				RunRandom();
			}
		}
		else {
			SayRandom(EnemySay.Idle);
		}
	}
	
	public override void Run()
	{
		PlayAnim("Medium ninja run", 1.0f);
		
		mediumNinjaState = MediumNinjaState.Run;
		
		// Run to player
		if (Random.Range(0, 100) > 30) {
			MoveTo(AggroPos().x, runSpeed);
		}
		// Run back and forth
		else {
			FacePlayer();
			MoveTo(trans.position.x + Random.Range(-5.0f, 5.0f), runSpeed);
		}
		
		cCollider.SetSize(0.5f, 0.8f);
		cCollider.SetOffset(0.2f * facing, 0.7f);
	}
	
	public override void RunRandom()
	{
		PlayAnim("Medium ninja run", 1.0f);
		
		mediumNinjaState = MediumNinjaState.Run;

		MoveTo(startPos.x + Random.Range(-patrolRange, patrolRange), runSpeed);
		
		cCollider.SetSize(0.5f, 0.8f);
		cCollider.SetOffset(0.2f * facing, 0.7f);
	}
	
	public override void UpdateRun()
	{
		bool aggro = Aggro();
		Vector3 target = AggroPos();
		Vector2 targetDistance = new Vector2(Mathf.Abs(target.x - trans.position.x), Mathf.Abs(target.y - trans.position.y));
		
		// Turn away on wall collision
		if (wallCollision != 0 && stateTime < 0) {
			// The ninja turns 2–4 units away from the wall, and stateTime blocks another turn for
			// 0.5–1.5.
			MoveTo(trans.position.x - (wallCollision * Random.Range(2.0f, 4.0f)), runSpeed);
			stateTime = Random.Range(0.5f, 1.5f);
		}
		
		// While outside startPos ± patrolRange, a new target inside the range is rolled every
		// frame.
		if (leash) {
			if (trans.position.x < startPos.x - patrolRange) {
				RunRandom();
			}
			if (trans.position.x > startPos.x + patrolRange) {
				RunRandom();
			}
		}

		if (atTarget) {
			stateTime = Random.Range(0.5f, 1.5f);
			Idle();
		}
		else {
			// Sneak up above if slightly separated with a decent height
			if (Smart() && targetDistance.x < 6) {
				// Used on higher platforms
				if (forceAirAttack || (targetDistance.y > 2 && targetDistance.y < 6 && target.y > trans.position.y)) {
					// An air attack needs the ninja grounded and the cooldown below zero.
					if (groundedCount > 0 && attackTime < 0) {
						forceAirAttack = false;
						AttackAir();
						return;
					}
				}
			}
			
			// Attack if close by
			if (aggro && !Stupid() && targetDistance.x < 4) {
				AttackGround();
			}
		}
	}
	
	public override void AttackAir()
	{
		immuneTime = 1.0f;
		FacePlayer();
		PlayAnim("Medium ninja attack 1", 1.0f);
		
		mediumNinjaState = MediumNinjaState.AttackAir;
		
		// The lunge targets 12 units ahead at double run speed; vel.y 16 makes it a leap.
		MoveTo(trans.position.x + facing * 12.0f, runSpeed * 2.0f);
		vel.y = 16.0f;
		
		sound.PlaySound("EnemyAttack", trans.position);
		
		cCollider.SetSize(1.3f, 0.8f);
		cCollider.SetOffset(0.7f * facing, 0.7f);
	}
	
	public override void UpdateAttackAir()
	{
		// Restore collider
		if (!Playing()) {
			cCollider.SetSize(0.5f, 0.8f);
			cCollider.SetOffset(0.1f * facing, 0.7f);
		}
		
		// Set up for idling (attackTime)
		if (groundedCount > 0 && !Playing()) {
			Idle();
			// The cooldown is set after Idle, which does not touch attackTime.
			attackTime = Random.Range(2.0f, 4.0f);
		}
	}
	
	public override void AttackGround()
	{
		boredTime = 0;
	
		FacePlayer();
		PlayAnim("Medium ninja attack 2", 1.0f);

		mediumNinjaState = MediumNinjaState.AttackGround;
		
		MoveTo(trans.position.x + facing * 12.0f, runSpeed * 2.0f);
		
		sound.PlaySound("EnemyAttack", trans.position);
		
		cCollider.SetSize(1.1f, 0.8f);
		cCollider.SetOffset(0.55f * facing, 0.7f);
	}
	
	public override void UpdateAttackGround()
	{
		// Wall collision, go the other way
		if (wallCollision != 0 && stateTime < 0) {
			stateTime = Random.Range(0.5f, 1.5f);
			RunRandom();
		}
		// Attack ended
		else if (!Playing()) {
			CancelMovement();
			
			// Values 61..99 (39 in 100) chain another lunge.
			if (Random.Range(0, 100) > 60) {
				AttackGround();
			}
			else {
				Idle();
			}
		}
	}
	
	public override void Hurt()
	{
		CancelMovement();
		PlayAnim("Medium ninja hurt", 1.0f);
		
		mediumNinjaState = MediumNinjaState.Hurt;
		
		SayRandom(EnemySay.Hurt);
		
		cCollider.SetSize(0.5f, 0.8f);
		cCollider.SetOffset(0.1f * facing, 0.7f);
	}
	
	public override void UpdateHurt()
	{
		if (!Playing()) {
			Idle();
		}
	}
	
	public override void Die()
	{
		// This guard keeps repeated hurtBy frames from replaying the death clip and line.
		if (mediumNinjaState == MediumNinjaState.Dead) return;
		
		PlayAnim("Medium ninja death", 1.0f);

		mediumNinjaState = MediumNinjaState.Dead;
		
		SayRandom(EnemySay.Dead);
	}

	/// <summary>
	/// A dead ninja stays as it is; only the death clip from Die plays.
	/// </summary>
	public override void UpdateDead()
	{
	}
}
