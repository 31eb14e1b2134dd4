/*
 * Runs an ambient pigeon that sits and wanders around startPos, flies away when aggro triggers,
 * and is collected on player contact. Update checks collection before the state switch and clears
 * collidedPlayer every frame. Bonus pigeons award score and are only reset in Start, so a
 * collected bonus pigeon stays collected across Reset calls. waiting delays flight for 2 units of
 * Engine.dt after each Reset. When a pigeon leaves view or finishes its poof, it moves to the
 * inactive layer and is either hidden as Dead if respawn is set or put to Sleep.
 */
using UnityEngine;

[System.Serializable]
public class Pigeon : BaseAI
{
	public 	bool 		bonus = false;

	private Vector2		vel1;
	private Vector2		vel2;
	private float 		idleTime;
	private	float		flightSpeed = 0;
	private bool		collected = false;
	private	float		waiting = 0;
	
	private Vector3		pigeonPos;
	
	public override void Awake()
	{
		pigeonPos = transform.position;
	}
	
	// Called when the game is loading, for all objects (so reference other objects on start ONLY!)
	public override void Start()
	{
		script = this;

		type = EnemyType.Pigeon;

		SetupBaseAI();
		
		cCollider.SetSize(0.4f, 0.4f);
		cCollider.SetOffset(cOffset.botCenter);

		// The depth is forced to the pigeon layer unless a custom position is used; startPos is
		// taken afterwards so patrols keep that depth.
		if (useCustomPosition == false) {
			trans.position = new Vector3(trans.position.x, trans.position.y, Depth.PIGEON);
		}

		startPos = trans.position;

		if (bonus) {
			ResetBaseAI();
			Idle();
			collected = false;
		}
	}

	public override void Reset()
	{
		
		if (bonus == false) {
			ResetBaseAI();
			Idle();
			collected = false;
		}
		
		// This is decremented by Engine.dt in Update; flight is allowed once it drops below zero.
		waiting = 2;
	}
	
	// Called once per frame, after start (engine code inbetween)
	public override void Update()
	{
		UpdateBaseAI();
		if (Game.paused) return;

		waiting -= 1 * Engine.dt;
		
		// Dead pigeons (hidden after flying off or poofing) cannot be collected.
		if (collidedPlayer && collected == false && state != StateType.Dead) {
			CollectPigeon(collidedPlayer);
		}
		// Clearing the contact means it only counts in the frame it was reported.
		collidedPlayer = null;
		
		switch (state) {
		case StateType.Idle: 				UpdateIdle(); break;
		case StateType.Patrol:				UpdatePatrol(); break;
		case StateType.Collected:			UpdateCollected(); break;
		case StateType.Fly:					UpdateFly(); break;
		}
		
		EndAI();
	}
	
	public override void Idle()
	{
		// The base scale is 0.02 and keeps the facing sign; PlayCollect enlarges it to 0.03.
		sprite.scale = new Vector2(0.02f * Mathf.Sign(sprite.scale.x), 0.02f);
		PlayIdle();
		
		SetState(StateType.Idle);
		CancelMovement();
	}
	
	public override void UpdateIdle()
	{
		PlayIdle();
		if (Aggro() && waiting < 0) {
			state = StateType.Fly;
			stateTime = -1;
		}
		else if (stateTime < 0) {
			state = StateType.Patrol;
		}
	}
	
	public override void UpdatePatrol()
	{
		PlayWalk();

		// A new random point is only chosen when there is no current target.
		if (!hasTarget) {
			MoveTo(Random.Range(startPos.x - patrolRange, startPos.x + patrolRange), walkSpeed);
		}

		if (atTarget) {
			stateTime = Random.Range(0.5f, 3.0f);
			state = StateType.Idle;
			hasTarget = false;
			atTarget = false;
		}

		if (Aggro() && waiting < 0) {
			state = StateType.Fly;
			stateTime = -1;
		}
	}

	public override void UpdateFly()
	{
		if (animState != AnimStateType.Fly) {
			anim.Play("A_Pigeon_Fly");
			animState = AnimStateType.Fly;
			
			flightSpeed = 3;
			// On the first flight frame, the starting velocity leans away from the player. For
			// example, with the player on the left, x is in -1.5..3. vel2 is a fixed acceleration
			// whose y is at least 0.6.
			if (AggroPos().x < tp.x) {
				vel1 = new Vector2(Random.Range(-1.5f, 3.0f), Random.Range(-1.0f, 3));
			} else {
				vel1 = new Vector2(Random.Range(-3.0f, 1.5f), Random.Range(-1.0f, 3));
			}
			vel2 = new Vector2(Random.Range(-4.0f, 4.0f), Random.Range(0.2f, 7)+0.4f);
		}
		// vel2 is integrated into vel1, then vel1 into position. For example, vel2.y of 3 adds 3
		// to vel1.y over one second of dt.
		vel1 += vel2 * Engine.dt;
		tp.x += vel1.x * Engine.dt;
		tp.y += vel1.y * Engine.dt;
		
		if (anim.GetCurrentAnimation() != null) {
			anim.GetCurrentAnimation().speed = flightSpeed;
		}
		
		// The flap speed decays at 0.8 per second from 3 to its floor of 1, which takes 2.5
		// seconds.
		flightSpeed -= 0.8f * Engine.dt;
		if (flightSpeed < 1) flightSpeed = 1;
		
		// The sprite faces the current horizontal flight direction.
		sprite.scale = new Vector2(Mathf.Abs(sprite.scale.x) * Mathf.Sign(vel1.x), sprite.scale.y);
		
		if (rend.isVisible == false) {
			gameObject.layer = Layer.ENEMYINACTIVE;
			if (respawn) {
				state = StateType.Dead;
				sprite.enabled = false;
				anim.enabled = false;
			}
			else {
				Sleep();
			}
		}
	}
	
	public override void UpdateCollected()
	{
		if (animState != AnimStateType.Collected) {
			anim.Play("A_Pigeon_Poof");
			anim.GetCurrentAnimation().speed = 0.2f;
			animState = AnimStateType.Collected;
		}
		
		// This waits for the poof to finish before deactivating.
		if (anim.IsPlaying("A_Pigeon_Poof") == false) {
			gameObject.layer = Layer.ENEMYINACTIVE;
			if (respawn) {
				state = StateType.Dead;
				sprite.enabled = false;
				anim.enabled = false;
			}
			else {
				Sleep();
			}
		}
	}

	// Called when a player runs into this pigeon's collider
	public override void CollectPigeon(Player p)
	{
		// The state check blocks double collection. Bonus score and the golden count are added
		// only once per bonus pigeon.
		if (state != StateType.Collected) {
			Game.script.stats.pigeons++;
			
			PlayCollect();

			p.collectedPigeons = p.collectedPigeons + 1;
			if (bonus && !collected) {
				p.score = p.score + score;
				collected = true;
				p.collectedGoldenPigeons = p.collectedGoldenPigeons + 1;
				
				GameDing.Ding(tp, score.ToString());
				
				Game.script.stats.goldenpigeons++;
			}

			Game.script.sound.PlaySound("Pigeon", tp);

			state = StateType.Collected;
			
			// Turn off our collision
			gameObject.layer = Layer.ENEMYINACTIVE;
		}
	}
	
	public override void PlayIdle()
	{
		if (animState != AnimStateType.Idle) {
			animState = AnimStateType.Idle;
			anim.Play("A_Pigeon_Sit");
			anim.GetCurrentAnimation().speed = 1;
		}
	}
	
	public override void PlayWalk()
	{
		if (animState != AnimStateType.Walk) {
			animState = AnimStateType.Walk;
			anim.Play("A_Pigeon_Walk");
			anim.GetCurrentAnimation().speed = 1.0f;
		}
	}
	
	public override void PlayCollect()
	{
		if (animState != AnimStateType.Collected) {
			animState = AnimStateType.Collected;
			anim.Play("A_Pigeon_Poof");
			anim.GetCurrentAnimation().speed = 0.2f;
			
			sprite.scale = new Vector2(0.03f * Mathf.Sign(sprite.scale.x), 0.03f);
		}
	}
}
