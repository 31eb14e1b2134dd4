/*
 * Base behaviour for the game's enemies. SetupBaseAI caches components, makes inspector values
 * non-negative and snaps the spawn point to the floor. ResetBaseAI returns the enemy to that spawn
 * state. Each frame a subclass calls UpdateBaseAI first, which reads the transform into the
 * working position tp and then runs colours, shadow, explosion, burning, collision, physics,
 * speech and timers. The subclass then runs its own state logic on tp, and EndAI writes tp back to
 * the transform. Cull-layer triggers put off-screen enemies to sleep and wake them, and a long
 * list of empty virtual hooks lets each enemy class supply its own behaviour.
 */
using UnityEngine;
using System;
using Random = UnityEngine.Random;

/// <summary>
/// Read through Smart, Average and Stupid. SetupBaseAI saves the inspector choice in
/// originalIntelligence.
/// </summary>
public enum AIType{Stupid, Average, Smart}
public enum EnemyType{BikerHeavy, BikerMedium, BikerMini, CopHeavy, CopMini, CopTeargas, DadoBot, Dog, FatNinja, Hitman, MafiaMedium, MafiaSmall, MediumNinja, SmallNinja, Pigeon, Rat, Tommy}
/// <summary>
/// SayRandom treats Idle, Combat, Hurt and Dead as categories with their own index ranges. The
/// Say(EnemySay) overload casts any value straight to a line index.
/// </summary>
public enum EnemySay{Idle, Combat, Hurt, Dead, Attack1, Attack2}

[System.Serializable]
public class BaseAI : MonoBehaviour
{
	public AIType intelligence = AIType.Smart;
	
	/// <summary>
	/// Made non-negative in SetupBaseAI and drawn as the yellow gizmo line on each side of the
	/// enemy.
	/// </summary>
	public float	patrolRange = 5.0f;
	[HideInInspector]public float	walkSpeed = 1.25f;
	[HideInInspector]public float	runSpeed = 5.0f;
	
	//note; vertical range is separate; smallerables like pigeons may use the same x value as chickens but a different vertical range.
	public float	aggroRangeX = 3.0f;
	/// <summary>
	/// Half-widths of an open box around tp. With aggroRangeX 3 at tp.x 10, only 7 &lt; x &lt; 13
	/// counts, so a player exactly on the edge is not seen.
	/// </summary>
	public float	aggroRangeY = 1.5f;
	
	/// <summary>
	/// SetupBaseAI raises this to at least 1, and ResetBaseAI copies it into health.
	/// </summary>
	[HideInInspector]public int		maxHealth = 1;
	/// <summary>
	/// Hit adds this to the hitting player's score on every hit that gets past immuneTime, not only
	/// the killing one. On death it is also shown as floating text.
	/// </summary>
	public int		score = 100;
	
	public bool		leash;
	/// <summary>
	/// Seconds left before UpdateLingo closes the speech bubble. Reset sets it to -1, so any open
	/// bubble closes on the first update.
	/// </summary>
	[NonSerialized]public float		lingoCloseTime;
	
	[HideInInspector]public bool		getSmarterOnHit;
	[HideInInspector]public bool		standUpright;
	
	[NonSerialized]public LingoSay			lingo;
	/// <summary>
	/// Blocks Idle and Combat lines in SayRandom while positive. Each such line sets it to 8
	/// seconds.
	/// </summary>
	[NonSerialized]public float				sayCooldown;
	public bool				respawn;			//this bool helps to stop those egg-laying factories from happening.
	
	/// <summary>
	/// Say does nothing while this is null or empty. SetupBaseAI hands it to the LingoSay
	/// component.
	/// </summary>
	public string			lingoSource;
	
	
	/// <summary>
	/// Pigeon takes its own path in setup, collision, physics, Die and explosions.
	/// </summary>
	[NonSerialized]public EnemyType			type;
	[NonSerialized]public float				gravity = Settings.gravity;
	[NonSerialized]public float				maxFallSpeed = 30.0f;
	[NonSerialized]public float				floorOffset = -0.2f;
	/// <summary>
	/// The wall linecast is twice this long, 0.8 units with the default.
	/// </summary>
	[NonSerialized]public float				wallOffset = 0.4f;
	/// <summary>
	/// SetupBaseAI clamps this to zero or more, to compare against boredTime, which counts up and
	/// is zeroed whenever a player is inside the aggro box.
	/// </summary>
	[NonSerialized]public int				maxBoredTime = 4;
	[NonSerialized]public float				patrolPauseTime = 4;
	[NonSerialized]public AIType 			originalIntelligence;
	[NonSerialized]public Player 			collidedPlayer;
	[NonSerialized]public int				health;
	[NonSerialized]public Vector3			starsOffset;
	[NonSerialized]public Vector2			deathVelocity;
	[NonSerialized]public float				deathTime;
	/// <summary>
	/// ResetBaseAI stores (StateType)(-1) as a value matching no real state until a subclass picks
	/// one.
	/// </summary>
	[NonSerialized]public StateType			state;
	[NonSerialized]public StateType			oldState;
	[NonSerialized]public AnimStateType 	animState;
	/// <summary>
	/// Counts down each unpaused frame, and StateBusy is true while it is positive. attackTime,
	/// immuneTime and sayCooldown count down the same way.
	/// </summary>
	[NonSerialized]public float				stateTime;
	[NonSerialized]public float				attackTime;
	[NonSerialized]public float				boredTime;
	[NonSerialized]public Player			hurtPlayer;
	[NonSerialized]public Player			hurtBy;
	[NonSerialized]public Player			playerTouch;
	[NonSerialized]public GameObject 		obj;
	[NonSerialized]public Transform			trans;
	[NonSerialized]public exSprite 			sprite;
	[NonSerialized]public exSpriteAnimation anim;
	[NonSerialized]public Renderer 			rend;
	/// <summary>
	/// Spawn position after SetupBaseAI has snapped it to the floor and forced its depth. Reset
	/// returns here, and SpawnPointClear tests it against the camera view.
	/// </summary>
	[NonSerialized]public Vector3			startPos;
	[NonSerialized]public Vector3			vel;
	/// <summary>
	/// Only x is used: MoveTo sets it and UpdatePhysics stops horizontal motion once tp passes it.
	/// </summary>
	[NonSerialized]public Vector2 			targetPos;
	[NonSerialized]public bool 				hasTarget;
	[NonSerialized]public bool 				atTarget;
	/// <summary>
	/// Hit returns early, without damage or score, while this is positive.
	/// </summary>
	[NonSerialized]public float 			immuneTime;
	/// <summary>
	/// +1 for right and -1 for left, from the sign of sprite.scale.x. FacePlayer, FacePosition and
	/// EndAI update it.
	/// </summary>
	[NonSerialized]public int				facing;
	[NonSerialized]public bool				swimming;
	/// <summary>
	/// Layer to restore in Wake, saved by Sleep before it moves the object to CULLONLY.
	/// </summary>
	[NonSerialized]public int				oldLayer;
						
	[NonSerialized]public bool				usePhysics = true;
	[NonSerialized]public bool				useCollision = true;
	public bool				useCulling = true;
	
	public bool				useCustomPosition;
	public bool				immortal;
	public bool				noCollision;
	public bool				STFU;
	
	[NonSerialized]public BoxCollider		uCollider;
	/// <summary>
	/// Box that UpdateCollisions tests against each player's collider. It starts as a unit box.
	/// </summary>
	[NonSerialized]public ColliderClass		cCollider;
	[NonSerialized]public Player			aggroPlayer;
	[NonSerialized]public RaycastHit		hit = new RaycastHit();
	[NonSerialized]public float 			floorAngle;
	[NonSerialized]public float 			groundHeight;
	[NonSerialized]public bool 				grounded;
	[NonSerialized]public int 				groundedCount;
	[NonSerialized]public float				dustDelay;
	/// <summary>
	/// +1 for a wall to the right, -1 to the left, 0 for none. It is refreshed only on frames where
	/// raycastAxis is true, so it can be a frame old.
	/// </summary>
	[NonSerialized]public int 				wallCollision;	
	[NonSerialized]public bool				visible;
	/// <summary>
	/// Brightness added to the light colour, which gives the hit flash. It decays at 4 per second.
	/// </summary>
	[NonSerialized]public float				flash;
	/// <summary>
	/// Signed sprite x scale at setup. Its sign gives the facing restored on reset.
	/// </summary>
	[NonSerialized]public float				originalScale;
	[NonSerialized]public Vector2 			extraScale;
	/// <summary>
	/// Sprite colour doubled, then multiplied by the light colour in UpdateColours.
	/// </summary>
	[NonSerialized]public Color				originalColour;
	
	[NonSerialized]public Zone				groundedZone;
	
	/// <summary>
	/// Collected by AddForce and explosions, added to vel each physics step, then decayed toward
	/// zero.
	/// </summary>
	[NonSerialized]public Vector3 			force = Vector3.zero;
	
	/// <summary>
	/// True after leaving a cull trigger. SpawnPointClear needs it before a respawn.
	/// </summary>
	[NonSerialized]public bool				offscreen;
	
	/// <summary>
	/// Working position for the frame. UpdateBaseAI reads it from the transform, the AI moves it,
	/// and EndAI writes it back.
	/// </summary>
	[NonSerialized]public Vector3			tp = new Vector3();	//tempPos
	[NonSerialized]public Vector3			p1 = new Vector3();	//linecast point1
	[NonSerialized]public Vector3			p2 = new Vector3();	//linecast point2
	
	[NonSerialized]public LightClass		cLight;
	
	/// <summary>
	/// Set to this in SetupBaseAI. Wake and Sleep enable and disable the behaviour through it.
	/// </summary>
	[NonSerialized]public BaseAI			script;	//obviously this is for located script classes that inherit from BaseAI

	[NonSerialized]public ShadowClass		shadow;
	[NonSerialized]public Sound				sound;
	
	[NonSerialized]public bool				animPaused;
	[NonSerialized]public float				colUpdateTime;
	[NonSerialized]public float				burnTime;
	
	/// <summary>
	/// Flipped each physics step, so the wall linecast runs every other frame. The static master
	/// flips on each setup, so alternate enemies cast on alternate frames.
	/// </summary>
	[NonSerialized]public bool				raycastAxis;
	[NonSerialized]public static bool		masterRaycastAxis;
	
	[NonSerialized]public static int		updates;

	/// <summary>
	/// Sets the global flag the game uses to allow a reset.
	/// </summary>
	public virtual void CanReset ()
	{
		Game.canReset = true;
	}

	/// <summary>
	/// Must run before ResetBaseAI, UpdateBaseAI and the others, because they use the references,
	/// collider, light and startPos filled in here. Each reference is fetched only if still null,
	/// so a subclass may assign one first.
	/// </summary>
	public virtual void SetupBaseAI ()
	{
		if(!obj)	obj   = gameObject;
		if(!trans)	trans = transform;
		if(!sprite)	sprite = (exSprite)obj.GetComponent(typeof(exSprite));		
		if(!anim)  	anim   = (exSpriteAnimation)obj.GetComponent(typeof(exSpriteAnimation));		
		if(!sound)  sound  = (Sound)obj.GetComponent(typeof(Sound));

		// Pigeons get no shadow. Later code checks shadow for null before using it.
		if(!shadow)
			if(type != EnemyType.Pigeon)
				shadow = (ShadowClass)obj.GetComponent(typeof(ShadowClass));
		
		//ensure that all the values are not set with wrong signs on components
		//this is because SOME devs get CONFUSED when THEY see numbers set THERE
		if(patrolRange < 0)	patrolRange = -patrolRange;
		if(aggroRangeX < 0)	aggroRangeX = -aggroRangeX;
		if(aggroRangeY < 0)	aggroRangeY = -aggroRangeY;
		
		// A negative bored time is set to 0, and health below 1 is raised to 1, so a fresh enemy
		// is never dead.
		if(maxBoredTime < 0)	maxBoredTime = 0;
		if(maxHealth < 1)		maxHealth = 1;
		
		// Snaps tp.y to a floor found within 3 units below, before startPos is taken from it.
		tp = trans.position;
		SetGrounded();
				
		if(!useCustomPosition)
			tp.z = Depth.ENEMY;
		
		startPos = tp;
		
		originalScale = sprite.scale.x;
		
		// Null when the object's collider is not a BoxCollider.
		uCollider = obj.collider as BoxCollider;
		cCollider = ColliderClass.Create();
		cCollider.Set(0, 0, 1, 1);
		
		originalIntelligence = intelligence;
		
		cLight = LightClass.Create(trans);
		
		rend = obj.renderer;
		
		collidedPlayer = null;
		
		originalColour = sprite.color * 2;
		
		//sometimes we just don't want this, and the enemy can figure out for himself.
		standUpright = false;
		getSmarterOnHit = false;
		
		// Subclasses reach their own overrides through this reference, and ParticleFX receives it
		// when stars spawn.
		script = this;

		lingo = (LingoSay)obj.GetComponent(typeof(LingoSay));
		if(lingo && !string.IsNullOrEmpty(lingoSource))
			lingo.ApeLingoSource(lingoSource);
		
		// Gives this enemy the current phase, then flips the master so the next enemy set up gets
		// the other one.
		raycastAxis = masterRaycastAxis;
		masterRaycastAxis = !masterRaycastAxis;
	}

	/// <summary>
	/// Puts the enemy back at startPos with full health, no targets, zeroed motion and restored
	/// facing. It then schedules a sleep, so an enemy outside the cull trigger is switched off
	/// after a second.
	/// </summary>
	public virtual void ResetBaseAI ()
	{
		obj.layer = Layer.ENEMY;
		oldLayer = obj.layer;
		
		tp = startPos;
		trans.position = tp;

		// The same -1 idea as in the state field: no animation state matches, so the first Play
		// call is never skipped as a repeat.
		state = (StateType)(-1);
		
		stateTime 		= -1;
		attackTime 		= -1;
		boredTime 		= 0;

		hurtPlayer 		= null;
		hurtBy			= null;
		playerTouch		= null;
		
		animState 		= (AnimStateType)(-1);
		immuneTime 		= -1;
		
		health 			= maxHealth;
		
		flash 			= 0.0f;
		
		dustDelay 		= 0.0f;
		
		wallCollision 	= 0;
		grounded		= false;
		groundedCount	= 0;
		groundedZone 	= null;
		
		hasTarget 		= false;
		atTarget 		= false;
		floorAngle 		= 0;
		swimming		= false;
		
		lingoCloseTime	= -1;
		sayCooldown 	= 0;
		
		burnTime = -1;
		
		sprite.scale = new Vector2(originalScale, sprite.scale.y);
		
		// Facing comes from the sign of the saved scale, e.g. originalScale -2 gives facing -1.
		if(originalScale >= 0)
		{
			tp.x -= 0.01f;
			facing = 1;
		}
		else
		{
			tp.x += 0.01f;
			facing = -1;
		}

		vel = Vector3.zero;		
		trans.eulerAngles = new Vector3(trans.eulerAngles.x, trans.eulerAngles.y, 0);
		
		extraScale = Vector2.zero;
		deathVelocity = Vector2.zero;
		force = Vector3.zero;
		
		animPaused = false;

		if(shadow)	shadow.Reset();
		cLight.Reset();
						
		UpdateColours();
		
		//randomize this. animations should never become understimulated
		//especially things that sit still for ages
		colUpdateTime = Random.Range(0.0f, 2.0f);
		
		// Invoke needs a method name, so this goes through DeferredSleep to the virtual Sleep.
		// Sleep only disables anything when culling is on and respawn is off.
		Invoke("DeferredSleep", 1.0f);
		
		// Moves the collision box far away so it never overlaps a player.
		if(noCollision)
			cCollider.offset = new Vector2(9999, 9999);
	}
	
	public virtual void DeferredSleep ()
	{
		Sleep();
	}

	/// <summary>
	/// While Game.paused is set, only the animation is paused. Physics, collision, speech and every
	/// timer stop for that time.
	/// </summary>
	public virtual void UpdateBaseAI ()	//call this near the start of each Update()
	{
		tp = trans.position;
		
		//make sure the animation isn't paused during a cut-scene or something cheeky like that
		if(Game.paused)
		{
			if(!animPaused)
			{
				anim.Pause();
				animPaused = true;
			}
		}
		else
		{
			if(animPaused)
			{
				anim.Resume();
				animPaused = false;
			}
		
			//do colour stuff BEFORE SETTING LIGHT
			UpdateColours();
			
			//do shadow stuff after the arbitrary transform has been calculated from y movements
			if(grounded)	
			{
				if(shadow)	shadow.Calculate(tp.y, groundedZone);
						
				// Number of consecutive updates spent grounded, zeroed on the first airborne one.
				groundedCount++;
			}
			else
			{
				groundedZone = null;
				
				if(shadow)	shadow.Calculate();
				
				groundedCount = 0;
			}
			
			// Explosion and burning run before collision and physics, so an explosion's force
			// moves the enemy in this same frame.
			CalculateExplosion();
			CalculateBurning();
			//otherwise all hell breaks loose
			
			if(useCollision)	UpdateCollisions();
			if(usePhysics)		UpdatePhysics();

			UpdateLingo();
			
			stateTime		-= 1 * Engine.dt;
			attackTime 		-= 1 * Engine.dt;
			boredTime 		+= 1 * Engine.dt;
			immuneTime		-= 1 * Engine.dt;
			sayCooldown 	-= 1 * Engine.dt;
			
			// A dead respawning enemy is never culled. Once its spawn point is out of view,
			// SendMessage reaches the Reset override, and Sleep then closes its speech.
			if(respawn)
			{
				if(state == StateType.Dead)
					if(SpawnPointClear())
					{
						obj.SendMessage("Reset");
						Sleep();
					}
			}
		}
	}
	
	/// <summary>
	/// Call at the end of each Update, after the subclass has moved tp. It clears the one-frame
	/// player references, refreshes facing from the sprite and writes tp to the transform.
	/// </summary>
	public virtual void EndAI ()
	{
		//do this to avoid nullposts
		hurtPlayer 	= null;
		hurtBy 		= null;
		playerTouch	= null;
		
		facing = (int)Mathf.Sign(sprite.scale.x);
		
		if(!useCustomPosition)
			tp.z = Depth.ENEMY;

		trans.position = tp;
	}

	/// <summary>
	/// Treats any horizontal speed up to 0.01 as standing still.
	/// </summary>
	public virtual bool Moving ()
	{
		return (Mathf.Abs(vel.x) > 0.01f);
	}

	/// <summary>
	/// The box is placed where the enemy will be after this frame's velocity, e.g. tp.x 2 with
	/// vel.x 5 and dt 0.02 gives 2.1. Pigeons only record collidedPlayer and never call EnemyHit.
	/// If both players overlap, the second check wins.
	/// </summary>
	public virtual void UpdateCollisions ()
	{
		if(type == EnemyType.Pigeon)
		{
			cCollider.SetPos(tp.x + vel.x * Engine.dt, tp.y + vel.y * Engine.dt);
		
			if(Player.joeScript.enabled && cCollider.Collide(Player.joeScript.cCollider))	collidedPlayer = Player.joeScript;
			if(Player.jimScript.enabled && cCollider.Collide(Player.jimScript.cCollider))	collidedPlayer = Player.jimScript;
			
			return;
		}
		
		// Dead enemies stop hurting players, but pigeons are checked before this.
		if(health < 1 || state == StateType.Dead)	return;
	
		cCollider.SetPos(tp.x + vel.x * Engine.dt, tp.y + vel.y * Engine.dt);
		
		if(Player.joeScript.enabled && cCollider.Collide(Player.joeScript.cCollider))
		{
			Player.joeScript.EnemyHit(this);
			playerTouch = Player.joeScript;
		}
		
		if(Player.jimScript.enabled && cCollider.Collide(Player.jimScript.cCollider))
		{
			Player.jimScript.EnemyHit(this);
			playerTouch = Player.jimScript;
		}
	}

	/// <summary>
	/// Without an aggro player, this falls back to the enemy's own transform position.
	/// </summary>
	public virtual Vector3 AggroPos ()
	{
		if(aggroPlayer == Player.joeScript)			return Player.joePlayerPos;
		else if(aggroPlayer == Player.jimScript)	return Player.jimPlayerPos;
		else										return trans.position;
	}
		
	/// <summary>
	/// The first player is checked first, so when both are in range aggroPlayer becomes the first
	/// one. aggroPlayer is left unchanged when this returns false.
	/// </summary>
	public virtual bool Aggro ()
	{
		if(Player.joeScript.enabled && CheckAggroPosition(Player.joePlayerPos))
		{
			aggroPlayer = Player.joeScript;
			return true;
		}
		
		if(Player.jimScript.enabled && CheckAggroPosition(Player.jimPlayerPos))
		{
			aggroPlayer = Player.jimScript;
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Same box test as Aggro, but the player must also be in front. The front test uses the
	/// player's transform x, not the cached position.
	/// </summary>
	public virtual bool AggroLOS ()	//"los" meaning "line of sight"; check for players in sight rather than in ears-width.
	{
		if(Player.joeScript.enabled && CheckAggroPosition(Player.joePlayerPos))
		if(CheckFront(Player.joeScript.trans.position.x))
		{
			aggroPlayer = Player.joeScript;
			return true;
		}
		
		if(Player.jimScript.enabled && CheckAggroPosition(Player.jimPlayerPos))
		if(CheckFront(Player.jimScript.trans.position.x))
		{
			aggroPlayer = Player.jimScript;
			return true;
		}
	
		return false;
	}
	
	/// <summary>
	/// Zeroes boredTime as a side effect on success, so every aggro check that finds a player also
	/// keeps the enemy from getting bored.
	/// </summary>
	public virtual bool CheckAggroPosition (Vector3 p)
	{
		if(p.x > tp.x - aggroRangeX && p.x < tp.x + aggroRangeX)
		if(p.y > tp.y - aggroRangeY && p.y < tp.y + aggroRangeY)
		{
			boredTime = 0;
			return true;
		}
			
		return false;
	}
	
	/// <summary>
	/// At x equal to tp.x, or with a zero scale, this returns true while CheckFront returns false.
	/// The two are not exact opposites.
	/// </summary>
	public virtual bool CheckBehind (float x)
	{
		if((x < tp.x && sprite.scale.x > 0) || (x > tp.x && sprite.scale.x < 0))
			return false;
		else
			return true;
	}
	
	public virtual bool CheckFront (float x)
	{
		if((x > tp.x && sprite.scale.x > 0) || (x < tp.x && sprite.scale.x < 0))
			return true;
		else
			return false;
	}
	
	/// <summary>
	/// Sets vel.x and flips the sprite toward pos. UpdatePhysics zeroes vel.x once tp passes
	/// targetPos. facing is not changed here; EndAI refreshes it from the sprite.
	/// </summary>
	public virtual void MoveTo (float pos, float speed)
	{
		if(pos < tp.x)
		{
			vel.x = -speed;
			sprite.scale = new Vector2(-Mathf.Abs(sprite.scale.x), sprite.scale.y);
		}
		else
		{
			vel.x =  speed;
			sprite.scale = new Vector2(Mathf.Abs(sprite.scale.x), sprite.scale.y);
		}
		
		targetPos.x = pos;
		hasTarget = true;
		atTarget = false;
	}

	public virtual bool Smart ()
	{
		return intelligence == AIType.Smart;
	}
	
	public virtual bool Average ()
	{
		return intelligence == AIType.Average;
	}
	
	public virtual bool Stupid ()
	{
		return intelligence == AIType.Stupid;
	}

	/// <summary>
	/// Keeps only one previous state, so two SetState calls in a row lose the earlier one for
	/// RestoreState.
	/// </summary>
	public virtual void SetState (StateType s)
	{
		oldState = state;
		state = s;
	}
	
	public virtual void RestoreState ()
	{
		state = oldState;
	}
	
	public virtual bool StateBusy ()
	{
		return stateTime > 0 ? true : false;
	}

	public virtual void AddForce (Vector3 f)
	{
		force += f;
	}

	/// <summary>
	/// Order matters: target arrival, then the wall cast, gravity and floor cast, swimming damping,
	/// force integration and finally rotation. Pigeons skip everything after the arrival test and
	/// simply move by vel.
	/// </summary>
	public virtual void UpdatePhysics ()
	{
		raycastAxis = !raycastAxis;
		
		grounded = false;
		
		if(state != StateType.Dead)
		{
			// A zero vel.x takes the else branch, which can mark atTarget while standing left of
			// the target.
			if(vel.x > 0)	
			{
				if(tp.x > targetPos.x)	
				{
					vel.x = 0;
					atTarget = true;
				}
			}
			else
			{
				if(tp.x < targetPos.x)	
				{
					vel.x = 0;
					atTarget = true;
				}
			}
		}
		else
			vel.x = Mathf.Lerp(deathVelocity.x, 0, (Time.time - deathTime) * 0.4f);
		
		if(type == EnemyType.Pigeon)
			tp += vel * Engine.dt;
		else
		{
			if(raycastAxis)
			{
				p1 = tp + new Vector3(0, 0.5f, 0);
				// Mathf.Sign(0) is 1, so a standing enemy casts to the right.
				p2 = tp + new Vector3(wallOffset * 2 * Mathf.Sign(vel.x), 0.5f, 0);
				
				wallCollision = 0;
				
				if(Physics.Linecast(p1, p2, out hit, Mask.PLATFORMSOLID))
				if(Mathf.Abs(hit.normal.x * Settings.magicAngleNumber) > 50)
				{
					if(hit.point.x >= tp.x)	wallCollision = 1;
					else					wallCollision = -1;
					vel.x = 0;
				}
			}
			
			// The floor cast runs from 1 unit above to 0.5 below the feet, so small steps up are
			// also caught.
			p1 = tp + new Vector3(0, 1f  , 0);
			p2 = tp + new Vector3(0, -0.5f, 0);
			
			vel.y -= gravity * Engine.dt;
			if(vel.y < -maxFallSpeed)	vel.y = -maxFallSpeed;
			
			if(Physics.Linecast(p1, p2, out hit, Mask.ALLPLATFORMS))
			{
				// Only snaps down when not rising, so a jump leaves the floor. The enemy is
				// parented to the platform's transform and keeps the first zone found until
				// UpdateBaseAI clears it in the air.
				if(vel.y <= 0)
				{
					if(trans.parent != Engine.script.GetColliderTransform(hit.collider))
						trans.parent = Engine.script.GetColliderTransform(hit.collider);

					if(!groundedZone)
						groundedZone = Engine.script.GetColliderZone(hit.collider);
	
					tp.y = hit.point.y + 0.05f;						
					if(force.y < 0)	force.y = 0;
					vel.y = 0;
					floorAngle = -(hit.normal.x * Settings.magicAngleNumber);
					grounded = true;
				}
				
				// A near-zero vertical speed over a floor counts as grounded even while moving
				// slightly upward.
				if(Mathf.Abs(vel.y) < 0.1f)	grounded = true;
			}
		
			if(swimming)
			{
				vel.x = Mathf.Lerp(vel.x, 0, 10.0f * Engine.dt);
				vel.y = Mathf.Lerp(vel.y, 0, 10.0f * Engine.dt);
			}
			
			vel += force * Engine.dt;
			tp += vel * Engine.dt;
			
			// Horizontal force fades twice as fast as vertical force.
			force.x = Mathf.Lerp(force.x, 0, 5.0f  * Engine.dt);
			force.y = Mathf.Lerp(force.y, 0, 2.5f * Engine.dt);
			
			// Pushes tp 0.001 away from the detected wall so the next cast does not start inside
			// it.
			tp.x -= 0.001f * wallCollision;
			
			if(!standUpright)
			trans.eulerAngles = new Vector3(trans.eulerAngles.x, trans.eulerAngles.y, TweenClass.Angle(trans.eulerAngles.z, floorAngle, 8 * Engine.dt));
		}
	}
	
	/// <summary>
	/// Putting the target at tp means the next arrival test finds nothing left to reach.
	/// </summary>
	public virtual void CancelMovement ()
	{
		vel.x = 0;
		targetPos.x = tp.x;
	}
	
	/// <summary>
	/// The light is recalculated on every call, but the sprite colour is only written every 0.025
	/// seconds. A 0.8 flash fades out in 0.2 seconds.
	/// </summary>
	public virtual void UpdateColours ()
	{
		cLight.Calculate();

		//may as well calculate this here too
		if(flash > 0.01f)
		{
			flash -= 4.0f * Engine.dt;
			if(flash < 0.01f)	flash = 0;
		}
		else
			flash = 0;
		
		//randomized on reset, so won't be called every frame.
		if(colUpdateTime < 0)
		{
			colUpdateTime = 0.025f;

			sprite.color = new Color(cLight.r + flash, cLight.g + flash, cLight.b + flash, cLight.a) * originalColour;
		}
		else
			colUpdateTime -= 1 * Engine.dt;
	}
	
	public virtual void FacePlayer ()
	{
		Vector3 playerPos = AggroPos();
		
		if(tp.x < playerPos.x)
		{
			sprite.scale = new Vector2(Mathf.Abs(sprite.scale.x), sprite.scale.y);
			facing = 1;
		}
		else
		{
			sprite.scale = new Vector2(-Mathf.Abs(sprite.scale.x), sprite.scale.y);
			facing = -1;
		}
	}
	
	public virtual void FacePosition (float x)
	{
		if(tp.x < x)
		{
			sprite.scale = new Vector2(Mathf.Abs(sprite.scale.x), sprite.scale.y);
			facing = 1;
		}
		else
		{
			sprite.scale = new Vector2(-Mathf.Abs(sprite.scale.x), sprite.scale.y);
			facing = -1;
		}
	}
	
	/// <summary>
	/// Uses the stored facing, which can lag the sprite until EndAI or a Face method updates it.
	/// </summary>
	public virtual bool FacingPosition (float x)
	{
		return facing > 0 ? x > tp.x : x < tp.x;
	}
		
	/// <summary>
	/// Must be called every frame while running so the delay counts down. Dust appears half a unit
	/// behind the enemy and drifts the same way.
	/// </summary>
	public virtual void SpawnDust ()
	{	
		//for every 0.15 seconds, spawn a little kicked-up dust particle
		if(dustDelay < 0)
		{
			float sign = Mathf.Sign(sprite.scale.x);
			ParticleFX.script.SpawnDust(tp - new Vector3(sign * 0.5f, 0, 0), new Vector2(sign * 0.1f, 0), cLight);
			dustDelay = 0.15f;
		}
		else
			dustDelay -= 1 * Engine.dt;
	}

	/// <summary>
	/// The camera shakes even when immunity rejects the hit. Immortal enemies still award score. A
	/// null player skips scoring and also clears aggroPlayer.
	/// </summary>
	public virtual void Hit (Player p)
	{
		CameraManager.script.shakeSpeed = Settings.enemyHitShake;
		
		if(immuneTime > 0)		return;

		if(p)	p.score += score;

		//ouch
		if(!immortal)
			health--;
		
		// Death moves the enemy to the inactive layer and starts the dead horizontal slide from
		// its current speed.
		if(health < 1)
		{
			health = 0;
			flash = 0.5f;
			obj.layer = Layer.ENEMYINACTIVE;
			GameDing.Ding(tp + new Vector3(0, cCollider.size.y * 0.5f, 0), score.ToString());
			
			state = StateType.Dead;
			
			Vector3 starPos = tp + new Vector3(Mathf.Sign(sprite.scale.x) * starsOffset.x, starsOffset.y, starsOffset.z);
			ParticleFX.script.SpawnStars(starPos, script, cLight);
			
			deathVelocity.x = vel.x;
			deathTime = Time.time;
		}
		else
		{
			//stand still at horizontal target for aggroPlayer
			//in case that the AI was just going after another player
			attackTime 	= 0.5f;
			stateTime	= -1;
			boredTime	= -1;
			aggroPlayer = p;
			flash		= 0.8f;
		}
		
		// Both outcomes pop the enemy upward at 6 unless it is already rising faster.
		if(vel.y < 0.1f)	vel.y = 6;
		
		sound.PlaySound(0, tp);
		
		hurtBy = p;
	}
	
	/// <summary>
	/// The inactive-layer check makes this act only once. No score is given and hurtBy is left as
	/// it was.
	/// </summary>
	public virtual void Die ()
	{
		if(type == EnemyType.Pigeon)	return;
		if(obj.layer == Layer.ENEMYINACTIVE)	return;
		
		health = 0;
		flash = 0.5f;
		obj.layer = Layer.ENEMYINACTIVE;
		GameDing.Ding(tp + new Vector3(0, cCollider.size.y * 0.5f, 0), score.ToString());
		
		state = StateType.Dead;
		
		Vector3 starPos = tp + new Vector3(Mathf.Sign(sprite.scale.x) * starsOffset.x, starsOffset.y, starsOffset.z);
		ParticleFX.script.SpawnStars(starPos, script, cLight);
		
		deathVelocity.x = vel.x;
		deathTime = Time.time;
		
		if(vel.y < 0.1f)	vel.y = 6;
		
		sound.PlaySound(0, tp);
	}
	
	/// <summary>
	/// While playing, offset keeps the patrol line centred on startPos as the enemy moves. In the
	/// editor trans is unset, so the offset stays 0. The aggro box is centred half a unit above the
	/// feet.
	/// </summary>
	public virtual void OnDrawGizmosSelected ()
	{
		Vector3 size = new Vector3();
		Vector3 pos = new Vector3();
		
		Gizmos.color = Color.yellow;
		
		//this lets it get oriented in the scene editor; it'll be far easier to edit (if you use this hack)
		float offset = 0;
		
		if(trans)	offset = startPos.x - tp.x;
		
		Gizmos.DrawLine(transform.position + new Vector3(-patrolRange + offset, 0, -1), transform.position + new Vector3(patrolRange + offset, 0, -1));
		
		Gizmos.color = Color.red;
		pos = transform.position + new Vector3(0, 0.5f, -1);
		size = new Vector3(aggroRangeX * 2, aggroRangeY * 2, 0);
		Gizmos.DrawWireCube(pos, size);
	}
	
	public virtual void Wake ()
	{
		rend.enabled 	 = true;
		sprite.enabled 	 = true;
		anim.enabled 	 = true;
		script.enabled 	 = true;
		obj.layer	 	 = oldLayer;
	}
	
	/// <summary>
	/// Always closes the speech bubble. A respawning enemy stays enabled so UpdateBaseAI can watch
	/// for its respawn.
	/// </summary>
	public virtual void Sleep ()
	{
		Say(-1, -1);
		
		if(useCulling && !respawn)
		{
			oldLayer		 = obj.layer;
			obj.layer		 = Layer.CULLONLY;
			rend.enabled 	 = false;
			anim.enabled 	 = false;
			sprite.enabled 	 = false;
			script.enabled 	 = false;
		}
	}
	
	/// <summary>
	/// Unity still sends trigger messages to a disabled behaviour, which is how a sleeping enemy
	/// wakes.
	/// </summary>
	public virtual void OnTriggerEnter (Collider other)
	{
		if(other.gameObject.layer == Layer.CULL)
		{
			Wake();
			offscreen = false;
		}
	}
	
	public virtual void OnTriggerExit (Collider other)
	{
		if(other.gameObject.layer == Layer.CULL)
		{
			// Respawning enemies that are dead stay awake off-screen.
			if(state != StateType.Dead || !respawn)
				Sleep();
			
			offscreen = true;
		}
	}
	
	/// <summary>
	/// Clear means respawning, off-screen and with startPos outside 0.6 of the render view around
	/// the camera. E.g. camera x 0 and units.x 10 give a half-width of 6, so startPos.x 6 or more
	/// qualifies.
	/// </summary>
	public virtual bool SpawnPointClear ()
	{
		if(respawn)
		if(offscreen)
		{
			Vector2 size   = Render.script.units * 0.6f;
			Vector2 pos    = Render.script.trans.position;
			
			//if the enemy outside of the Render's range of view
			if(((pos.x + size.x) <= startPos.x) || ((pos.x - size.x) >= startPos.x) ||
			   ((pos.y + size.y) <= startPos.y) || ((pos.y - size.y) >= startPos.y))
			return true;
		}
		
		return false;
	}
	
	public virtual void ZoneEnter (Zone z)
	{
		// Random.Range on ints excludes the upper bound, so say zones choose from sayTextNumber up
		// to one below sayTextNumber2.
		switch(z.zone)
		{
			case zoneType.death:	Die(); break;
			case zoneType.light:	cLight.Add(z); break;
			case zoneType.say:		z.lingo.ApeLingoSay(Random.Range(z.sayTextNumber, z.sayTextNumber2)); break;
			case zoneType.water:	ParticleFX.script.Splash(tp, z); break;
		}
	}
	
	public virtual void ZoneExit (Zone z)
	{
		switch(z.zone)
		{
			case zoneType.light:	cLight.Remove(z); break;
			case zoneType.say:		z.lingo.ApeLingoSay(-1); break;
			case zoneType.water:	ParticleFX.script.Splash(tp, z); break;
		}
	}

	/// <summary>
	/// Reports only whether an animation clip is current.
	/// </summary>
	public virtual bool Playing ()
	{
		return (anim.GetCurrentAnimation() == null) ? false : true;
	}

	/// <summary>
	/// Assumes Play leaves a current animation, since its speed is set without a null check.
	/// </summary>
	public virtual void PlayAnim (string s, float speed)
	{
		anim.Play(s);
		anim.GetCurrentAnimation().speed = speed;
	}
	
	public virtual void PlayAnim (string s, int frame, float speed)
	{
		anim.Play(s);
		anim.SetFrame(s, frame);
		anim.GetCurrentAnimation().speed = speed;
	}
	
	public virtual void SetAnimSpeed (float s)
	{
		if(anim.GetCurrentAnimation() != null)
			anim.GetCurrentAnimation().speed = s;
	}
	
	public virtual float GetAnimSpeed ()
	{
		return (anim.GetCurrentAnimation() == null) ? 0 : anim.GetCurrentAnimation().speed;
	}
	
	public virtual string GetAnimName ()
	{
		return (anim.GetCurrentAnimation() == null) ? string.Empty : anim.GetCurrentAnimation().name;
	}
	
	public virtual void StopPlaying ()
	{
		anim.Stop();
		animState = AnimStateType.None;
	}
	
	public virtual void PauseAnim ()
	{
		anim.Pause();
	}
	
	public virtual void ResumeAnim ()
	{
		anim.Resume();
	}
	
	public virtual int GetAnimFrame ()
	{
		return (anim.GetCurrentAnimation() == null) ? 0 : anim.GetCurFrameIndex();
	}
	
	public virtual void SetAnimFrame (string name, int frame)
	{
		anim.SetFrame(name, frame);
	}
	
	/// <summary>
	/// Casts from 0.5 above to 3 below. With no floor found, tp and the parent are left unchanged.
	/// It only moves tp, so the caller must write it to the transform.
	/// </summary>
	public virtual void SetGrounded ()
	{
		Vector3 o = tp + new Vector3(0, 0.5f, 0);
		Vector3 g = tp + new Vector3(0, -3, 0);
		RaycastHit g_hit = new RaycastHit();

		if(Physics.Linecast(o, g, out g_hit, Mask.ALLPLATFORMS))
		{
			tp.y = g_hit.point.y + 0.05f;
			trans.parent = Engine.script.GetColliderTransform(g_hit.collider);
		}
	}
	
	/// <summary>
	/// EndAI clears this, so it lasts for the rest of the frame only.
	/// </summary>
	public virtual void HurtPlayer (Player p)
	{
		hurtPlayer = p;
	}
	
	/// <summary>
	/// For each call, Idle and Combat speak with a 1 in 600 chance (indices 0–2 for 5 seconds, 3–8
	/// for 3 seconds), then wait 8 seconds. Hurt (9–11) and Dead (12–14) use 1 in 7 and 1 in 5 and
	/// ignore the cooldown. Attack1 and Attack2 do nothing here.
	/// </summary>
	public virtual void SayRandom (EnemySay type)
	{
		switch(type)
		{
			case EnemySay.Idle:
			if(sayCooldown > 0)	return;
			if(Random.Range(0, 600) == 1)
			{
				Say(Random.Range(0, 3), 5.0f);
				sayCooldown = 8;
			}
			break;
			
			case EnemySay.Combat:
			if(sayCooldown > 0)	return;
			if(Random.Range(0, 600) == 1)
			{
				Say(Random.Range(3, 9), 3.0f);
				sayCooldown = 8;
			}
			break;
			
			case EnemySay.Hurt:
			if(Random.Range(0, 7) == 1)
				Say(Random.Range(9, 12), 3.0f);
			break;
			
			case EnemySay.Dead:
			if(Random.Range(0, 5) == 1)
				Say(Random.Range(12, 15), 5.0f);
			break;
		}
	}
	
	/// <summary>
	/// A negative index closes the bubble, but only if it is open. STFU, a missing LingoSay or an
	/// empty source silences every call.
	/// </summary>
	public virtual void Say (int index, float closeTime)
	{
		if(STFU)	return;
		

		if(!lingo || string.IsNullOrEmpty(lingoSource))	return;

		
		if(index < 0)
		{
			if(lingo.state == LingoState.Open)
			{
				lingo.ApeLingoSay(-1);
			}
		}
		else
		{
			lingo.ApeLingoSay(index);
			lingoCloseTime = closeTime;
		}
	}
	
	/// <summary>
	/// Runs every unpaused frame. Once the timer is negative it keeps asking for a close, which
	/// only acts while a bubble is open.
	/// </summary>
	public virtual void UpdateLingo ()
	{
		lingoCloseTime -= 1 * Engine.dt;
		
		if(lingoCloseTime < 0)
			Say(-1, -1);
	}
	
	/// <summary>
	/// Runs every frame while the explosion exists. Non-pigeons within 2 units take a Hit each of
	/// those frames, and anything within 4 is pushed and set burning.
	/// </summary>
	public virtual void CalculateExplosion ()
	{	
		if(ParticleFX.explosion == null)	return;
		
		float dist = Vector3.Distance(trans.position, ParticleFX.explosion.flail.pos);
		
		//console spammage because they're stupid, they're caught in the explosion RANGE OF 2
		if(dist < 2.0f && type != EnemyType.Pigeon)
			Hit(ParticleFX.explosion.playerScript);
			
		if(dist < 4.0f)
		{
			// The local vel hides the field. The direction is flattened to 2D and y is forced to
			// 1, so an explosion 1 unit to the left gives a force of (64, 64).
			Vector2 vel = (trans.position - ParticleFX.explosion.flail.pos).normalized;
			vel.y = 1.0f;
			
			AddForce(vel * 64.0f);
			burnTime = 1.2f;
			
			// Pigeons caught in a blast switch straight to flying.
			if(type == EnemyType.Pigeon)
			{
				state = StateType.Fly;
				stateTime = -1;
			}
		}
	}
	
	/// <summary>
	/// While burnTime is positive, about one frame in five emits a thrust particle at the enemy.
	/// </summary>
	public virtual void CalculateBurning ()
	{
		burnTime -= 1.0f * Engine.dt;
		
		if(burnTime > 0)
		if(Random.Range(0, 5) == 1)
			ParticleFX.script.Thrust(trans.position, Vector2.zero, 20.0f);
	}
	
	/// <summary>
	/// A line of its own for the category (Attack1 and Attack2 shouts), closing after closeTime.
	/// </summary>
	public virtual void Say (EnemySay type, float closeTime)
	{
		Say((int)type, closeTime);
	}
	
	// Each enemy class gives these the bodies it needs.
	public virtual void Alert() { }
	/// <summary>
	/// Of these hooks, Floor, IsAttacking, NoFloor and ShouldBlock default to false and
	/// NearestWayPoint to 0. All the others do nothing until overridden.
	/// </summary>
	public virtual void Attack() { }
	public virtual void Attack1() { }
	public virtual void Attack2() { }
	public virtual void AttackAir() { }
	public virtual void AttackGround() { }
	/// <summary>
	/// Awake, Start and Update are Unity message names. Declared here, Unity calls the most-derived
	/// override.
	/// </summary>
	public virtual void Awake() { }
	public virtual void Block() { }
	public virtual void Chase() { }
	public virtual void CheckPunchRange() { }
	public virtual void CollectPigeon(Player p) { }
	public virtual void DadoSay(int index, int chance) { }
	public virtual void DefendAir() { }
	public virtual void DefendGround() { }
	public virtual void Earthquake() { }
	public virtual void Escape() { }
	public virtual void ExecuteEarthquake() { }
	public virtual void Fall() { }
	public virtual void FALLC1() { }
	public virtual void FinishLaserAndDie() { }
	public virtual void FinishLaserAndHurt() { }
	public virtual void FireRocket(int rocketType) { }
	public virtual bool Floor() { return false; }
	public virtual void Fly() { }
	public virtual void FLYC1() { }
	public virtual void Hurt() { }
	public virtual void HurtDado() { }
	public virtual void Idle() { }
	public virtual void IDLEC1() { }
	public virtual void IdleWhileChase() { }
	public virtual bool IsAttacking() { return false; }
	public virtual void Jump() { }
	public virtual void Knockback(Player p, float vx, float vy) { }
	public virtual void Land() { }
	public virtual void Laser(bool on) { }
	public virtual void LaserAttack() { }
	public virtual void LC1() { }
	public virtual void LC2() { }
	public virtual void LC3() { }
	public virtual void LC4() { }
	public virtual void LC5() { }
	public virtual void LC6() { }
	public virtual void LC7() { }
	public virtual void LC8() { }
	public virtual void MoveToLocation(float x) { }
	public virtual int NearestWayPoint() { return 0; }
	public virtual bool NoFloor() { return false; }
	public virtual void Patrol() { }
	public virtual void PlayAttack() { }
	public virtual void PlayAttack1() { }
	public virtual void PlayAttack2() { }
	public virtual void PlayAttack3() { }
	public virtual void PlayCollect() { }
	public virtual void PlayDaze() { }
	public virtual void PlayDead() { }
	public virtual void PlayHurt() { }
	public virtual void PlayIdle() { }
	public virtual void PlayIdle1() { }
	public virtual void PlayIdle2() { }
	public virtual void PlayRun() { }
	public virtual void PlaySkid() { }
	public virtual void PlaySpecific(string s) { }
	public virtual void PlayWalk() { }
	public virtual void Punch() { }
	public virtual void Rage() { }
	public virtual void RC1() { }
	public virtual void RC2() { }
	/// <summary>
	/// UpdateBaseAI reaches this through SendMessage("Reset") when a dead enemy respawns.
	/// </summary>
	public virtual void Reset() { }
	public virtual void RocketAttack() { }
	public virtual void Roll(int dir, float speed) { }
	public virtual void Run() { }
	public virtual void RunRandom() { }
	public virtual void SetCloak(bool c) { }
	public virtual void Shoot() { }
	public virtual bool ShouldBlock() { return false; }
	public virtual void SlidePunch() { }
	public virtual void SPC1() { }
	public virtual void Start() { }
	public virtual void StartFinishLaserAndDie() { }
	public virtual void StartFinishLaserAndHurt() { }
	public virtual void StartRolling() { }
	public virtual void ThrowStar() { }
	public virtual void Thrusters() { }
	/// <summary>
	/// A subclass Update should call UpdateBaseAI first and EndAI last.
	/// </summary>
	public virtual void Update() { }
	public virtual void UpdateAttack() { }
	public virtual void UpdateAttack1() { }
	public virtual void UpdateAttack2() { }
	public virtual void UpdateAttackAir() { }
	public virtual void UpdateAttackGround() { }
	public virtual void UpdateAwaken() { }
	public virtual void UpdateBlock() { }
	public virtual void UpdateChase() { }
	public virtual void UpdateCollected() { }
	public virtual void UpdateDaze() { }
	public virtual void UpdateDead() { }
	public virtual void UpdateDefendAir() { }
	public virtual void UpdateDefendGround() { }
	public virtual void UpdateEarthquake() { }
	public virtual void UpdateEscape() { }
	public virtual void UpdateFall() { }
	public virtual void UpdateFly() { }
	public virtual void UpdateHurt() { }
	public virtual void UpdateHurtCollider(float width, float height, float yOffset) { }
	public virtual void UpdateIdle() { }
	public virtual void UpdateJump() { }
	public virtual void UpdateLand() { }
	public virtual void UpdateLaserAttack() { }
	public virtual void UpdateMoveToLocation() { }
	public virtual void UpdatePatrol() { }
	public virtual void UpdatePunch() { }
	public virtual void UpdateRage() { }
	public virtual void UpdateRocketAttack() { }
	public virtual void UpdateRoll() { }
	public virtual void UpdateRun() { }
	public virtual void UpdateSpecific() { }
	public virtual void UpdateUppercut() { }
	public virtual void Uppercut() { }
	public virtual void Vibrate() { }
	public virtual void WALKC1() { }
}
