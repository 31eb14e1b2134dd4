/*
 * A one-health enemy driven by a per-frame state machine, with a cloak flag that decides its
 * behaviour. Update runs the base step, dispatches on state, then sets immunity and collision from
 * the cloak flag. Idle and Chase roll random animations. Chase either attacks when uncloaked, or
 * starts sneaking when cloaked: the sprite's alpha fades to 0, the enemy walks to a random point
 * near its start, then fades back in. Start builds a child transform that Shoot uses as the
 * muzzle. Reset, the constructor and SetCloak are the shown writers of the cloak flag.
 */
using UnityEngine;

[System.Serializable]
public class Hitman : BaseAI {

	public bool moveWhenCloaked;

	bool cloaked;
	bool sneaking = false;
	GameObject shootObj;
	Transform shootTrans;

	public Hitman(){
		cloaked = true;
	}

	public override void Start()
	{
		script = this;
		
		SetupBaseAI();
		// The collider is half the size of uCollider and anchored at its bottom centre.
		cCollider.SetSize(uCollider.size.x * 0.5f, uCollider.size.y * 0.5f);
		cCollider.SetOffset(cOffset.botCenter);
		
		starsOffset = new Vector3(0.1f, 0.6f, -0.005f);
		
		type = EnemyType.Hitman;
		maxHealth = 1;
		
		walkSpeed = 1;
		
		// This child object is parented to trans so the muzzle point moves with the enemy. Shoot
		// flips its x sign to match facing.
		shootObj = new GameObject();
		shootTrans = shootObj.transform;
		shootTrans.parent = trans;
		shootTrans.localPosition = new Vector3(1, 0.64f);
	}

	public override void Reset()
	{
		ResetBaseAI();
		Idle();
		cloaked = true;
		sneaking = false;
		originalColour.a = 0.5f;
	}

	public override void Update(){
		UpdateBaseAI();
		// While paused, the state handlers, cloak handling, EndAI and the collider draw are all
		// skipped.
		if (Game.paused) return;
		
		switch(state){
		case StateType.Idle: 		UpdateIdle(); 			break;
		case StateType.Chase: 		UpdateChase(); 			break;
		case StateType.MoveToLocation: UpdateMoveToLocation(); 	break;
		case StateType.Attack1:		UpdateAttack1(); 		break;
		case StateType.Dead:		UpdateDead(); 			break;
		}

		// This runs after the state handler, so any immuneTime set by a state method this frame is
		// replaced by 1 or -1.
		if (cloaked){
			immuneTime = 1;
			useCollision = false;
		} else {
			immuneTime = -1;
			useCollision = true;
		}

		EndAI();
		cCollider.Draw();
	}

	public override void Idle(){
		FacePlayer();
		CancelMovement();

		if (cloaked){
			// The int Range gives 0..99, so 69 rolls in 100 pick one of the two faded idles at a
			// random speed. The rest play the fade-in.
			if (Random.Range(0, 100) > 30){
				if (Random.Range(0, 100) > 50) PlayAnim("Hitman idle faded 1", Random.Range(0.5f, 2f));
				else PlayAnim("Hitman idle faded 2", Random.Range(0.5f, 2f));
			} else PlayAnim("Hitman idle fade in", 2);
		} else {
			PlayAnim("Hitman idle fade out", 2);
		}
		SetState(StateType.Idle);
	}

	public override void UpdateIdle(){
		SayRandom(EnemySay.Idle);

		// Alpha rises 1 per second up to 1. From the 0.5 that Reset sets, the sprite is opaque
		// after 0.5 s.
		originalColour.a = originalColour.a + (1 * Engine.dt);
		if (originalColour.a > 1) originalColour.a = 1;

		if (Aggro()){
			if (!cloaked) Attack1();
			else Chase();
		}

		// When the idle animation ends, Idle runs again and rolls a new one.
		if (!Playing()) Idle();
	}

	public override void Chase(){
		FacePlayer();
		boredTime = 0;
		SetState(StateType.Chase);
	}

	public override void UpdateChase(){
		SayRandom(EnemySay.Combat);

		if (sneaking){
			originalColour.a = originalColour.a - (1 * Engine.dt);
			// Once fully faded, the enemy walks to a random x within aggroRangeX of startPos.x.
			if (originalColour.a < 0){
				originalColour.a = 0;
				MoveToLocation(startPos.x + Random.Range(-aggroRangeX, aggroRangeX));
			}
		} else {
			originalColour.a = originalColour.a + (1 * Engine.dt);
			if (originalColour.a > 1) originalColour.a = 1;
		}

		// The chase logic only runs at full opacity. While sneaking it returns here every frame
		// until MoveToLocation changes state.
		if (originalColour.a < 0.999f) return;
		
		bool aggroed = Aggro();
		Vector3 aggroPos = AggroPos();
		Vector2 aggroOffset = new Vector2(Mathf.Abs(aggroPos.x - trans.position.x), Mathf.Abs(aggroPos.y - trans.position.y));
		
		FacePlayer();
		if (!cloaked){
			// Within 3 units horizontally the enemy never shoots and only replays the fast
			// fade-out. From 3 units out it shoots when attackTime is below 0.
			if (aggroOffset.x < 3){
				if (!Playing()) PlayAnim("Hitman idle fade out fast", 2);
			} else if (attackTime < 0){
				if (!Playing()) Attack1();
			} else if (!Playing()){
				PlayAnim("Hitman idle fade out", 2);
			}
		} else {
			if (aggroOffset.x > 4.2f){
				if (!Playing()) PlayAnim("Hitman idle fade in", 2);
			} else if (!Playing()){
				// Values 41..99 (59 of 100) keep it idling in place. Otherwise it begins sneaking,
				// and the return skips the bored check.
				if (Random.Range(0, 100) > 40){
					if (Random.Range(0, 100) > 50) PlayAnim("Hitman idle faded 1", Random.Range(0.5f, 2f));
					else PlayAnim("Hitman idle faded 2", Random.Range(0.5f, 2f));
				} else {
					sneaking = true;
					return;
				}
			}
		}

		if (!aggroed) {
			if (boredTime > 5) Idle();
		} else boredTime = 0;
	}

	public override void MoveToLocation(float x){
		MoveTo(x, walkSpeed);
		boredTime = 0;
		SetState(StateType.MoveToLocation);
	}
	
	public override void UpdateMoveToLocation(){
		if (Mathf.Abs(vel.x) > 2) SpawnDust();
		boredTime = 0;

		if (leash){
			if (trans.position.x > startPos.x + aggroRangeX) MoveTo(startPos.x, runSpeed);
			if (trans.position.x < startPos.x - aggroRangeX) MoveTo(startPos.x, runSpeed);
		}
		// Arriving clears sneaking and re-enters Chase. There the alpha climbs from 0 back to 1
		// before any chase decision runs.
		if (atTarget){
			sneaking = false;
			Chase();
		}
	}

	public override void Attack1(){
		boredTime = 0;
		immuneTime = 0.4f;
		FacePlayer();
		PlayAnim("Hitman shoot", 1.3f);
		SetState(StateType.Attack1);
	}

	public override void UpdateAttack1(){
		if (!Playing()){
			animState = (AnimStateType)(-1);
			PlayAnim("Hitman idle fade out fast", 1);
			Chase();
			// The next shot waits a random 2–4 s cooldown.
			attackTime = Random.Range(2f, 4f);
		}
	}

	public override void Shoot(){
		flash = 0.8f;

		if (facing < 0){
			// The muzzle x is kept at the same magnitude, signed by facing.
			shootTrans.localPosition = new Vector3(-Mathf.Abs(shootTrans.localPosition.x), shootTrans.localPosition.y, shootTrans.localPosition.z);
		} else {
			shootTrans.localPosition = new Vector3(Mathf.Abs(shootTrans.localPosition.x), shootTrans.localPosition.y, shootTrans.localPosition.z);
		}

		// The local offset is added unrotated and unscaled. Facing -1 at world (5, 0) gives a
		// muzzle at (4, 0.64).
		Vector2 pos = trans.position + shootTrans.localPosition;
		Vector3 dir = Quaternion.Euler(0, 0, trans.eulerAngles.z) * (Vector3.right * facing);
		// The bullet travels at 24 units along the facing direction, rotated by the body's z
		// angle.
		ParticleFX.script.SpawnBullet(pos, dir * 24, trans.eulerAngles.z, cLight);
		sound.PlaySound(2, trans.position);
	}

	public override void UpdateDead(){
		// A faded hitman becomes fully visible while dying: from alpha 0 this takes about 0.67 s.
		originalColour.a = originalColour.a + 1.5f * Engine.dt;
		if (originalColour.a > 1) originalColour.a = 1;
		PlayDead();
	}

	public override void SetCloak(bool c)
	{
		cloaked = c;
	}

	public override void Vibrate()
	{
		Vector2 renderPos = Render.script.trans.position;
		Vector2 abovePos = trans.position + new Vector3(0, 2);
		// Strength falls off linearly from the point 2 units above the enemy to the camera. It is
		// 0 at 10 units or more. At 4 units strength is 0.6: shake +0.18, volume 0.48.
		float strength = 1 - Mathf.Clamp01(Vector2.Distance(renderPos, abovePos) / 10);

		CameraManager.script.shakeSpeed.y = CameraManager.script.shakeSpeed.y + (strength * 0.3f);
		sound.PlaySound(1, trans.position, (strength * 0.8f), -0.5f);
	}

	public override void PlayAnim(string s, float speed)
	{
		anim.Play(s);
		// The speed applies to the clip just started. Idle passes a random 0.5–2.
		anim.GetCurrentAnimation().speed = speed;
	}

	public override void PlayDead(){
		// The guard makes the death line and animation start once, although UpdateDead calls this
		// every frame.
		if (animState != AnimStateType.Dead){
			SayRandom(EnemySay.Dead);
			anim.Play("Hitman death");
			animState = AnimStateType.Dead;
		}
	}
}
