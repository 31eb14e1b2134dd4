/*
 * Drives one playable character of a 2D platformer. Each frame it picks input from the pads or
 * from scripted virtual controls, runs a movement handler for the current state, and passes the
 * resulting displacement to the attached Flail component, whose hit flags the handlers read on the
 * next frame. Awake fills the static Joe or Jim slot by GameObject name. Start builds the zone
 * trigger collider, light and zone list that Reset and Update rely on. ZoneEnter and ZoneExit keep
 * zoneList and the canClimb counter current for UpdateZones. Enemies, explosions and hazards all
 * go through Hurt, which either drops collected pigeons under temporary immortality or calls Die.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Update has a movement handler only for Normal, Swimming, Climbing, Waterdead and Dead; in any
/// other state the current vel is still applied each frame.
/// </summary>
public enum StateType{None, Normal, Swimming, Climbing, Dead, Waterdead, Idle, Patrol, Chase, Attack1, Attack2, Hurt, Fly, Collected, Daze, Defend1, Defend2, Escape, MoveToLocation, Specific}
public enum AnimStateType{None, Idle, Run, Swim, Skid, Jump, Climb, Stomp, Hurt, Dead, Custom, Walk, Attack1, Attack2, Attack3, Collected, Fly, Specific}
/// <summary>
/// With Both, each character reads only its own input slot: slot 0 for Joe and slot 1 for Jim.
/// </summary>
public enum PlayerType{Joe, Jim, Both}
/// <summary>
/// DPad turns each direction into a vector with components of -1, 0 or 1; jump and shoot switch the
/// virtual buttons on and off.
/// </summary>
public enum action{left, right, up, down, upleft, upright, downleft, downright, stop, jump, stopjump, shoot, stopshoot}
[System.Serializable]	
public class Player : MonoBehaviour
{
	/// <summary>
	/// Respawn point; Reset reads it as local to startTrans when a checkpoint transform is set, and
	/// as world space otherwise.
	/// </summary>
	[HideInInspector]public Vector3 startPos;
	[HideInInspector]public Vector3 checkpointPos;

	[HideInInspector]public Transform trans;
	[HideInInspector]public exSprite sprite;
	exSpriteAnimation anim;
	Transform gameTrans;

	/// <summary>
	/// Stick value chosen by UpdateInput; the movement handlers zero each axis below 0.1 before
	/// scaling it.
	/// </summary>
	Vector2 rawInput;
	bool rawInputJump = false;
	bool rawInputSpecial = false;
	
	Vector2 input;
	
	/// <summary>
	/// While virtualControl is true, UpdateInput takes virtualInput instead of the pads, and
	/// virtualJump or virtualShoot force their buttons on.
	/// </summary>
	Vector2 virtualInput;
	bool virtualJump = false;
	bool virtualShoot = false;
	bool virtualControl = false;
	/// <summary>
	/// When set, every Play* method returns at once, so a clip started by PlayExAnim is not
	/// replaced by movement animations.
	/// </summary>
	bool virtualAnim = false;
	
	GameObject zoneCollider;
	[HideInInspector]public Transform zoneColliderTrans;
	/// <summary>
	/// Velocity in units per second; Update adds zoneForce and addForce and multiplies by Engine.dt
	/// to get the move for the frame.
	/// </summary>
	[HideInInspector]public Vector3 vel;

	public bool doubleJump = true;
	bool jumpButton;
	bool oldJumpButton;
	/// <summary>
	/// Jump phase: 1 is a fresh press on the ground, 2 a granted jump, 3 a second press in the air,
	/// and 4 a granted double jump or stomp bounce. Values above 4 grant nothing until landing
	/// resets the count.
	/// </summary>
	int jumpButtonTaps = 0;
	/// <summary>
	/// Seconds since the last ground contact or jump start; the jump, double-jump and enemy-contact
	/// rules compare against it.
	/// </summary>
	float jumpTime = 0;
	/// <summary>
	/// Remaining time during which holding jump keeps vel.y pinned at jumpSpeed; counts down every
	/// frame and may go negative.
	/// </summary>
	float extendedJumpTime = 0;
	bool stickyJump = false;
	
	public float jumpSpeed = 10;
	
	public float gravity = Settings.gravity;
	
	public float acceleration = 4;
	public float damping = 11;
	public float maxSpeed = 6.5f;
	
	float airTime = 0;
	/// <summary>
	/// Update raises this every frame and Hurt sets it to 0; a stomp bounce needs it above 0.5, so
	/// stomps are ignored for half a second after a hit.
	/// </summary>
	float previousHitTime = 1; //Cooldown for achievements

	public float extendedJumpTimeAmount = 0.15f;
	public float extendedDoubleJumpTimeAmount = 0.05f;
	
	Animation uAnim;
	
	float maxFallSpeed = 18;

	/// <summary>
	/// Counts down every frame without limit; a ladder can be grabbed only while it is negative.
	/// </summary>
	float preventClimbDelay = 0;
	/// <summary>
	/// Sign of the last non-zero horizontal input, so shots keep their direction after the stick is
	/// released.
	/// </summary>
	float shotDir;
	
	float swimJumpSpeed = 2;
	
	float swimGravity = 2;
	
	float swimAcceleration = 1.3f;
	float swimSpeed = 4f;
	float swimDamping = 10f;
	
	float maxWaterFallSpeed = 8;
	
	float climbSpeed = 3f;
	float preventClimbDelayAmount = 0.4f; //Prevent the player form grabbing onto another ladder too fast

	[HideInInspector]public ColliderClass cCollider;
	LightClass cLight;
	
	[HideInInspector]public int collectedPigeons;
	[HideInInspector]public int collectedGoldenPigeons;
	[HideInInspector]public int score;
	[HideInInspector]public int lives;

	[HideInInspector]public powerupType powerup = powerupType.none;
	[HideInInspector]public float shootDelay = 0;
	[HideInInspector]public float powerupTime = 0;
	[HideInInspector]public bool isStomping = false;

	bool castHit;
	RaycastHit hit;
	Vector3 p1;
	Vector3 p2;
	
	int dir = 1;
	int oldDir = 1;
	int startDir = 1;
	/// <summary>
	/// Holds dir from when a skid began; while it is non-zero in Normal state, UpdateFlipping
	/// leaves facing unchanged until running resets it.
	/// </summary>
	int skidding = 0;

	int touchingEnemy = -1;
	
	/// <summary>
	/// Brightness added to the sprite colour after a hit; UpdateColours decays it and clears isHurt
	/// when it reaches zero.
	/// </summary>
	float flash = 0;
	bool isHurt = false;
	/// <summary>
	/// Seconds of invulnerability left; Hurt does not apply damage while this is above 0.01.
	/// </summary>
	[HideInInspector]public float immortality = 0;
	/// <summary>
	/// Alpha multiplier that ramps from 0 to 1 four times per second while immortal, then stays at
	/// 1.
	/// </summary>
	float immortalityBlink = 0;

	/// <summary>
	/// Run intensity from 0 to 1 computed in Update; it sets the run animation speed and the idle,
	/// skid, run and dust thresholds.
	/// </summary>
	float runSpeed = 0;

	/// <summary>
	/// zoneForce is rebuilt each frame from force zones; addForce gathers impulses from AddForce
	/// and decays toward zero.
	/// </summary>
	Vector3 zoneForce;
	Vector3 addForce;
	/// <summary>
	/// Number of climb zones currently overlapped, so overlapping ladders keep climbing possible
	/// until the last one is left.
	/// </summary>
	int canClimb = 0;
		
	Transform startTrans;
	
	[HideInInspector]public Zone groundedZone;
	
	/// <summary>
	/// Platform or zone transform the player rides; Update passes it to flail.parent every frame.
	/// </summary>
	Transform parentTrans;
	Transform oldParent;

	[HideInInspector]public StateType state = StateType.Normal;
	AnimStateType animState = AnimStateType.Idle;

	float idleSpeed = 1f;
	
	float dustDelay = 0;
	
	/// <summary>
	/// Set from the GameObject name in Awake; any other name leaves the enum default, Joe.
	/// </summary>
	PlayerType player;
	
	/// <summary>
	/// Reset and the end of every Update write these positions, so other code can read them without
	/// an instance.
	/// </summary>
	[System.NonSerialized]public static Vector3 joePlayerPos;
	[System.NonSerialized]public static Vector3 jimPlayerPos;
	[System.NonSerialized]public static Vector2 mpMaxDist = new Vector2(10,8);

	[System.NonSerialized]public static GameObject joeObj;
	[System.NonSerialized]public static GameObject jimObj;
	
	[System.NonSerialized]public static Player joeScript;
	[System.NonSerialized]public static Player jimScript;
	[HideInInspector]public Player script;

	/// <summary>
	/// One entry per ZoneEnter call; ZoneExit removes one matching entry, and only when it is not
	/// returning early.
	/// </summary>
	List<Zone> zoneList;
	ShadowClass shadow;
	
	[HideInInspector]public CacheClass clock;
	[HideInInspector]public ParticleFXClass powerupParticles;
	Sound sound;	
	Flail flail;
	
	/// <summary>
	/// Previous position minus current position, so it points against the motion: moving from x 0
	/// to x 0.1 gives -0.1.
	/// </summary>
	[HideInInspector]public Vector2 realVel;
	[HideInInspector]public Vector3 oldPos;
	
	[HideInInspector]public float lingoTime;
	/// <summary>
	/// Seconds of dripping left; PlaySwim keeps it at 5 while swimming, so drips last 5 seconds
	/// after leaving water.
	/// </summary>
	[HideInInspector]public float wetTime;
	[HideInInspector]public Color wetColour;
		
	bool godmode = false;
	/// <summary>
	/// Seconds of burn particles left; -1 means not burning.
	/// </summary>
	float burnTime = -1;
	
	/// <summary>
	/// Clock sprite height above the player while a powerup runs: 1.8 for Joe and 2.3 for Jim.
	/// </summary>
	Vector3 clockOffset;
	
	/* Methods */
	/* ----------- */

	public virtual void Awake()
	{
		// Components are cached first; flail.trans is assigned at once, so the Flail component has
		// to exist on the same object.
		trans = transform;
		sound = (Sound)(gameObject.GetComponent(typeof(Sound)));
		sprite = (exSprite)(gameObject.GetComponent(typeof(exSprite)));
		anim = (exSpriteAnimation)(gameObject.GetComponent(typeof(exSpriteAnimation)));
		shadow = (ShadowClass)(GetComponent(typeof(ShadowClass)));
		flail = (Flail)(GetComponent(typeof(Flail)));
		flail.trans = trans;
		script = this;
		
		// The GameObject name decides which static slot this instance fills and which clock object
		// it takes. The clock is found by name, drawn by the main camera, hidden, and passed to
		// Engine.Tidy.
		if(gameObject.name == "Joe")
		{
			joeObj = gameObject;
			player = PlayerType.Joe;
			joeScript = this;
			
			clock = CacheClass.Create(GameObject.Find("Joe Clock"));
			clock.sprite.renderCamera = GameObject.Find("Main Camera").camera;
			clock.obj.SetActive(false);
			Engine.Tidy(clock.obj);
			
			clockOffset = new Vector3(0,1.8f,0);
		}
	
		if(gameObject.name == "Jim")
		{
			jimObj = gameObject;
			player = PlayerType.Jim;
			jimScript = this;
			
			clock = CacheClass.Create(GameObject.Find("Jim Clock"));
			clock.sprite.renderCamera = GameObject.Find("Main Camera").camera;
			clock.obj.SetActive(false);
			Engine.Tidy(clock.obj);
			
			clockOffset = new Vector3(0,2.3f,0);
		}
	}
		
	public virtual void Start()
	{
		cLight = LightClass.Create(trans);
		gameTrans = GameObject.Find("Game").transform;
		// Snaps the player onto the floor below before startPos is recorded, so the first respawn
		// starts on the ground.
		SetGrounded();

		Vector3 depthPos = trans.position;
		depthPos.z = Depth.PLAYER;
		trans.position = depthPos;
		startPos = trans.position;
		// A negative x scale means facing left; Reset restores this facing.
		startDir = (int)Mathf.Sign(sprite.scale.x);
		
		//Setup zone collider
		zoneCollider = new GameObject();
		// The trigger box is twice flail.size and is raised by flail.size.y so its bottom sits at
		// the feet. With flail.size (0.5, 1), the box is 1 by 2 and spans y 0 to 2 relative to the
		// player.
		zoneCollider.name = gameObject.name + " collider";
		zoneCollider.layer = Layer.ZONECOLLIDER;
		zoneColliderTrans = zoneCollider.transform;
		zoneCollider.AddComponent(typeof(BoxCollider));
		BoxCollider b = (BoxCollider)zoneCollider.collider;
		b.size = new Vector3(flail.size.x*2,flail.size.y*2,1);
		b.center = new Vector3(0,flail.size.y,0);
		Rigidbody r = (Rigidbody)zoneCollider.AddComponent(typeof(Rigidbody));
		// A kinematic rigidbody without gravity lets the box produce trigger contacts without
		// physics moving it; parenting makes it follow the player.
		r.isKinematic = true;
		r.useGravity = false;
		r.freezeRotation = true;
		zoneColliderTrans.position = trans.position;
		zoneColliderTrans.parent = trans;
		// Stays inactive until Reset turns it on for the controlled character or characters.
		zoneCollider.SetActive(false);
		
		uAnim = (Animation)(GetComponent(typeof(Animation)));

		//Add zone collider to manager so we don't have to get it later on
		Engine.script.SetColliderTransform(b,zoneColliderTrans);
		
		//Setup collider class
		cCollider = ColliderClass.Create();
		// Half extents of the trigger box, anchored at bottom centre; Update moves it to the
		// predicted next position.
		cCollider.Set(0,0,b.size.x*0.5f,b.size.y*0.5f);
		cCollider.SetOffset(cOffset.botCenter);

		collectedPigeons = 0;
		collectedGoldenPigeons = 0;
		lives = 3;
		score = 0;
		
		zoneList = new List<Zone>();

		godmode = false;
	}
	
	public virtual void CanReset()
	{
		Game.canReset = true;
	}
	
	public virtual void Reset()
	{
		// Puts the character back at its respawn point and clears all movement, jump, powerup and
		// virtual-control state. It depends on objects that Start creates.
		clock.obj.SetActive(false);
	
		// With a checkpoint transform, startPos is applied in that transform's local space, so a
		// moving checkpoint carries the spawn point with it.
		trans.parent = startTrans;
		if(startTrans)
			trans.localPosition = startPos;
		else
			trans.position = startPos;
		
		if(startTrans == null)
			trans.parent = gameTrans;
			
		//Setup sprite and animations
		if(player == PlayerType.Joe)
			anim.Play("Joe_Idle");
		else
			anim.Play("Jim_Idle");
		state = StateType.Normal;
		// Clearing animState makes the next Play* call start its clip, because each Play* only
		// restarts a clip when the state differs.
		animState = AnimStateType.None;
		SetAnimSpeed(1f);
		flash = 0;
		isHurt = false;
		immortality = 0;
		immortalityBlink = 0;

		//Setup movement
		vel = Vector3.zero;
				
		ResetJumpLogic();
		previousHitTime = 1;
		preventClimbDelay = 0;
			
		dir = startDir;
		oldDir = dir;
		skidding = 0;
		touchingEnemy = -1;
		
		isStomping = false;
		
		runSpeed = 0;
		
		zoneForce = Vector3.zero;
		addForce = Vector3.zero;
		canClimb = 0;

		trans.parent = null;
		groundedZone = null;
		
		realVel = Vector2.zero;
		
		lingoTime = -1;
		wetTime = -1;
		burnTime = -1;
		virtualJump = false;
		virtualInput = Vector2.zero;
		rawInput = Vector2.zero;
		rawInputJump = false;
		
		powerup = powerupType.none;
		shootDelay = -1;
		powerupTime = -1;
		
		trans.eulerAngles = new Vector3(trans.eulerAngles.x,trans.eulerAngles.y,0);
		Vector3 depthPos = trans.position;
		depthPos.z = Depth.PLAYER;
		trans.position = depthPos;
		// Facing is set from the absolute scale rather than with HFlip, so the result does not
		// depend on the previous facing; dir and oldDir match it.
		if(dir < 0)
			sprite.scale = new Vector2(-Mathf.Abs(sprite.scale.x),sprite.scale.y);
		else
			sprite.scale = new Vector2(Mathf.Abs(sprite.scale.x),sprite.scale.y);
		
			
		if(player == PlayerType.Joe)
			joePlayerPos = trans.position;
		if(player == PlayerType.Jim)
			jimPlayerPos = trans.position;

		zoneCollider.SetActive(false);
		// Only the controlled character gets a cleared zone list, a camera setup and an active
		// zone collider.
		if(Game.script.character == PlayerType.Both)
		{
			zoneList.Clear();
			CameraManager.script.SetupCamera();
			zoneCollider.SetActive(true);
		}
		else
		{
			if(Game.script.character == PlayerType.Joe && gameObject.name == "Joe")
			{
				zoneList.Clear();
				CameraManager.script.SetupCamera();
				zoneCollider.SetActive(true);
			}
			if(Game.script.character == PlayerType.Jim && gameObject.name == "Jim")
			{
				zoneList.Clear();
				CameraManager.script.SetupCamera();
				zoneCollider.SetActive(true);
			}
		}
		
		virtualAnim = false;
		virtualControl = false;

		collectedPigeons = 0;
		
		// The uncontrolled character is hidden, which also disables this script, so its Update
		// stops running.
		if(Game.script.character != player && Game.script.character != PlayerType.Both)
			Hide();
			
		//Setup effects
		cLight.Reset();
		UpdateColours();
		
		shadow.Reset();
		flail.Reset();

		oldPos = trans.position;
		// The platform mask and Flail position are synced to the respawn spot before the first
		// frame.
		flail.SetMask(Mask.ALLPLATFORMS, Mask.ALLPLATFORMS);
		flail.SetPos(trans.position);
		
		oldParent = trans.parent;
	}
	
	/// <summary>
	/// Powerups and zones are processed even while the game is paused; input, movement and effects
	/// are not.
	/// </summary>
	public virtual void Update()
	{
		//Check powerups
		UpdatePowerup();

		//Check zones
		UpdateZones();
		
		//Stop if game is paused etc
		if(Game.paused)
			return;
	
		// Input and jump phase are updated before the state handler, so the handler sees this
		// frame's buttons.
		UpdateInput();
		switch(state)
		{
			case StateType.Normal:
				UpdateNormal();
				break;
			case StateType.Swimming:
				UpdateSwimming();
				break;
			case StateType.Climbing:
				UpdateClimbing();
				break;
			case StateType.Waterdead:
				UpdateWaterDead();
				break;
			case StateType.Dead:
				UpdateDead();
				break;
		}
		// Flail receives this frame's displacement and the parent platform; the state handlers
		// read its hitDirX and hitDirY on the next frame.
		flail.vel = (vel+zoneForce+addForce)*Engine.dt;
		flail.parent = parentTrans;
		flail.Calculate();

		//Update sound/effects/other
		float multiplier = (1-Time.timeScale) * 4 +1;
		// multiplier is 1 at normal time scale and 3 at half speed. At time scale 1, vel.x of 3
		// gives 3 × 6.5 × 0.025 ≈ 0.49, and full speed 6.5 gives about 1.06, clamped to 1.
		runSpeed = Mathf.Abs((vel.x * maxSpeed) * 0.025f) * multiplier;
		if(runSpeed > 1f)
			runSpeed = 1f;
		UpdateColours();
	
		// While standing on a zone (and not climbing), the shadow is placed from that zone;
		// otherwise it uses its own calculation.
		if(groundedZone && state != StateType.Climbing)
			shadow.Calculate(trans.position.y,groundedZone);
		else
			shadow.Calculate();
		
		//Update forces
		addForce.x = Mathf.Lerp(addForce.x,0,4 * Engine.dt);
		// At 60 fps each frame keeps about 93% of addForce, so an impulse is down to about 2%
		// after one second.
		addForce.y = Mathf.Lerp(addForce.y,0,4 * Engine.dt);
		
		CalculateExplosion();
		CalculateBurning();
		
		//Update static vars
		if(player == PlayerType.Joe)
			joePlayerPos = trans.position;
		if(player == PlayerType.Jim)
			jimPlayerPos = trans.position;

		//Update achievements
		previousHitTime += 1 * Engine.dt;
		// Only the sign of preventClimbDelay is ever checked, so letting it fall without limit
		// does no harm.
		preventClimbDelay -= 1 * Engine.dt;
		
		//Update camera
		cCollider.SetPos(trans.position.x + vel.x * Engine.dt,trans.position.y + vel.y * Engine.dt);
						
		//Update real velocity	
		realVel = oldPos - trans.position;
		// oldPos is updated after realVel is computed, so realVel always spans exactly one frame.
		oldPos = trans.position;
		oldParent = parentTrans;
	}

	/// <summary>
	/// Only records the transform; it reaches Flail at the next move in Update.
	/// </summary>
	public virtual void SetParent(Transform t)
	{
		parentTrans = t;
	}
	
	public virtual void UpdateInput()
	{
		if(virtualControl)
			rawInput = virtualInput;
		else
		{
			// In single-character mode, pad slot 0 is primary and each axis falls back to slot 1
			// when slot 0 is within ±0.01, so either pad can steer.
			if(Game.script.character == player)
			{
				rawInput = InputManager.script.rawInput[0];
				if(Mathf.Abs(rawInput.x) <= 0.01f)
					rawInput.x = InputManager.script.rawInput[1].x;
				if(Mathf.Abs(rawInput.y) <= 0.01f)
					rawInput.y = InputManager.script.rawInput[1].y;
			}
			
			if( Game.script.character == PlayerType.Both)
			{
				if(player == PlayerType.Joe)
					rawInput = InputManager.script.rawInput[0];
				if(player == PlayerType.Jim)
					rawInput = InputManager.script.rawInput[1];
			}
				
		}
		
		// Jump sources in priority order: virtualJump forces the button on, other virtual control
		// forces it off, and otherwise the pads are read.
		if(virtualJump)
			rawInputJump = true;
		else
		if(!virtualControl)
		{			
			if(Game.script.character == player)
			{
				rawInputJump = InputManager.script.rawInputA[0];
				if(!rawInputJump)
					rawInputJump = InputManager.script.rawInputA[1];
			}
			
			if(Game.script.character == PlayerType.Both)
			{
				if(player == PlayerType.Joe)
					rawInputJump = InputManager.script.rawInputA[0];
				if(player == PlayerType.Jim)
					rawInputJump = InputManager.script.rawInputA[1];
			}
		}
		else rawInputJump = false;
		
		if(virtualShoot)
			rawInputSpecial = true;
		else
		if(Game.script.character == player)
		{
			if(!virtualControl)
			{
				rawInputSpecial = InputManager.script.rawInputB[0];
				if(!rawInputSpecial)
					rawInputSpecial = InputManager.script.rawInputB[1];
			}
			else rawInputSpecial = false;
		}
		else
		if(Game.script.character == PlayerType.Both)
		{
			if(player == PlayerType.Joe)
				rawInputSpecial = InputManager.script.rawInputB[0];
			if(player == PlayerType.Jim)
				rawInputSpecial = InputManager.script.rawInputB[1];
		}
		else
			rawInputSpecial = false;
			
		// A centred stick leaves shotDir as it was.
		if(rawInput.x < 0)
			shotDir = -1;
		if(rawInput.x > 0)
			shotDir = 1;
		
		// Jump logic runs on every unpaused frame, whatever the state.
		UpdateJumpLogic(rawInputJump);
	}
	
	public virtual void UpdateNormal()
	{
		// Grabbing a ladder needs an overlapping climb zone, vertical input above 0.7 and an
		// expired delay; the method returns before any velocity work this frame.
		if(canClimb > 0 && Mathf.Abs(rawInput.y) > 0.7f && preventClimbDelay < 0)
		{
			state = StateType.Climbing;
			return;
		}
		
		if(Mathf.Abs(rawInput.x) < 0.1f)
			rawInput.x = 0;
		if(Mathf.Abs(rawInput.y) < 0.1f)
			rawInput.y = 0;

		// Full stick deflection gives a target speed equal to maxSpeed, 6.5 by default.
		input = rawInput * maxSpeed;
		
		//Setup horizontal velocity
		if(Mathf.Abs(input.x) < 0.1f)
			vel.x = Mathf.Lerp(vel.x,input.x,damping * Engine.dt); //Stop
		else
			vel.x = Mathf.Lerp(vel.x,input.x,acceleration * Engine.dt); //Run
		
		//Check for horizontal stop
		if(flail.hitDirX != 0)
		{
			// A wall contact stops horizontal motion and the run intensity at once.
			vel.x = 0;
			runSpeed = 0;
		}
		
		//Check for head bump
		if(flail.hitDirY > 0 && vel.y > 0)
		{
			// Hitting a ceiling also ends the jump window, so holding jump cannot keep pushing
			// into it.
			vel.y = 0;
			extendedJumpTime = 0;
		}
		
		//Check if on ground
		if(flail.hitDirY < 0)
		{
			// hitDirY below zero counts as standing; the zone and transform registered for the
			// collider below are recorded.
			if(flail.hitColliderY)
			{
				groundedZone = Engine.script.GetColliderZone(flail.hitColliderY);
				parentTrans = Engine.script.GetColliderTransform(flail.hitColliderY);
			}

			//Set idle
			if(runSpeed < 0.001f)
				PlayIdle();
				
			//Skid
			if(rawInput.x < -0.01f && vel.x > 0.01f || rawInput.x > 0.01f && vel.x < -0.01f)
			{
				// A skid needs input against the current motion and runSpeed above 0.4; skidding
				// stores dir, which freezes flipping until running resumes.
				if(runSpeed > 0.4f)
				{
					skidding = dir;
					PlaySkid();
				}
			}
			else
			//Run
			if(runSpeed >= 0.08f)
			{
				PlayRun();
				skidding = 0;
			}
			
			// A centred stick with almost no speed falls back to idle, overriding the run or skid
			// chosen above.
			if(Mathf.Abs(rawInput.x) < 0.1f && Mathf.Abs(vel.x) < 0.1f)
				PlayIdle();
			
			//Landing dust
			if(vel.y < -12)
			{
				// Landing faster than 12 units per second downward throws dust to both sides.
				ParticleFX.script.LandingDust(trans.position + new Vector3(1,0,0), new Vector2(-3,-0.5f), cLight);
				ParticleFX.script.LandingDust(trans.position + new Vector3(-1,0,0), new Vector2(3,-0.5f), cLight);
			}
			
			if(vel.y < 0)
				vel.y = 0;

			//Running dust
			if(runSpeed > 0.8 && dustDelay < 0)
			{
				// At high run speed, dust spawns every 0.2 seconds; the timer counts down only on
				// grounded frames without dust.
				ParticleFX.script.SpawnDust(trans.position, new Vector2(Mathf.Sign(sprite.scale.x) * 0.001f,0), cLight);
				dustDelay = 0.2f;
			}
			else
				dustDelay -= 1 * Engine.dt;
		}
		else
		{
			//Check if falling
			vel.y = vel.y - gravity * Engine.dt;
			// In the air gravity applies and the grounded zone is cleared; the platform parent is
			// dropped below.
			groundedZone = null;

			// The stomp animation holds until the bounce peaks and vel.y turns negative.
			if(isStomping)
			{
				PlayStomp();
				if(vel.y < 0)
					isStomping = false;
			}
			else
			if(jumpTime > 0.1f)
				PlayJump();
			
			if(parentTrans)
				parentTrans = null;
		}
		
		// While IsJumping is true, vel.y is pinned at jumpSpeed, so holding jump for the 0.15 s
		// window gives a higher jump than a tap.
		if(IsJumping())
		{
			vel.y = jumpSpeed;
			if(flail.hitDirY < 0)
				flail.hitDirY = 0;
		}
		
		if(vel.y < -maxFallSpeed)
			vel.y = -maxFallSpeed;

		// The second mask widens to ALLPLATFORMS only when not rising, so platforms outside
		// PLATFORMSOLID are included only while falling or level.
		if(vel.y <= 0)
			flail.SetMask(Mask.PLATFORMSOLID, Mask.ALLPLATFORMS);
		else
			flail.SetMask(Mask.PLATFORMSOLID, Mask.PLATFORMSOLID);
			
		UpdateFlipping();
		UpdateWet();
	}
	
	public virtual void UpdateWet()
	{
		// Each Normal-state frame has a 10% chance (0 to 99 below 10) of a drip at a random point
		// within ±0.5 across and up to twice cCollider.size.y high.
		wetTime -= 1 * Engine.dt;
		if(wetTime > 0)
			if(Random.Range(0,100) < 10)
			{
				Vector3 offset = new Vector3(Random.Range(-0.5f,0.5f),Random.Range(0,cCollider.size.y*2),-0.1f);
				ParticleFX.script.Drip(trans.position + offset, wetColour);
			}
	}
	
	/// <summary>
	/// On landing, horizontal motion and jump state are cleared and the death animation plays; in
	/// the air, normal gravity and the fall cap apply.
	/// </summary>
	public virtual void UpdateDead()
	{
		if(flail.hitDirX != 0)
		{
			vel.x = 0;
			runSpeed = 0;
		}
		
		//Check if on ground
		if(flail.hitDirY < 0)
		{
			//Play die animation
			PlayDead();
			
			//Die dust
			if(vel.y < -16)
			{
				// An impact faster than 16 units per second downward adds dust.
				ParticleFX.script.LandingDust(trans.position, new Vector2(-1.5f,-0.5f), cLight);
				ParticleFX.script.LandingDust(trans.position, new Vector2(1.5f,-0.5f), cLight);
			}
			
			ResetJumpLogic();
			vel.x = 0;
			
			if(vel.y < 0)
				vel.y = 0;
		}
		else
		{
			//Check if falling
			vel.y = vel.y - gravity * Engine.dt;

			if(vel.y < -maxFallSpeed)
				vel.y = -maxFallSpeed;

			// The mask changes only while falling; otherwise the last mask stays.
			if(vel.y < 0)
				flail.SetMask(Mask.PLATFORMSOLID, Mask.ALLPLATFORMS);
		}
	}
	
	/// <summary>
	/// Like UpdateDead, but the fall uses swimGravity of 2, there is no dust, and horizontal speed
	/// is kept on landing.
	/// </summary>
	public virtual void UpdateWaterDead()
	{
		if(flail.hitDirX != 0)
		{
			vel.x = 0;
			runSpeed = 0;
		}
		
		//Check if on ground
		if(flail.hitDirY < 0)
		{
			//Play die animation
			PlayDead();
			
			ResetJumpLogic();
			
			if(vel.y < 0)
				vel.y = 0;
		}
		else
		{
			//Check if falling
			vel.y = vel.y - swimGravity * Engine.dt;

			if(vel.y < -maxFallSpeed)
				vel.y = -maxFallSpeed;

			if(vel.y < 0)
				flail.SetMask(Mask.PLATFORMSOLID, Mask.ALLPLATFORMS);
		}
	}

	public virtual void UpdateSwimming()
	{
		// Swimming always uses the solid-only mask and plays the swim clip before any movement.
		flail.SetMask(Mask.PLATFORMSOLID, Mask.PLATFORMSOLID);
		PlaySwim();
		
		if(Mathf.Abs(rawInput.x) < 0.1f)
			rawInput.x = 0;
		if(Mathf.Abs(rawInput.y) < 0.1f)
			rawInput.y = 0;

		// Target speed is 4. With swimAcceleration 1.3 at 60 fps, each frame closes only about 2%
		// of the gap, which gives sluggish water control.
		input = rawInput * swimSpeed;
		
		//Setup horizontal velocity
		if(Mathf.Abs(input.x) < 0.1f)
			vel.x = Mathf.Lerp(vel.x,input.x,swimDamping * Engine.dt); //Stop
		else
			vel.x = Mathf.Lerp(vel.x,input.x,swimAcceleration * Engine.dt); //Run
		
		// Each fresh press sets an upward kick of 2; holding the button adds nothing.
		if(JumpButtonTapped())
		{
			vel.y = swimJumpSpeed;
			extendedJumpTime = 0;
		}
		
		//Check for horizontal stop
		if(flail.hitDirX != 0)
		{
			vel.x = 0;
			runSpeed = 0;
		}
		
		//Check for head bump
		if(flail.hitDirY > 0 && vel.y > 0)
		{
			extendedJumpTime = 0;
			vel.y = 0;
		}
		
		//Check if on ground
		if(flail.hitDirY < 0)
			if(vel.y < 0)
				vel.y = 0;

		//Check if falling
		vel.y = vel.y - swimGravity * Engine.dt;
		// Gravity applies even after a floor contact, so a swimmer resting on the bottom keeps a
		// small downward speed each frame, capped at 8.
		if(vel.y < -maxWaterFallSpeed)
			vel.y = -maxWaterFallSpeed;
			
		UpdateFlipping();
	}
	
	/// <summary>
	/// Climbing sets velocity directly from input at climbSpeed 3 with no smoothing, and uses the
	/// solid-only mask.
	/// </summary>
	public virtual void UpdateClimbing()
	{
		flail.SetMask(Mask.PLATFORMSOLID, Mask.PLATFORMSOLID);
		
		input = rawInput * climbSpeed;
		
		//Setup horizontal velocity
		if(Mathf.Abs(input.x) < 0.1f)
			vel.x = 0; //Stop
		else
			vel.x = input.x;
			
		//Setup vertical velocity
		if(Mathf.Abs(input.y) < 0.01f)
			vel.y = 0; //Stop
		else
			vel.y = input.y;
			
		if(canClimb > 0)
		{
			// Jumping off sets the regrab delay, jumpTime 0 and taps 1. On the next frame, with
			// the button still held, UpdateJumpLogic grants a normal jump window.
			if(JumpButtonTapped())
			{
				preventClimbDelay = preventClimbDelayAmount;
			
				vel.y = jumpSpeed;
				state = StateType.Normal;
				jumpTime = 0;
				jumpButtonTaps = 1;
			}
			else
			{
				// The climb animation freezes at speed 0 while the player hangs still.
				if(Mathf.Abs(vel.x) > 0.1f || Mathf.Abs(vel.y) > 0.1f)
					SetAnimSpeed(1f);
				else
					SetAnimSpeed(0);
				PlayClimb();
					
				if(Mathf.Abs(vel.y) < 0.01f)
					vel.y = 0.00001f;
			}
		}
	}
	
	/// <summary>
	/// Gives control to neutral virtual input and makes Hurt ignore all damage; Reset does not
	/// clear godmode, only Start does.
	/// </summary>
	public virtual void BossComplete()
	{
		StartAnimatingPlayer();
		godmode = true;
	}
	
	public virtual void EnemyHit(BaseAI e)
	{
		// Contact with an immune enemy hurts unless jumpTime is between 0.01 and 0.108 s, the
		// short window just after a jump or bounce starts.
		if(state == StateType.Dead)
			return;
		if(e.state == StateType.Dead)
			return;
		
		if(e.immuneTime > 0)
			if(jumpTime > 0.108f || jumpTime < 0.01f)
			{
				// The enemy's HurtPlayer runs only when not immortal; Hurt then checks immortality
				// again on its own.
				if(immortality < 0.01f)
					e.HurtPlayer(this);
				Hurt(false);
				return;
			}

		//Check if on top of enemy
		float playerBottomY = trans.position.y;
		// The enemy top is lowered by 0.25 so slightly sunken feet still count. With pos.y 2 and
		// size.y 1 the threshold is 2.75, so a player at y 2.8 stomps.
		float enemyTopY = e.cCollider.pos.y + e.cCollider.size.y - 0.25f;
		
		if(playerBottomY > enemyTopY)
		{			
			//Bounce on
			if(vel.y <= 0)
				if(previousHitTime > 0.5f)
				{
					if(state != StateType.Swimming)
						state = StateType.Normal;
						
					// The player is lifted above the enemy top by one frame of jump travel: 10/60
					// ≈ 0.17 at 60 fps.
					float s = e.cCollider.pos.y + e.cCollider.size.y + (jumpSpeed * Engine.dt);
					Vector3 p = trans.position;
					p.y = s;
					trans.position = p;
					
					// In water the bounce is 40% of jumpSpeed, which is 4 by default.
					if(state == StateType.Swimming)
						vel.y = jumpSpeed * 0.4f;
					else
						vel.y = jumpSpeed;
					
					preventClimbDelay = preventClimbDelayAmount;
					extendedJumpTime = extendedJumpTimeAmount;
					// Taps at 4 and an open window let a held button lengthen the bounce, while
					// blocking a further double jump until landing.
					jumpButtonTaps = 4;
					jumpTime = 0;
	
					isStomping = true;
					
					ParticleFX.script.PlayerStomp(trans.position, cLight);
					e.Hit(script);
					return;
				}
		}
		else
		{
			// Side or bottom contact hurts under the same jumpTime window rule as immune enemies.
			if(jumpTime > 0.108f || jumpTime < 0.01f)
			{
				if(immortality < 0.01f)
					e.HurtPlayer(this);
				Hurt(false);
			}
		}
	}
	
	public virtual void Recoil(BaseAI e)
	{
		// Strength is twice the distance plus the enemy's own velocity. An enemy 1.5 units to the
		// left and at rest adds +3 to x and +3 to y.
		float strength = Vector3.Distance(e.trans.position,trans.position) * 2;
	
		vel.x += Mathf.Sign(trans.position.x - e.trans.position.x) * strength + e.vel.x;
		vel.y += strength + e.vel.y;
	}
	
	public virtual void Die()
	{
		// Dying while swimming enters Waterdead so the body sinks slowly; lives has no lower limit
		// here.
		if(state == StateType.Swimming)
			state = StateType.Waterdead;
		else
			state = StateType.Dead;
		vel.x = 0;
		immortality = 0;
		lives--;
		
		PlayerDied.RestartFromCheckpoint();
		CameraManager.script.ApeAnimateCameraStart();
	}
	
	public virtual void Hurt(bool terminal)
	{
		// Paused, dead, water-dead or godmode players ignore damage, and a terminal hit bypasses
		// immortality.
		if(Game.paused)
			return;

		if(state == StateType.Dead)
			return;
		if(state == StateType.Waterdead)
			return;
		if(godmode)
			return;
		if(terminal)
			immortality = 0;

		if(immortality < 0.01f)
		{
			// A hit that lands sets the white flash and the hurt-animation priority, and pops the
			// player up at 8 with an open jump window.
			flash = 0.5f;
			isHurt = true;
		
			if(state != StateType.Swimming)
			{
				vel.y = 8;
				extendedJumpTime = extendedJumpTimeAmount;
				
				// With taps at 3, holding jump past 0.2 s of air time starts the double-jump
				// branch; a fresh press moves taps to 4 first and skips it.
				if(jumpButtonTaps < 4)
					jumpButtonTaps = 3;
				jumpTime = 0;
			}
			
			PlayHurt();

			preventClimbDelay = preventClimbDelayAmount;

			SetParent(null);

			CameraManager.script.rollSpeed = Settings.playerHitRoll;

			// A hit with no collected pigeons, or a terminal hit, kills the player, except in test
			// mode, where it falls through to the non-lethal path.
			if(collectedPigeons == 0 || terminal)
			{
				if(!Game.script.testMode)
				{
					Die();
					return;
				}
			}

			//Restart
			if(state != StateType.Swimming)
				state = StateType.Normal;
			// A survived hit gives 2.5 s of blinking immortality, restarts the stomp cooldown and
			// releases the collected pigeons.
			immortality = 2.5f;
			previousHitTime = 0; //reset achievements cooldown
			
			//Spawn pigeons
			EscapingPigeon.Spawn(script);
			collectedPigeons = 0;
		}
	}

	/// <summary>
	/// The offset is later read relative to t by Reset, while the camera receives t's world
	/// position.
	/// </summary>
	public virtual void SetRestart(Vector2 offset, Transform t)
	{
		CameraManager.script.SetRestart(t.position);
		startPos = offset;
		startTrans = t;
	}
		
	/// <summary>
	/// Impulses add up here and fade in Update.
	/// </summary>
	public virtual void AddForce(Vector3 f)
	{
		addForce += f;
	}
	
	public virtual void PlayIdle()
	{
		// Every Play* method follows the same pattern: virtual animation blocks it, a fresh hit
		// redirects to the hurt clip, and a clip restarts only on a state change.
		if(virtualAnim)
			return;
			
		if(isHurt)
			PlayHurt();
		else
		{
			if(animState != AnimStateType.Idle)
			{
				animState = AnimStateType.Idle;
				if(player == PlayerType.Joe)
					anim.Play("Joe_Idle");
				else
					anim.Play("Jim_Idle");
			}
			// idleSpeed rises while running or swimming and falls back by 0.2 per second. After a
			// long run it starts idle at 2.25× and reaches 1× after 6.25 s.
			idleSpeed -=  0.2f * Engine.dt;
			if(idleSpeed < 1)
				idleSpeed = 1;
			SetAnimSpeed(idleSpeed);
		}
	}
	
	public virtual void PlayRun()
	{
		if(virtualAnim)
			return;
			
		if(isHurt)
			PlayHurt();
		else
		{
			if(animState != AnimStateType.Run)
			{
				animState = AnimStateType.Run;
				if(player == PlayerType.Joe)
					anim.Play("Joe_Run");
				else
					anim.Play("Jim_Run");
			}
			// The run clip plays at 0 to 2× speed, following runSpeed.
			SetAnimSpeed(runSpeed*2);
			idleSpeed +=  0.2f * Engine.dt;
			if(idleSpeed > 2.25f)
				idleSpeed = 2.25f;
		}
	}
	
	/// <summary>
	/// Swimming also refreshes wetTime to 5 every frame and lets idleSpeed climb to 3.
	/// </summary>
	public virtual void PlaySwim()
	{
		if(virtualAnim)
			return;
			
		if(isHurt)
			PlayHurt();
		else
		{
			if(animState != AnimStateType.Swim)
			{
				animState = AnimStateType.Swim;
				if(player == PlayerType.Joe)
					anim.Play("Joe_Swim");
				else
					anim.Play("Jim_Swim");
			}

			SetAnimSpeed(1f);
			idleSpeed += 0.2f * Engine.dt;
			if(idleSpeed > 3)
				idleSpeed = 3;

			//Set wet
			wetTime = 5f;
		}
	}
	
	public virtual void PlaySkid()
	{
		if(virtualAnim)
			return;
			
		if(isHurt)
			PlayHurt();
		else
		if(animState != AnimStateType.Skid)
		{
			animState = AnimStateType.Skid;
			if(player == PlayerType.Joe)
					anim.Play("Joe_Skid");
				else
					anim.Play("Jim_Skid");
			SetAnimSpeed(1f);
		}
	}
	
	public virtual void PlayJump()
	{
		if(virtualAnim)
			return;
		
		if(isHurt)
			PlayHurt();
		else
		if(animState != AnimStateType.Jump)
		{
			animState = AnimStateType.Jump;
			if(player == PlayerType.Joe)
				anim.Play("Joe_Jump");
			else
				anim.Play("Jim_Jump");
			SetAnimSpeed(1f);
		}
	}
	
	public virtual void PlayClimb()
	{
		if(virtualAnim)
			return;
			
		if(isHurt)
			PlayHurt();
		else
		if(animState != AnimStateType.Climb)
		{
			animState = AnimStateType.Climb;
			if(player == PlayerType.Joe)
				anim.Play("Joe_Ladder");
			else
				anim.Play("Jim_Ladder");
			SetAnimSpeed(1f);
		}
	}
	
	public virtual void PlayStomp()
	{
		if(virtualAnim)
			return;
			
		if(isHurt)
			PlayHurt();
		else
		if(animState != AnimStateType.Stomp)
		{
			animState = AnimStateType.Stomp;
			if(player == PlayerType.Joe)
				anim.Play("Joe_Stomp");
			else
				anim.Play("Jim_Stomp");
			SetAnimSpeed(1f);
		}
	}
	
	public virtual void PlayHurt()
	{
		if(virtualAnim)
			return;
			
		if(animState != AnimStateType.Hurt)
		{
			animState = AnimStateType.Hurt;
			if(player == PlayerType.Joe)
				anim.Play("Joe_Got_Hurt");
			else
				anim.Play("Jim_Got_Hurt");
			SetAnimSpeed(1f);
		}
			
	}
		
	public virtual void PlayDead()
	{
		if(virtualAnim)
			return;
			
		// Stars spawn once when the death state begins, at an offset that mirrors with facing and
		// differs per character; a fresh hit does not block this clip.
		if(animState != AnimStateType.Dead)
		{
			Vector3 starOffset = new Vector3();
			
			if(player == PlayerType.Joe)
			{
				Vector2 s = sprite.scale;
				starOffset = new Vector3(-Mathf.Sign(s.x) * 0.15f,0.4f,-0.01f);
			}
			
			if(player == PlayerType.Jim)
			{
				Vector2 s = sprite.scale;
				starOffset = new Vector3(Mathf.Sign(s.x) * 1.1f,0.5f,-0.01f);
			}
			
			ParticleFX.script.SpawnStars(trans.position + starOffset, script, cLight);
			
			animState = AnimStateType.Dead;
			if(player == PlayerType.Joe)
				anim.Play("Joe_Death");
			else
				anim.Play("Jim_Death");
			SetAnimSpeed(1f);
		}
	}
	
	public virtual void SetAnimSpeed(float speed)
	{
		// Does nothing when no clip is current.
		exSpriteAnimState s = anim.GetCurrentAnimation();
		if(s != null)
			s.speed = speed;
	}
	
	/* Virtual controls */
	
	public virtual void DPadDir(Vector2 d)
	{
		// Any virtual input switches to virtual control; DPadDCancel, StopAnimatingPlayer and
		// Reset switch it back.
		virtualInput = d;
		virtualControl = true;
	}
	
	public virtual void DPadButton(int button, bool on)
	{
		// Button 0 is jump, button 1 is shoot.
		if(button == 0)
			virtualJump = on;
		if(button == 1)
			virtualShoot = on;
		virtualControl = true;
	}
	
	public virtual void DPadDCancel()
	{
		virtualControl = false;
	}
	
	public virtual void DPad(action a)
	{
		// Diagonals are not normalised. (1, 1) still gives full run speed, because only x drives
		// running, and climbing moves 3 on each axis.
		switch(a)
		{
			case action.left:
				virtualInput = new Vector2(-1,0);	
				break;
			case action.right:
				virtualInput = new Vector2(1,0);	
				break;
			case action.up:
				virtualInput = new Vector2(0,1);	
				break;
			case action.down:
				virtualInput = new Vector2(0,-1);	
				break;
			case action.upleft:
				virtualInput = new Vector2(-1,1);	
				break;
			case action.upright:
				virtualInput = new Vector2(1,1);	
				break;
			case action.downleft:
				virtualInput = new Vector2(-1,-1);	
				break;
			case action.downright:
				virtualInput = new Vector2(1,-1);	
				break;
			case action.stop:
				virtualInput = new Vector2(0,0);	
				break;
			case action.jump:
				virtualJump = true;
				break;
			case action.stopjump:
				virtualJump = false;
				break;
			case action.shoot:
				virtualShoot = true;
				break;
			case action.stopshoot:
				virtualShoot = false;
				break;
		}
		virtualControl = true;
	}
	
	public virtual void PlayExAnim(string a)
	{
		// Locks out movement animations until StopExAnim clears the flag.
		anim.Play(a);
		virtualAnim = true;
	}
	
	public virtual void StopExAnim(string a)
	{
		anim.Stop();
		virtualAnim = false;
	}
	
	public virtual void StopAnimatingPlayer()
	{
		// For the controlled character or characters, stops the Unity Animation and gives input
		// back to the pads.
		if(Game.script.character == player || Game.script.character == PlayerType.Both)
		{
			if(uAnim)
				uAnim.Stop();
			virtualControl = false;
		}
	}
	
	public virtual void StartAnimatingPlayer()
	{
		// Shows the character even if hidden, then holds the controlled one still with neutral
		// virtual input until scripted input arrives.
		Show();
		if(Game.script.character == player || Game.script.character == PlayerType.Both)
		{
			virtualControl = true;
			virtualJump = false;
			virtualShoot = false;
			virtualInput = Vector2.zero;
		}
	}
	
	public virtual void IgnoreCollisionsBetweenPlayers()
	{
	}
	
	public virtual void EnableCollisionsBetweenPlayers()
	{
	}
	
	public virtual void Show()
	{
		// Enabling this script resumes Update; the zone collider is switched together with it.
		sprite.enabled = true;
		anim.enabled = true;
		script.enabled = true;
		zoneCollider.SetActive(true);
	}
	
	public virtual void Hide()
	{
		sprite.enabled = false;
		anim.enabled = false;
		script.enabled = false;
		zoneCollider.SetActive(false);
	}
	
	public virtual void UpdateColours()
	{
		// Colour is the zone light plus flash, with alpha scaled by the blink. A flash of 0.5
		// raises a light of 0.6 to 1.1 in each channel.
		cLight.Calculate();

		if(flash > 0.01f)
		{
			flash -= Settings.flashSpeed * Engine.dt;
			if(flash < 0.01f)
			{	
				flash = 0;
				// Clearing isHurt when the flash ends returns priority to the normal movement
				// animations.
				isHurt = false;
			}
		}
		else
		{
			flash = 0;
			isHurt = false;
		}

		if(immortality > 0.01f)
		{
			immortalityBlink += 4 * Engine.dt;
			// Blink is a sawtooth: it rises to 1 over 0.25 s and then drops to 0; when immortality
			// runs out it stays at 1, fully opaque.
			if(immortalityBlink > 1)
				immortalityBlink = 0;
			immortality = immortality - 1 * Engine.dt;
			if(immortality < 0.01f)
			{
				immortality = 0;
				immortalityBlink = 1;
			}
		}
		else
			immortalityBlink = 1;
		
		sprite.color = new Color(cLight.r + flash,cLight.g + flash,cLight.b + flash,cLight.a * immortalityBlink);
	}
	
	public virtual void ZoneEnter(Zone z)
	{
		switch(z.zone)
		{
			//Set climb
			case zoneType.climb:
				// Only a player who is already climbing attaches to the new ladder; otherwise
				// UpdateNormal decides when to grab.
				canClimb++;
				if(state == StateType.Climbing)
					SetParent(z.trans);
				break;
			case zoneType.water:
				// A splash plays only when entering water from outside; downward speed is capped
				// at 2, and a dead player becomes water-dead instead of swimming.
				if(state != StateType.Swimming)
					ParticleFX.script.Splash(trans.position,z);
				if(state == StateType.Dead)
					state = StateType.Waterdead;
				SetParent(z.trans);
				if(vel.y < -swimGravity)
					vel.y = -swimGravity;
				if(state != StateType.Dead && state != StateType.Waterdead)
					state = StateType.Swimming;
				break;
			
			case zoneType.say:
				z.lingo.ApeLingoSay(Random.Range(z.sayTextNumber,z.sayTextNumber2));
				break;
			case zoneType.animate:
				z.PlayAnimations();
			break;
			
			case zoneType.light:
				cLight.Add(z);
				break;
			
			case zoneType.restart:
				// Both characters get the checkpoint; Jim's offset moves 0.5 to the right, since
				// subtracting (-0.5, 0) adds 0.5.
				joeScript.SetRestart(z.restartPosition,z.trans);
				jimScript.SetRestart(z.restartPosition - new Vector2(-0.5f,0),z.trans);
				if(z.flagAnim)
					z.flagAnim.PlayDefault();
				z.PlayCheckpointSound();
				break;
				
			case zoneType.goal:
				z.PlayGoalSound();
				ActivateGoal.Activate(script);
				// Reaching the goal freezes the current sprite frame.
				anim.Pause();
				break;
			case zoneType.music:
				z.PlayMusic();
				break;
		}
		// Every zone is appended, whatever its type, so UpdateZones and the water count in
		// ZoneExit can see it.
		zoneList.Add(z);
	}
	
	public virtual void ZoneExit(Zone z)
	{
		// Exits count only when not paused and not dead; otherwise the zone stays listed.
		if(Game.paused && state != StateType.Dead && state != StateType.Waterdead)
			return;

		if(state == StateType.Dead)
			return;

		if(state == StateType.Waterdead)
			return;

		switch(z.zone)
		{
			//Reset climb
			case zoneType.climb:
				// While another ladder is still overlapped and the player is climbing without a
				// jump in progress, vertical motion stops and regrabbing is allowed at once.
				// Leaving the last ladder returns the player to Normal state.
				canClimb--;
				if(canClimb > 0 && state == StateType.Climbing)
				{
					if(jumpTime <= 0)
					{
						preventClimbDelay = -1;
						vel.y = 0;
					}
				}
				if(canClimb <= 0)
				{
					SetParent(null);
					state = StateType.Normal;
				}
				break;
			
			//Swim
			case zoneType.water:
				// Counts the listed water zones, starting at -1 because the exited zone is still
				// listed. Leaving one of two overlapping pools gives 1, so swimming continues.
				int r = -1;
				for(int i=0;i<zoneList.Count;i++)
					if(zoneList[i].zone == zoneType.water)
						r += 1;
						
				if(r < 1)
				{
					ParticleFX.script.Splash(trans.position,z);
					
					wetColour = z.splashColour;
					
					// Leaving the last water zone gives a jump-speed hop with taps at 2 and an
					// open window, so holding jump carries the player out of the water.
					jumpButtonTaps = 2;
					extendedJumpTime = extendedJumpTimeAmount;
					vel.y = jumpSpeed;
					state = StateType.Normal;
					SetParent(null);
				}
				break;
		
			case zoneType.say:
				// -1 is passed on exit, which differs from the random number passed on entry.
				z.lingo.ApeLingoSay(-1);
				break;
				
			case zoneType.animate:
				z.StopAnimations();
				break;
				
			case zoneType.light:
				cLight.Remove(z);
				break;
			case zoneType.camera:
				break;
		}
		// Removes the first matching entry only.
		zoneList.Remove(z);
	}
	
	public virtual void UpdateZones()
	{
		// Runs before the pause check, so forces, damage and camera parameters are rebuilt even
		// while paused.
		zoneForce = Vector3.zero;
		for(int i=0;i<zoneList.Count;i++)
		{
			//Remove zone if deleted/disabled
			if(!zoneList[i].uCollider.enabled)
			{
				// When ZoneExit removes the entry, the next zone moves into its index and is read next.
				int count = zoneList.Count;
				ZoneExit(zoneList[i]);
				// When ZoneExit returned early, the count does not change and the entry is checked
				// again on the next frame.
				if(zoneList.Count < count)
					i--;
			}
			else
			{
				switch(zoneList[i].zone)
				{
					case zoneType.force:
						// Grounded-only forces use the floor contact from the previous move.
						if(zoneList[i].requireGrounded)
						{
							if(flail.hitDirY < 0)
								zoneForce += (Vector3)zoneList[i].pushForce;
						}
						else
							zoneForce += (Vector3)zoneList[i].pushForce;
						break;
					case zoneType.hurt:
						// A hurt zone calls Hurt every frame; immortality limits this to one hit
						// every 2.5 s.
						Hurt(false);
						break;
					case zoneType.water:
						// Bubbles appear only when the player's position is more than 2 units
						// below the water surface, with a 5 in 200 chance per frame.
						if(trans.position.y + 2f < zoneList[i].uCollider.bounds.center.y + zoneList[i].uCollider.bounds.extents.y)
							if(Random.Range(0,200) < 5)
								ParticleFX.script.Bubble(trans.position + new Vector3(0,cCollider.size.y*2-0.1f,0),new Color(0.5f,0.5f,0.5f,0.5f));
						break;
					//Kill
					case zoneType.death:
						// A death zone is terminal, so immortality does not protect the player.
						Hurt(true);
						break;
					//Climb
					case zoneType.climb:
						if(state == StateType.Climbing)
							SetParent(zoneList[i].trans);
						break;
					case zoneType.camera:
						CameraManager.script.SetCameraZoneParameters(zoneList[i]);
						break;
					case zoneType.environment:
						Environment.script.environment = zoneList[i].environment;
						break;
				}
			}
		}
	}
	
	public virtual void Footstep()
	{
		// Footsteps are silent in water.
		if(state == StateType.Swimming)
			return;
		sound.PlaySound(0,trans.position);
	}
	
	public virtual void SetGrounded()
	{
		// Casts from 0.5 above the feet to 3 below and snaps 0.05 above the hit, taking that
		// collider's registered transform and zone; without a hit nothing changes.
		Vector3 start = trans.position + new Vector3(0,0.5f,0);
		Vector3 end = trans.position + new Vector3(0,-3,0);
		RaycastHit hit = new RaycastHit();
		
		if(Physics.Linecast(start,end,out hit,Mask.ALLPLATFORMS))
		{
			float y = hit.point.y + 0.05f;
			Vector3 p = trans.position;
			p.y = y;
			trans.position = p;
			SetParent(Engine.script.GetColliderTransform(hit.collider));
			groundedZone = Engine.script.GetColliderZone(hit.collider);
		}
	}
	
	/* Updates */
	/* -------------------------- */
	public virtual void UpdateFlipping()
	{
		//Update flip
		if(skidding == 0 || state != StateType.Normal)
		{
			// Input within ±0.1 keeps the facing, and HFlip runs only when dir changes sign.
			// Flipping is skipped during a Normal-state skid.
			if(rawInput.x < -0.1f)
				dir = -1;
			if(rawInput.x > 0.1f)
				dir = 1;
			if(dir == -1 && oldDir == 1)
				sprite.HFlip();
			if(dir == 1 && oldDir == -1)
				sprite.HFlip();
		
			oldDir = dir;
		}
	}
		
	public virtual void UpdateJumpLogic(bool jb)
	{
		// From the ground: a press raises taps to 1, and the same frame grants a 0.15 s window and
		// taps 2. A second press in the air gives taps 3, and a double jump with a 0.05 s window
		// once jumpTime passes 0.2 s while held.
		jumpTime += 1 * Engine.dt;
		extendedJumpTime -= 1 * Engine.dt;
		
		oldJumpButton = jumpButton;
		jumpButton = jb;
		
		//Double jump sticky
		if(jumpButton && !oldJumpButton)
		{
			jumpButtonTaps++;
			stickyJump = true;
		}
		// stickyJump is true only while the button has been held since a fresh press; the landing
		// reset uses it.
		if(!jb)
			stickyJump = false;
		if(stickyJump)
			jumpButton = true;
		
		//Double jump
		if(jumpButton && jumpButtonTaps == 3 && flail.hitDirY <= 0 && jumpTime > 0.2f)
		{
			extendedJumpTime = extendedDoubleJumpTimeAmount;
			jumpButtonTaps = 4;
		}
			
		//Normal jump
		else
		if(jumpButton && jumpButtonTaps == 1 && jumpTime < 0.2f)
		{
			extendedJumpTime = extendedJumpTimeAmount;
			jumpButtonTaps = 2;
		}
		
		//Reset
		else
		if(flail.hitDirY < 0)
		{
			// Holding jump through a landing sets taps to 1, which the next frame turns into a new
			// jump.
			if(stickyJump)
				jumpButtonTaps = 1;
			else
				jumpButtonTaps = 0;
			jumpTime = 0;
		}
	}
	
	public virtual void ResetJumpLogic()
	{
		// Used on respawn and when a dead body lands, so no jump carries over.
		oldJumpButton = false;
		jumpButton = false;
		jumpButtonTaps = 0;
		extendedJumpTime = 0;
		jumpTime = 0;
		stickyJump = false;
	}
	
	public virtual bool IsJumping()
	{
		// True only while the button is held in a granted phase (taps 2 or 4) and the window is
		// still open.
		if(jumpButton)
			if(jumpButtonTaps == 2 || jumpButtonTaps == 4)
			{
				if(extendedJumpTime > 0)
				{
					return true;
				}
			}
		return false;
	}
	
	public virtual bool JumpButtonTapped()
	{
		// True only on the frame the button goes from released to pressed.
		if(jumpButton)
			if(!oldJumpButton)
				return true;
		return false;
	}

	//Powerups
	public virtual void UpdatePowerup()
	{
		// Runs before the pause check, and each timer is checked before it is decremented, so a
		// powerup ends on the frame after its time goes negative.
		switch(powerup)
		{
			case powerupType.life:
				// A life powerup adds a life and ends on the same frame.
				lives++;
				StopPowerUpFX();
				break;
			case powerupType.shoot:
				shootDelay -=1*Engine.dt;
				
				if(shootDelay < 0)
					if(rawInputSpecial)
					{
						shootDelay = 0.6f;
						
						// Shots fire every 0.6 s while the special button is held, at 12 across in
						// shotDir and 8 up plus half of any upward vel; vel.y of 6 gives 11.
						float xSpeed = shotDir *12f;
						float ySpeed = 8;
						
						if(vel.y >= 0)
							ySpeed += vel.y * 0.5f;
						
						ParticleFX.script.PlayerShoot(trans.position+new Vector3(0,flail.size.y,0),new Vector2(xSpeed,ySpeed),script,cLight);
					}
				if(powerupTime < 0)
					StopPowerUpFX();
				powerupTime -= 1*Engine.dt;
				break;
			case powerupType.invunerable:
				if(powerupTime < 0)
					StopPowerUpFX();
				powerupTime -= 1*Engine.dt;
				break;
			case powerupType.slow:
				if(powerupTime < 0)
					StopPowerUpFX();
				// The slow powerup's timer drains four times faster than the others.
				powerupTime -= 1*Engine.dt*4f;
				break;
			
			case powerupType.bomb:
				shootDelay -=1*Engine.dt;
				
				if(shootDelay < 0)
					if(rawInputSpecial)
					{
						shootDelay = 1.5f;
						
						float timer = 1.5f; 
						
						Vector2 f = new Vector2();
						// flail.vel holds per-frame displacement, so it is scaled up. With
						// flail.vel.x of 0.1 the throw is 3 across, and the vertical throw is
						// clamped to 10 to 30.
						f.x = flail.vel.x * 30;
						f.y = Mathf.Clamp(flail.vel.y * 20,10,30);
						
						int id = ParticleFX.script.SpawnBomb(trans.position+new Vector3(Mathf.Sign(sprite.scale.x)*0.7f,flail.size.y,0),f,timer,cLight);
						// A negative id means nothing was spawned, so no owner is set.
						if(id > -1)
							ParticleFX.script.part[id].playerScript = script;
					}
				if(powerupTime < 0)
					StopPowerUpFX();
				powerupTime -= 1*Engine.dt;
				break;
		}
		// The clock follows the player while any powerup runs.
		if(powerup != powerupType.none)
			clock.trans.position = trans.position + clockOffset;
	}
	
	public virtual void StopPowerUpFX()
	{
		// A pickup ding plays when a timed powerup ends, if a powerup lingo is set.
		if(powerup != powerupType.life)
			if(Game.script.powerupLingo)
				GameDing.Ding(trans.position,Game.script.powerupLingo.Get(0));
		powerup = powerupType.none;
		clock.obj.SetActive(false);
	}
	
	public virtual void CalculateExplosion()
	{
		if(ParticleFX.explosion == null)
			return;
			
		// Within 1.8 units the explosion hurts; within 4 it burns for 1.2 s and pushes every frame
		// it exists, so the push adds up.
		float d = Vector3.Distance(trans.position,ParticleFX.explosion.flail.pos);
		
		if(d < 1.8f)
			Hurt(false);
		
		if(d < 4)
		{
			//Burn
			burnTime = 1.2f;
			
			//Push
			Vector2 dir = (trans.position - ParticleFX.explosion.flail.pos).normalized;
			// The push direction is normalised, then y is forced to 1. An explosion straight to
			// the left adds (16, 16).
			dir.y = 1;
			AddForce(dir * 16);
		}
	}
	
	public virtual void CalculateBurning()
	{
		// Random.Range(0, 5) gives 0 to 4, so burn particles appear on about one frame in five.
		burnTime -= 1 * Engine.dt;
		if(burnTime > 0)
			if(Random.Range(0,5) == 1)
				ParticleFX.script.Thrust(trans.position,Vector2.zero,20f);
	}

	public virtual void TeleportX(float x)
	{
		// Clears the platform, motion, forces and virtual buttons. flail.Reset runs before the new
		// coordinate is set, so the Flail and the transform agree on it afterwards.
		parentTrans = null;
		flail.Reset();
		vel = Vector3.zero;
		zoneForce = Vector3.zero;
		addForce = Vector3.zero;
		virtualJump = false;
		virtualShoot = false;
		virtualInput = Vector2.zero;
		
		flail.pos.x = x;
		
		float t = x;
		Vector3 p = trans.position;
		p.x = t;
		trans.position = p;
	}
	
	public virtual void TeleportY(float y)
	{
		// Same as TeleportX, but for the y coordinate.
		parentTrans = null;
		flail.Reset();
		vel = Vector3.zero;
		zoneForce = Vector3.zero;
		addForce = Vector3.zero;
		virtualJump = false;
		virtualShoot = false;
		virtualInput = Vector2.zero;
		
		flail.pos.y = y;
		
		float t = y;
		Vector3 p = trans.position;
		p.y = t;
		trans.position = p;
	}
	
	public virtual void Main(){}
}
