/*
 * Runs a fat ninja enemy, which can also act as a boss, with its own FatNinjaState machine on top
 * of BaseAI. Each Update derives immortality and immunity from the blocking and rolling flags,
 * keeps a boss inside its arena, handles hits and death, and times out any player it has squashed.
 * It then runs one state handler and sizes the collider for that state. The usual cycle is Idle to
 * Jump to Land to Roll and back to Idle, with Block taking over when a player is close in x but
 * well above or below. In boss mode death also starts slow motion and, once the death clip ends,
 * activates the goal for the killing player.
 */
using UnityEngine;

/// <summary>
/// These are the ninja's own states, used for dispatch in place of the base StateType.
/// </summary>
public enum FatNinjaState{Idle, Jump, Land, Block, Roll, Dead}

[System.Serializable]
public class FatNinja : BaseAI {
	public			bool		bossMode = true;
	/// <summary>
	/// With the default limits of -9999 and 9999 the arena clamp has no effect unless a level sets
	/// them.
	/// </summary>
	public			float		bossLeftLimit = -9999.0f;
	public			float		bossRightLimit = 9999.0f;
	private			FatNinjaState fatNinjaState;
	private			bool		engaged;
	private			bool		rolling;
	private			bool		blocking;
	private			bool		squashPlayer;
	private			Player		squashedPlayer;
	/// <summary>
	/// Seconds left before a squashed player's sprite is restored, and -1 when no player is
	/// squashed.
	/// </summary>
	private			float		squashedPlayerTime;
	private			float		pFacing;
	private			Player		killedByPlayer;
	/// <summary>
	/// Seconds of slow motion left after a boss death, and -1 otherwise.
	/// </summary>
	private			float		slowMoTime;

	//====================
	public override void Start() {
		script = this;
		if(bossMode) {
			// An out-of-range start is put 0.01 inside the limit, so the next check does not fire
			// again.
			if(transform.position.x < bossLeftLimit)  transform.position = new Vector3(bossLeftLimit+0.01f, transform.position.y, transform.position.z);
			if(transform.position.x > bossRightLimit) transform.position = new Vector3(bossRightLimit-0.01f, transform.position.y, transform.position.z);
		}
		base.SetupBaseAI();
		// These sizes only hold until the first Update, which sets a size for each state.
		cCollider.SetSize(uCollider.size.x*0.4f, uCollider.size.y*0.5f);
		cCollider.SetOffset(cOffset.botCenter);
		starsOffset	= new Vector3(0.85f, 0.6f, -9999f);
		type		= EnemyType.FatNinja;
		if(bossMode) {
			// A boss takes five hits instead of three, and its aggro range of 100 makes it react
			// to the player from almost anywhere in the arena.
			maxHealth	= 5;
			aggroRangeX	= 100;
			aggroRangeY	= 100;
			useCulling	= false;
		}
		else maxHealth	= 3;
	}
	//====================
	public override void Reset() {
		ResetBaseAI();
		Idle();
		rolling				= false;
		blocking			= false;
		squashedPlayer		= null;
		squashedPlayerTime	= -1;
		// Jumps need attackTime below zero, so this gives a delay before the first jump.
		attackTime			= 2.0f;
		// Update recomputes immortal from blocking and rolling every frame, so this only lasts
		// until the next Update.
		immortal			= true;
		killedByPlayer		= null;
		slowMoTime			= -1;
	}
	//====================
	public override void Update() {
		if(blocking || rolling) immortal = true;
		else                    immortal = false;
		//Enforce boss limits
		if(bossMode) {
			if(trans.position.x < bossLeftLimit)  trans.position = new Vector3(bossLeftLimit+0.01f, trans.position.y, trans.position.z);
			if(trans.position.x > bossRightLimit) trans.position = new Vector3(bossRightLimit-0.01f, trans.position.y, trans.position.z);
		}
		UpdateBaseAI();
		if(Game.paused) return;
		// Immunity is held at 10 for the whole roll and dropped to -1 as soon as rolling ends.
		if(rolling) immuneTime = 10.0f;
		else        immuneTime = -1;
		// Health is checked before immortality, so a hit that leaves health below 1 kills even
		// while blocking or rolling. Other hits only cause Hurt when the ninja is not protected.
		if(hurtBy)	 { if(health < 1) Die();  else if(!immortal) Hurt(); }
		//Check for player squash
		if(hurtPlayer && rolling) {
			// A player hit by the rolling ninja is flattened for 1 second to 0.06 by 0.01 scale,
			// keeping facing, and loses vertical speed.
			squashedPlayer			= hurtPlayer;
			squashedPlayerTime		= 1.0f;
			pFacing					= Mathf.Sign(squashedPlayer.sprite.scale.x);
			squashedPlayer.sprite.scale	= new Vector2(0.06f*pFacing,0.01f);
			hurtPlayer.vel.y		= 0;
		}
		//Release player
		if(squashedPlayer) {
			// After the timer runs out the player's normal 0.04 scale is restored, with facing
			// taken from the flattened sprite.
			squashedPlayerTime		= squashedPlayerTime-1.0f*Engine.dt;
			if(squashedPlayerTime < 0) {
				pFacing				= Mathf.Sign(squashedPlayer.sprite.scale.x);
				squashedPlayer.sprite.scale	= new Vector2(0.04f*pFacing,0.04f);
				squashedPlayer		= null;
			}
		}
		// Each state sets its own collider height, offset 0.1 units behind the facing side, except
		// Roll, which is centred.
		switch(fatNinjaState) {
			case FatNinjaState.Idle:	UpdateIdle();
											cCollider.SetSize(0.9f, 0.92f);
											cCollider.SetOffset(-0.1f*facing, 0.92f);
											break;
			case FatNinjaState.Jump:	SayRandom(EnemySay.Combat);
										UpdateJump();
											cCollider.SetSize(0.9f, 1.2f);
											cCollider.SetOffset(-0.1f*facing, 1.2f);
											break;
			case FatNinjaState.Land:	SayRandom(EnemySay.Combat);
										UpdateLand();
											cCollider.SetSize(0.9f, 0.7f);
											cCollider.SetOffset(-0.1f*facing, 0.7f);
											break;
			case FatNinjaState.Block:	SayRandom(EnemySay.Combat);
										UpdateBlock();
											cCollider.SetSize(0.9f, 1.1f);
											cCollider.SetOffset(-0.1f*facing, 1.1f);
											break;
			case FatNinjaState.Roll:	SayRandom(EnemySay.Combat); 
										UpdateRoll();
											cCollider.SetSize(0.9f, 0.9f);
											cCollider.SetOffset(0, 0.9f);
											break;
			case FatNinjaState.Dead:	UpdateDead();		break;
		}
		EndAI();
	}
	//====================
	public override void Idle() {
		// Movement is cancelled first so the ninja does not keep sliding while idle.
		CancelMovement();
		PlayAnim("Fat ninja idle", 1.0f);
		fatNinjaState = FatNinjaState.Idle;
	}
	//====================
	public override void UpdateIdle() {
		//Block
		if(ShouldBlock()) Block();
		//Jump on player
		else if(attackTime < 0 && Random.Range(0,100) < 10) Jump();
		//Try to roll
		else if(Aggro() && stateTime < 0 && Random.Range(0,100) < 5) Roll((int)Mathf.Sign(AggroPos().x-trans.position.x), 1.0f);
		else SayRandom(EnemySay.Idle);
	}
	//====================
	public override void Jump() {
		// Aggro range is widened to 100 only while the jump target is chosen, so the ninja leaps
		// at the player from any distance, then it is restored.
		Vector2 origAggro	= new Vector2(aggroRangeX, aggroRangeY);
		aggroRangeX			= 100;
		aggroRangeY			= 100;
		PlayAnim("Fat ninja jump", 2.0f);
		fatNinjaState		= FatNinjaState.Jump;
		FacePlayer();
		Aggro();
		// The speed passed is the horizontal gap itself, so a gap of 6 gives speed 6 and longer
		// jumps travel faster.
		MoveTo(AggroPos().x, Mathf.Abs(AggroPos().x-trans.position.x));
		vel.y				= 20.0f;
		aggroRangeX			= origAggro.x;
		aggroRangeY			= origAggro.y;
		// UpdateJump lands only when groundedCount is above zero again, so it is cleared at
		// takeoff.
		groundedCount		= 0;
		sound.PlaySound(1, trans.position);
	}
	//====================
	public override void UpdateJump() {
		//Squash player
		if(hurtPlayer && vel.y < 0) {
			// A player is only squashed on the way down, while vel.y is negative.
			squashedPlayer		= hurtPlayer;
			squashedPlayerTime	= 1.0f;
			pFacing				= Mathf.Sign(squashedPlayer.sprite.scale.x);
			squashedPlayer.sprite.scale	= new Vector2(0.06f*pFacing,0.01f);
		}
		//Swap to land animation
		if(!Playing() && groundedCount > 0) Land();
	}
	//====================
	public override void Land() {
		CancelMovement();
		CameraManager.script.shakeSpeed = new Vector2(2.0f, 6.0f);
		// If a player was squashed during the jump, the land clip is skipped and the ninja rolls
		// at once. Random.Range(-1, 2) on ints gives -1, 0 or 1.
		if(squashedPlayerTime > 0) Roll(Random.Range(-1, 2), 2.0f);
		else {
			// A normal landing clears every protection flag, so the land clip is when the ninja
			// can be hurt.
			immuneTime		= -1;
			immortal		= false;
			blocking		= false;
			rolling			= false;
			PlayAnim("Fat ninja land", 2.0f);
			fatNinjaState	= FatNinjaState.Land;
		}
		sound.PlaySound(0, trans.position);
	}
	//====================
	public override void UpdateLand() {
		//Switch to Roll
		if(!Playing()) Roll(Random.Range(-1, 2), 2.0f);
	}
	//====================
	public override void Roll(int dir, float speed) {
		//Face direction of movement
		FacePosition(trans.position.x+dir);
		// The roll clip starts here, but rolling only becomes true in StartRolling, which also
		// supplies the motion.
		PlayAnim("Fat ninja roll", speed);
		fatNinjaState	= FatNinjaState.Roll;
		sound.PlaySound(2, trans.position);
	}
	//====================
	public override void StartRolling() {
		rolling			= true;
		// The roll covers 12 units toward facing at speed 8 with a hop of 8: facing 1 at x 5
		// targets x 17.
		MoveTo(trans.position.x+facing*12, 8.0f);
		vel.y			= 8.0f;
	}
	//====================
	public override void UpdateRoll() {
		//Stop moving around
		if(!Floor()) CancelMovement();
		//Switch to Idle
		if(groundedCount > 0) {
			// Once the roll clip ends on the ground there is a 10 in 100 chance to jump, then 10
			// in 100 of the rest to roll again, about 19 percent in all. Otherwise the ninja
			// idles. Rolls stop at ledges because movement is cancelled when Floor finds nothing
			// ahead, and while airborne they shake the camera 49 times in 100, since only rolls of
			// 51 to 99 pass.
			if(!Playing()) {
				//Try to jump
				if(Random.Range(0,100) < 10) Jump();
				//Roll again
				else if(Random.Range(0,100) < 10) {
					FacePlayer();
					Roll((int)Mathf.Sign(facing), 1.0f);
				}
				//Idle
				else {
					Idle();
					// The idle wait and the next attack delay are randomised so the boss's rhythm
					// varies.
					stateTime			= Random.Range(0.5f, 2.0f);
					rolling				= false;
					attackTime			= Random.Range(4.0f, 10.0f);
				}
			}
		}
		//Else, add shake
		else if(Random.Range(0,100) > 50 && rolling) {
			//roll shake
			CameraManager.script.rollSpeed  = Random.Range(-3.0f, 3.0f);
		}
	}
	//====================
	public override void Block() {
		// Blocking counts as activity, so boredTime restarts.
		boredTime			= 0;
		PlayAnim("Fat ninja prepare", 1.0f);
		fatNinjaState		= FatNinjaState.Block;
		blocking			= true;
	}
	//====================
	public override void UpdateBlock() {
		FacePlayer();
		if(hurtBy)		{
			// A hit on the block starts an attack delay only if none is running, so repeated hits
			// do not keep pushing the next jump back.
			if(attackTime < 0) attackTime	= Random.Range(4.0f, 10.0f);
			PlayAnim("Fat ninja block", 1.0f);
		}
		// The block ends only when the player is no longer in the blocking zone and the current
		// clip has finished.
		if(!ShouldBlock() && !Playing()) {
			blocking		= false;
			Idle();
		}
	}
	//====================
	public override void Hurt() {
		// A hurt ninja rolls away from where it faced at double speed, and blocking stays true so
		// it is protected from the next frame on.
		Roll(-facing, 2.0f);
		SayRandom(EnemySay.Hurt);
		blocking		= true;
	}
	//====================
	public override void Die() {
		PlayAnim("Fat ninja death", 1.0f);
		fatNinjaState	= FatNinjaState.Dead;
		SayRandom(EnemySay.Dead);
		// In boss mode the death sprite is forced to a negative x scale, a fixed facing.
		if(bossMode) sprite.scale = new Vector2(-0.04f, sprite.scale.y);
		if(bossMode) {
			// The killer is stored so the goal can be given to that player after the death clip.
			killedByPlayer = hurtBy;
			Game.script.flash   = 3;
			slowMoTime   = 2.0f;
			Game.script.slowMo  = true;
		}
	}
	//====================
	public override void UpdateDead() {
		//Turn off slowmo for boss battle
		// Slow motion ends 2 seconds after death; non-boss deaths start slowMoTime at -1 so this
		// does nothing.
		slowMoTime = slowMoTime-1.0f*Engine.dt;
		// Slow motion is only switched off while it is still on, and non-boss deaths start the
		// timer at -1.
		if(slowMoTime < 0 && Game.script.slowMo) Game.script.slowMo = false;
		// This runs on every frame after the death clip ends, not only once.
		if(!Playing()) {
			//Boss battle
			if(bossMode) {
				Game.script.goalOffset = 5;
				ActivateGoal.Activate(killedByPlayer);
			}
		}
	}
	//====================
	public override bool Floor() {
		// The line runs from 0.5 above to 1.0 below a point 0.1 times vel.x ahead, so it tests for
		// ground just ahead in the direction of travel on any platform layer.
		Vector3 pos1	= trans.position + new Vector3(vel.x*0.1f, 0.5f, 0);
		Vector3 pos2	= trans.position + new Vector3(vel.x*0.1f, -1.0f, 0);
		RaycastHit collide;
		return Physics.Linecast(pos1, pos2, out collide, Mask.ALLPLATFORMS);
	}
	//====================
	public override bool ShouldBlock() {
		Aggro();
		Vector3 aggroPos	= AggroPos();
		float  xDist	= Mathf.Abs(aggroPos.x-trans.position.x);
		float  yDist	= Mathf.Abs(aggroPos.y-trans.position.y);
		// The ninja blocks when the player is within 4 units across and over 1.5 units above or
		// below. A gap of 2 across and 3 up blocks, and 2 across and 1 up does not.
		if(xDist < 4 && yDist > 1.5f) return true;
		return false;
	}
	//====================
	public override void Vibrate() {
		// Sets a small camera shake, much gentler than the landing shake of 2 by 6.
		CameraManager.script.shakeSpeed = new Vector2(0.1f, 1.0f);
	}
}
