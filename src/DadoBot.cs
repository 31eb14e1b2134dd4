/*
 * Drives a boss enemy as a per-frame state machine layered on BaseAI, where Update runs the shared
 * AI step, applies the rage tint, then dispatches on dadoState to one UpdateX method. Entry
 * methods such as Idle, Fly or LaserAttack set up animation, movement and colliders and switch
 * dadoState, and the matching UpdateX waits for a condition, usually Playing() turning false,
 * before moving to the next state. Some transitions only finish after Thrusters, SlidePunch or
 * Laser(true) are invoked from outside this class. Looping laser and thruster audio is driven by
 * flags that the state updates must raise again every frame.
 */
using UnityEngine;

public enum DadoState{Awaken, Idle, Patrol, Fly, Fall, RocketAttack, LaserAttack, FinishLaserAndDie, FinishLaserAndHurt, Uppercut, Punch, Hurt, Rage, Dead}


[System.Serializable]
public class DadoBot : BaseAI {
	//Objects
	public Transform rocketTrans, laserTrans;
	public Transform[] waypoint;
	public Transform thrustSpawn1, thrustSpawn2;
	
	public AudioClip thrusterClip, laserClip;
	
	DadoState dadoState;
	/// <summary>
	/// Index into waypoint of the last flight target, starting at 3; UpdateIdle stops choosing
	/// Patrol while it is 2 or 4.
	/// </summary>
	int wp; //Waypoint
	float thrust;
	Vector2 thrustPos;
	bool thrusters, thrustMove;
	/// <summary>
	/// Seconds left during which UpdatePatrol holds vel.x at zero; set to 0.28 by Vibrate.
	/// </summary>
	float pauseMovementTime;
	CacheClass laser, laserTrail, laserSpark;
	bool laserActive;
	float laserAngle;
	
	//Move decisions
	bool slidePunching, flyASAP, attackASAP, rageASAP;
	float rageTime, rageTween, slowMoTime;
	bool woke, saidDead;
	
	float rocketTimer, lazerTimer, punchTimer;
	
	GameObject roomLimit, initialRoomLimit;
	
	float dadoColTween;
	
	Player killedByPlayer;
	
	//AUDIO
	bool laserSound, thrusterSound;
	float loopVolume;
	AudioSource audioSource;
	float soundPrefs;
	
	/// <summary>
	/// Patrol velocity remembered so walking can resume after a Vibrate pause has zeroed vel.x.
	/// </summary>
	float oldVelX;
	
	public override void Start() {
		script = this;
		SetupBaseAI();
		cCollider.SetSize(uCollider.size.x * 0.5f, uCollider.size.y * 0.5f);
		cCollider.SetOffset(cOffset.botCenter);
		
		// Pushes the stars offset far outside the play area, so effects placed with it are not
		// seen.
		starsOffset = new Vector3 (9999, 9999, -9999);
		
		//objects
		roomLimit = GameObject.Find("Room limit");
		initialRoomLimit = GameObject.Find("Initial room limit");
		
		//mover
		useCulling = false;
		
		//ai
		type = EnemyType.DadoBot;
		dadoState = DadoState.Idle;
		maxHealth = 5;
		walkSpeed = 2.5f;
		runSpeed = 3f;
		rageTime = 0;
		rageTween = 0;
		
		wp = 3;
		
		laser = CacheClass.Create(GameObject.Find("Laser beam"));
		laserTrail =  CacheClass.Create(GameObject.Find("Laser trail"));
		laserSpark =  CacheClass.Create(GameObject.Find("Laser spark"));
		// Hides the beam, trail and spark objects until a laser attack turns them on.
		Laser(false);
		
		audioSource = (AudioSource) gameObject.AddComponent(typeof(AudioSource));
		audioSource.loop = true;
		audioSource.playOnAwake = false;
		
		soundPrefs = GameData.GetSFXVolume();
	}
	
	public override void Reset() {
		ResetBaseAI ();
		Idle();
		pauseMovementTime = 0;
		
		flyASAP = false;
		attackASAP = false;
		
		// Slow motion is only switched off if this boss started it during a death that is being
		// reset.
		if (slowMoTime > 0)
			Game.script.slowMo = false;
		slowMoTime = 0;
		
		dadoState = DadoState.Awaken;
		woke = false;
		saidDead = false;
		
		Laser(false);
		Game.script.tint = new Color(1, 1, 1, 1);
		
		// A negative rageTime means no rage, so Update fades the tint out and the Idle and
		// CheckPunchRange rage checks stay false.
		rageTime = -1;
		rageTween = 0;
		
		initialRoomLimit.SetActive(true);
		
		dadoColTween = 0.25f;
		// The boss starts dark grey (0.25) and UpdateAwaken brightens it to full white after it
		// wakes.
		originalColour = new Color(dadoColTween, dadoColTween, dadoColTween, 1);
		
		killedByPlayer = null;
		
		loopVolume = 0;
	}
	
	public override void Update() {
		UpdateBaseAI ();
		if(Game.paused) return;
		
		if(hurtBy) Hurt();

		//update rage tint
		if(Game.script.tint.r > 0.99f) {
			rageTime -= 1 * Engine.dt;
			
			if(rageTime > 0) {
				rageTween += 1 * Engine.dt;
				if(rageTween > 1) 
					rageTween = 1;
				Game.script.tint.g = 1-Mathf.Abs(Mathf.Cos(Time.time*2) * rageTween);
				Game.script.tint.b = Game.script.tint.g;
			} else {
				rageTween -= 1 * Engine.dt;
				if(rageTween < 0) 
					rageTween = 0;
				Game.script.tint.g = 1-Mathf.Abs(Mathf.Cos(Time.time*2) * rageTween);
				Game.script.tint.b = Game.script.tint.g;
			}
		}
		
		//=============================> UPDATE
		if(dadoState == DadoState.Awaken)
			UpdateAwaken();
		else if(dadoState == DadoState.Hurt)
			UpdateHurt();
		else if(dadoState == DadoState.Rage)
			UpdateRage();
		else if(dadoState == DadoState.Idle) {
			// Random.Range with ints excludes the maximum, so this picks a line from 6 to 9 with a
			// one in 1000 chance each frame.
			DadoSay(Random.Range(6, 10), 1000);
			UpdateIdle();
		}
		else if(dadoState == DadoState.Patrol) {
			DadoSay(Random.Range(6, 10), 1000);
			UpdatePatrol();
		}
		else if(dadoState == DadoState.Fly)
			UpdateFly();
		else if(dadoState == DadoState.Fall)
			UpdateFall();
		else if(dadoState == DadoState.RocketAttack)
			UpdateRocketAttack();
		else if(dadoState == DadoState.LaserAttack)
			UpdateLaserAttack();
		else if(dadoState == DadoState.FinishLaserAndDie)
			FinishLaserAndDie();
		else if(dadoState == DadoState.FinishLaserAndHurt)
			FinishLaserAndHurt();
		else if(dadoState == DadoState.Uppercut)
			UpdateUppercut();
		else if(dadoState == DadoState.Punch)
			UpdatePunch();
		else if(dadoState == DadoState.Dead)
			UpdateDead();
		
		//AUDIO
		if(laserSound || thrusterSound) {
			loopVolume += 1 * Engine.dt;
			if(loopVolume > 1) 
				loopVolume = 1;
		} else {
			loopVolume -= 1 * Engine.dt;
			if(loopVolume < 0) 
				loopVolume = 0;
		}
		audioSource.volume = loopVolume *  soundPrefs;
		
		// The laser clip takes priority when both loops are requested in the same frame.
		if(laserSound) {
			if(audioSource.clip != laserClip)
				audioSource.clip = laserClip;
			if(!audioSource.isPlaying)
				audioSource.Play();
		} else if(thrusterSound) {
			if(audioSource.clip != thrusterClip)
				audioSource.clip = thrusterClip;
			if(!audioSource.isPlaying)
				audioSource.Play();
		}
			
		// Both flags are cleared every frame, so UpdateFly and UpdateLaserAttack must set them
		// again on each frame they want sound.
		laserSound = false;
		thrusterSound = false;
		
		EndAI ();
	}
	
	//=============================> AWAKEN
	public override void UpdateAwaken() {
		// The room limit stays off while the boss sleeps and is switched back on once it wakes.
		roomLimit.SetActive(false);
		
		Aggro();
		Vector3 aggroPos = AggroPos();
		Vector2 dist = new Vector2(Mathf.Abs(aggroPos.x - trans.position.x), Mathf.Abs(aggroPos.y - trans.position.y));
		//wait till player gets close
		if(dist.x < 4 && aggroPos.y > 35) {
			if(!woke) {
				FacePlayer();
				DadoSay(Random.Range(1, 4), 0);
				stateTime = 3;
				woke = true;
				initialRoomLimit.SetActive(false);
			}
			if(Random.Range(0, 100) < 20)
				CameraManager.script.shakeSpeed = new Vector2(Random.Range(-0.2f, 0.2f), Random.Range(-0.3f, 0.3f));
		}
		
		//state awaken -> idle
		if(woke) {
			roomLimit.SetActive(true);
			// Brightens at one unit per second, so going from 0.25 to 1 takes 0.75 seconds. Idle
			// is then entered when stateTime drops below zero, and the colour is forced to full
			// white at that point.
			dadoColTween += 1 * Engine.dt;
			if(dadoColTween > 1) 
				dadoColTween = 1;
			originalColour = new Color(dadoColTween, dadoColTween, dadoColTween, 1);
			if(stateTime < 0) {
				dadoColTween = 1;
				originalColour = new Color(dadoColTween, dadoColTween, dadoColTween, 1);
				Idle();
			}
		}
	}
	
	//=============================> HURT
	public override void Hurt() {
		if(dadoState == DadoState.Dead)
			return;
		
		// While immune, hits change nothing except that the laser is still turned off below.
		if (immuneTime <= 0) {
			if (health < 1) {
				killedByPlayer = hurtBy;
				
				Game.script.flash = 3;
				slowMoTime = 2;
				Game.script.slowMo = true;
				
				// A hit during the laser attack first rewinds the laser animation through
				// StartFinishLaserAndDie, and Die runs once that animation ends.
				if (dadoState == DadoState.LaserAttack)
					StartFinishLaserAndDie();
				else
					Die();
			} else {
				if(hurtBy)
					Knockback(hurtBy, 18, 6);
				if (dadoState == DadoState.LaserAttack)
					StartFinishLaserAndHurt();
				else
					HurtDado();
			}
		}
		// This must stay after the StartFinish calls above, because they read laserActive to
		// choose the direction of the rewind.
		Laser(false);
	}
	
	public override void Die() {
		CameraManager.script.shakeSpeed = new Vector2(0.8f, 1.2f);
		CameraManager.script.rollSpeed = 9;
		PlayAnim("Dado death", 0.8f);
		dadoState = DadoState.Dead;
		
		// The players in the game are told the boss is beaten.
		if(Player.joeScript.enabled) Player.joeScript.SendMessage("BossComplete");
		if(Player.jimScript.enabled) Player.jimScript.SendMessage("BossComplete");
	}
	
	//=============================> HURT
	public override void HurtDado() {
		PlayAnim("Dado hurt", 2);
		dadoState = DadoState.Hurt;
		CancelMovement();
		// Half a second of immunity keeps the same hit from being counted again while the hurt
		// animation starts.
		immuneTime = 0.5f;
	}
	
	public override void UpdateHurt() {
		if(!Playing()) 
			Rage();
	}
	
	public override void Rage() {
		boredTime = 0;
		attackTime = 1;
		
		PlayAnim("Dado rage", 1);
		dadoState = DadoState.Rage;
		// 3.5 seconds of immunity covers the rage animation. When it ends, UpdateRage starts an
		// 8-second rage window.
		immuneTime = 3.5f;
		CancelMovement();
	}
	
	public override void UpdateRage() {
		if(Random.Range(0, 100) > 70) 
			CameraManager.script.shakeSpeed = new Vector2(Random.Range(-0.5f, 0.5f), Random.Range(-0.5f, 0.5f));
		if(!Playing()) {
			rageTime = 8;
			Idle();
		}
	}
	
	
	public override void CheckPunchRange() {
		Aggro();
		Vector3 aggroPos = AggroPos();
		Vector2 dist = new Vector2(Mathf.Abs(aggroPos.x - trans.position.x), Mathf.Abs(aggroPos.y - trans.position.y));
		bool above = false;
		if(aggroPos.y > trans.position.y + 2)
			above = true;
		// The uppercut is only used during rage, against a player at least 2 units above and
		// within 6 horizontally. Otherwise a punch needs the player within 5 units horizontally
		// and 2 vertically.
		if(dist.x < 6 && above && rageTime > 0.01f)
			Uppercut();
		else if(dist.x < 5 && dist.y < 2)
			Punch();
	}
	
	//=============================> IDLE
	public override void Idle() {
		sound.PlaySound(2, trans.position);
		
		PlayAnim("Dado idle", 1);
		dadoState = DadoState.Idle;
		CancelMovement();
		stateTime = Random.Range(2.0f, 5.0f);
		// While raging the idle timer is already expired, so UpdateIdle makes its next move choice
		// at once instead of waiting 2 to 5 seconds.
		if(rageTime > 0.01f)
			stateTime = -1;
		
		IDLEC1();
	}
	
	public override void UpdateIdle() {
		Aggro();
		
		// Falling below a height of 32 always leads to flight, as does a request left by
		// UpdateFall.
		if (flyASAP || trans.position.y < 32) {
			flyASAP = false;
			Fly();
			return;
		}
			
		// Each frame has a one in 120 chance of attacking. Values 51 to 99 out of 0 to 99 choose
		// rockets, so rockets have 49% and the laser 51%.
		if(Random.Range(0, 120) == 1 || attackASAP) {
			attackASAP = false;
			if(Random.Range(0, 100) > 50)
				RocketAttack();
			else
				LaserAttack();
		}
		else {
			if(Random.Range (0, 300) == 1)
				Patrol();
			if(Random.Range(0, 700) == 1)
				Fly();
			if (stateTime < 0) {
				// When the idle timer runs out, values 21 to 99 (79%) lead to a patrol, or to an
				// attack queued for the next frame if the last waypoint was 2 or 4. The other 21%
				// lead to flight.
				if (Random.Range (0, 100) > 20) {
					if(wp != 2 && wp != 4)
						Patrol();
					else attackASAP = true;
				}
				else 
					Fly();
			} else
				CheckPunchRange();
		}
	}
	
	//=============================> PATROL
	public override void Patrol() {
		PlayAnim("Dado walk", 1.2f);
		
		if(Random.Range(0, 100) > 50) {
			// A target 9999 units away keeps the boss walking in one direction until UpdatePatrol
			// turns it around.
			MoveTo(9999, walkSpeed);
			oldVelX = vel.x;
		} else {
			MoveTo(-9999, walkSpeed);
			oldVelX = vel.x;
		}
		
		dadoState = DadoState.Patrol;
		
		WALKC1();
	}
	
	public override void UpdatePatrol() {
		
		// wallCollision is -1 or 1 on contact, so the new target is far away on the other side.
		if(wallCollision != 0) {
			MoveTo(9999 * -wallCollision, walkSpeed);
			oldVelX = vel.x;
		}
			
		if(NoFloor()) {
			// At a ledge the boss reverses its current horizontal direction.
			MoveTo(9999 * -Mathf.Sign(vel.x), walkSpeed);
			oldVelX = vel.x;
		}
		
		//pause movement when vibration
		pauseMovementTime -= 1 * Engine.dt;
		if(pauseMovementTime > 0)
			vel.x = 0;
		else
			vel.x = oldVelX;
		
		if(Random.Range (0, 200) == 0)
			Idle();
		CheckPunchRange();
	}
	
	//=============================> FLY
	public override void Fly() {
		sound.PlaySound(3, trans.position);
		
		PlayAnim("Dado fly", 1);
		dadoState = DadoState.Fly;
		// Picks waypoint 0 to 6, so waypoint must hold at least seven entries. The flight height
		// is fixed at 43 whatever the waypoint's height.
		wp = Random.Range (0, 7);
		thrustPos.x = waypoint[wp].position.x;
		thrustPos.y = 43;
		
		thrustMove = true;
		// Nothing happens in UpdateFly until Thrusters() sets this flag.
		thrusters = false;
		thrust = 0;
		
		FLYC1();
	}
	
	public override void UpdateFly() {
		if(thrusters) {
			thrusterSound = true;
			// Below the flight height, thrust grows by 4 to 8 per second up to 6. At or above it,
			// one horizontal MoveTo at speed 4 is issued and thrust decays at 6 per second, so the
			// boss drifts to the waypoint while gravity takes over.
			if(trans.position.y < thrustPos.y) {
				thrust += Random.Range(4f, 8f) * Engine.dt;
				if(thrust > 6)
					thrust = 6;
			} else {
				if(thrustMove) {
					MoveTo(thrustPos.x, 4);
					thrustMove = false;
				}
				thrust -= 6 * Engine.dt;
				if(thrust < 0)
					thrust = 0;
			}
			vel.y = thrust;
			
			if(Random.Range(0, 100) > 60)
				CameraManager.script.shakeSpeed.x= 0.1f;
			if(Random.Range(0, 100) > 60) {
				
				Vector3 spawn1 = thrustSpawn1.localPosition;
				Vector3 spawn2 = thrustSpawn2.localPosition;
				// The two exhaust points are mirrored so spawn1 is always on the side behind the
				// facing direction.
				if(facing > 0) {
					spawn1.x =  -Mathf.Abs(spawn1.x);
					thrustSpawn1.localPosition = spawn1;
					spawn2.x =  Mathf.Abs(spawn2.x);
					thrustSpawn2.localPosition = spawn2;
				} else {
					spawn1.x = Mathf.Abs(spawn1.x);
					thrustSpawn1.localPosition = spawn1;
					spawn2.x = -Mathf.Abs(spawn2.x);
					thrustSpawn2.localPosition = spawn2;
				}
				
				if(facing > 0) {
					ParticleFX.script.Thrust(thrustSpawn1.position, new Vector2(Random.Range(-4f, 4f), -10), 2);
					ParticleFX.script.Thrust(thrustSpawn2.position, new Vector2(Random.Range(-4f, 4f), -10), 2);
				} else {
					ParticleFX.script.Thrust(thrustSpawn1.position, new Vector2(Random.Range(-4f, 4f), -10), 2);
					ParticleFX.script.Thrust(thrustSpawn2.position, new Vector2(Random.Range(-4f, 4f), -10), 2);
				}
			}
			// The landing starts only after the horizontal move has been issued and has reached
			// its target.
			if(atTarget && !thrustMove) {
				PlayAnim("Dado stop fly", 1);
				Fall();
			}
		}
	}
	
	public override void Fall() {
		dadoState = DadoState.Fall;
		thrusters = false;
	}
	
	public override void UpdateFall() {
		
		// A count of 1 marks the landing frame, so the shake and sound happen once per landing.
		if(groundedCount == 1) {
			PlayAnim("Dado land", 1);
			CameraManager.script.shakeSpeed = new Vector2(0.8f, 1.2f);
			CameraManager.script.rollSpeed = 9;
			sound.PlaySound(0, trans.position);
		}
		
		if(groundedCount > 1 && !Playing()) {
			// Landing between waypoints 2 and 4 below a height of 28 queues another flight for the
			// next idle frame.
			if(trans.position.x > waypoint[2].position.x && trans.position.x < waypoint[4].position.x && trans.position.y < 28)
				flyASAP = true;
			Idle();
		}
	}
	
	//=============================> UPPERCUT PUNCH
	public override void Uppercut() {
		CancelMovement();
		Aggro();
		FacePlayer();
		PlayAnim("Dado punch up", 1.8f);
		dadoState = DadoState.Uppercut;
		immuneTime = 1.5f;
	}
	
	public override void UpdateUppercut() {
		if(hurtPlayer) {
			Knockback(hurtPlayer, 16, 8);
			sound.PlaySound(0, trans.position);
		}
		if(!Playing()) {
			// Immunity is ended early so that the boss can be hit as soon as the uppercut
			// finishes.
			immuneTime = -1;
			Idle();
		}
	}
	
	//=============================> PUNCH
	public override void Punch() {
		CancelMovement();
		Aggro();
		FacePlayer();
		PlayAnim("Dado punch", 1.5f);
		dadoState = DadoState.Punch;
		slidePunching = false;
		
		sound.PlaySound(4, trans.position);
	}
	
	public override void Knockback(Player p, float vx, float vy) {
		Vector3 force = new Vector3();
		// Pushes the player away from the boss on x. For a player to the left with vx 18 and vy 6,
		// force is (-18, 6), velocity is set to (-9, 3), and the full force is then added.
		force.x += Mathf.Sign(p.trans.position.x-trans.position.x) * vx;
		force.y += vy;
		p.vel = force * 0.5f;
		p.AddForce(force);
	}
	
	public override void UpdatePunch() {
		// The slide only starts once SlidePunch() is invoked. Until then the punch just plays out
		// and returns to Idle.
		if(slidePunching) {
			if(Random.Range(0, 100) > 70) 
				CameraManager.script.shakeSpeed = new Vector2(0, 0.2f);
			
			force.x = 500 * facing;
			if(hurtPlayer) {
				Knockback(hurtPlayer, 20, 8);
				sound.PlaySound(0, trans.position);
			}
			
			// Fixed arena edges at x -8.2 and 48.5 count as walls during the slide. The boss is
			// moved 0.1 back inside so it does not stay on the edge.
			if(trans.position.x < -8.2f)
				wallCollision = -1;
			if(trans.position.x > 48.5f)
				wallCollision = 1;
			
			if(wallCollision != 0) {
				sound.PlaySound(0, trans.position);
				CancelMovement();
				float x = trans.position.x - wallCollision * 0.1f;
				trans.position = new Vector3(x, trans.position.y, trans.position.z);
				force.x = 0;
				atTarget = true;
				hasTarget = false;
				CameraManager.script.shakeSpeed = new Vector2(0.8f, 1.2f);
				CameraManager.script.rollSpeed = 9;
				
				Idle();
			}
			
			// Sliding off a platform ends the punch and switches to falling.
			if(!grounded)
				Fall();
		}
		
		if(!Playing()) 
			Idle();
	}
	
	public override void SlidePunch() {
		sound.PlaySound(6, trans.position);
		
		slidePunching = true;
		
		SPC1();
	}
	
	//=============================> ROCKET ATTACK
	public override void RocketAttack() {
		Aggro();
		FacePlayer();
		PlayAnim("Dado rocket", 1.5f);
		dadoState = DadoState.RocketAttack;
		immuneTime = 1.5f;
		sound.PlaySound(4, trans.position);
		sound.PlaySound(3, trans.position);
	}
	
	public override void UpdateRocketAttack() {
		if(hurtPlayer)
			Knockback(hurtPlayer, 16, 8);
		if(!Playing())
			Idle();
	}
	
	public override void FireRocket(int rocketType) {
		flash = 0.8f;
		Vector3 rocketPos = rocketTrans.localPosition;
		if(facing < 0)
			rocketPos.x = -Mathf.Abs(rocketPos.x);
		else
			rocketPos.x = Mathf.Abs(rocketPos.x);
		rocketTrans.localPosition = rocketPos;
		
		float angle = 0;
		float force = 0;
		// Rocket types 0, 1 and 2 set the launch angle and speed. Any other type leaves the force
		// at 0.
		if(rocketType == 0) {
			angle = 60;
			force = 22;
		}
		if(rocketType == 1) {
			angle = 40;
			force = 26;
		}
		if(rocketType == 2) {
			angle = 20;
			force = 16;
		}
		
		// The local offset is added to the world position without the transform's rotation or
		// scale.
		Vector2 position = trans.position + rocketTrans.localPosition;
		// Rotates the facing direction upward by the angle. With facing -1 and angle 60, (-1, 0)
		// becomes about (-0.5, 0.87), which is up and to the left.
		Vector3 vel = Quaternion.Euler(0, 0, trans.eulerAngles.z + angle * facing) * (Vector3.right * facing);
		
		ParticleFX.script.Rocket(position, vel * force, cLight);
		//Very dangerous mode :O
		if (rageTime > 0 && Random.Range(0.0f, 100) > 60) {
			force += Random.Range(-12, 12);
			ParticleFX.script.Rocket(position, vel * force, cLight);
		}
	}
	
	//=============================> LASER ATTACK
	public override void LaserAttack() {
		Aggro();
		FacePlayer();
		
		PlayAnim("Dado laser", 1);
		dadoState = DadoState.LaserAttack;
		laserAngle = 0;
		
		Vector3 laserPos = laserTrans.localPosition;
		if(facing < 0)
			laserPos.x = (-Mathf.Abs(laserPos.x));
		else
			laserPos.x = (Mathf.Abs(laserPos.x));
		laserTrans.localPosition = laserPos;
		
		Vector2 laserScale = laser.sprite.scale;
		// Beam and trail start with zero length, so nothing is visible until the first raycast
		// sizes them.
		laserScale.y = 0;
		laser.sprite.scale = laserScale;
		Vector2 trailScale = laserTrail.sprite.scale;
		trailScale.y = 0;
		laserTrail.sprite.scale = trailScale;
		
		laser.trans.position = laserTrans.position;
		laserTrail.trans.position = laserTrans.position;
		
		laserAngle = 190;
		laser.trans.rotation = Quaternion.Euler(0, 0, laserAngle);
		laserTrail.trans.rotation = Quaternion.Euler(0, 0, laserAngle);
		
		Color laserColor = laser.sprite.color;
		laserColor.a = 0.3f;
		laser.sprite.color = laserColor;
		Color trailColor = laserTrail.sprite.color;
		// A negative trail alpha makes the first active laser frame place the trail and spark
		// effect at once.
		trailColor.a = -1;
		laserTrail.sprite.color = trailColor;
		
		laserSpark.trans.rotation = Quaternion.identity;
		
		sound.PlaySound(4, trans.position);
		sound.PlaySound(3, trans.position);
	}
	
	public override void UpdateLaserAttack() {
		if(laserActive) {
			laserSound = true;
			// The beam sweeps at 28 degrees per second from its start at 190. Direction is (-sin a
			// * facing, cos a). At 190 this is about (0.17 * facing, -0.98), nearly straight down,
			// and at 270 it points straight ahead.
			laserAngle += 28 * Engine.dt;
			
			Vector3 pos = laserTrans.position;
			Vector3 dir = new Vector3(-Mathf.Sin(laserAngle * Mathf.Deg2Rad) * facing, Mathf.Cos(laserAngle * Mathf.Deg2Rad), 0);
			RaycastHit hit = new RaycastHit();
            Debug.DrawRay(pos + new Vector3(0, 0, -5), dir, Color.green);
			
			if(Physics.Raycast(pos, dir, out hit, 200, Mask.ALLPLATFORMS)) {
				Vector2 beamScale = laser.sprite.scale;
				// Beam length follows the distance to the first platform hit. A hit 10 units away
				// gives a y scale of 0.5.
				beamScale.y = hit.distance * 0.05f;
				laser.sprite.scale = beamScale;
				Vector2 trailScale = laserTrail.sprite.scale;
				trailScale.y = laser.sprite.scale.y;
				laserTrail.sprite.scale = trailScale;
				
				laserSpark.trans.position = hit.point;
			}
			
			// A second cast with the laser mask damages a player whose hit collider's parent is
			// that player's transform, unless they are immortal.
			if(Physics.Raycast(pos, dir, out hit, 200, Mask.DADOLASER)) {
				if(hit.transform.parent == Player.joeScript.trans) {
					if(Player.joeScript.immortality < 0.01f)
						Player.joeScript.Hurt(false);
				}
				if(hit.transform.parent == Player.jimScript.trans) {
					if(Player.jimScript.immortality < 0.01f)
						Player.jimScript.Hurt(false);
				}
			}
		
			Vector2 sparkScale = laserSpark.sprite.scale;
			sparkScale.x = Random.Range(0.01f, 0.03f);
			sparkScale.y = sparkScale.x;
			laserSpark.sprite.scale = sparkScale;
			laserSpark.sprite.color = laser.sprite.color * 0.5f;
			Vector3 sparkAngles = laserSpark.trans.eulerAngles;
			sparkAngles.z += 2000 * Engine.dt * facing;
			laserSpark.trans.eulerAngles = sparkAngles;
			
			laser.trans.rotation = Quaternion.Euler(0, 0, laserAngle * facing);
			Color laserColor = laser.sprite.color;
			laserColor.a = Random.Range(0.2f, 0.8f);
			laser.sprite.color = laserColor;
			Vector2 laserScale = laser.sprite.scale;
			laserScale.x = Random.Range(0.003f, 0.007f);
			laser.sprite.scale = laserScale;
			
			Color trailColor = laserTrail.sprite.color;
			// Each trail snapshot fades from 0.15 alpha at 1.2 per second, so it lasts about an
			// eighth of a second before it is placed again at the current angle.
			trailColor.a -= 1.2f * Engine.dt;
			laserTrail.sprite.color = trailColor;
			if(laserTrail.sprite.color.a < 0) {
				laserTrail.trans.rotation = Quaternion.Euler(0, 0, laserAngle * facing);
				trailColor = laserTrail.sprite.color;
				trailColor.a = 0.15f;
				laserTrail.sprite.color = trailColor;
				ParticleFX.script.Thrust(laserSpark.trans.position, Vector2.zero, 5);
			}
			
			if(Random.Range(0, 100) > 70) 
				CameraManager.script.shakeSpeed = new Vector2(0.1f, 0);
		}
		
		if(!Playing()) {
			CameraManager.script.shakeSpeed = new Vector2(0.6f, 0.8f);
			CameraManager.script.rollSpeed = 7;
			Idle();
		}
	}
	
	public override void StartFinishLaserAndHurt() {
		// If the beam is out, the laser animation runs backward at triple speed. If not, it runs
		// forward to its end. Either way, the next step waits for Playing() to turn false.
		if(laserActive)
			SetAnimSpeed(-3);
		else
			SetAnimSpeed(3);
		dadoState = DadoState.FinishLaserAndHurt;
	}
	
	public override void FinishLaserAndHurt() {
		if(!Playing()) 
			HurtDado();
	}
	
	public override void StartFinishLaserAndDie() {
		if(laserActive)
			SetAnimSpeed(-3);
		else
			SetAnimSpeed(3);
		dadoState = DadoState.FinishLaserAndDie;
	}
	
	public override void FinishLaserAndDie() {
		if(!Playing()) 
			Die();
	}
	
	//=============================> MISC
	
	public override void Laser(bool on) {
		laserActive = on;
		
		laser.obj.SetActive(on);
		laserTrail.obj.SetActive(on);
		laserSpark.obj.SetActive(on);
	}
	
	public override int NearestWayPoint() {
		Aggro();
		// Returns 4 if the waypoint array is empty or no waypoint is within 9999 units of the
		// aggro target.
		int nearest = 4;
		float nearestDist = 9999;
		Vector3 aggroPos = AggroPos();
		for (int i = 0; i < waypoint.Length; i++) {
			float dist = Vector3.Distance(aggroPos, waypoint[i].position);
			if(dist < nearestDist) {
				nearest = i;
				nearestDist = dist;
			}
		}
		return nearest;
	}
	
	public override void Thrusters() {
		thrusters = true;
	}
	
	public override bool NoFloor() {
		// Probes from 0.5 above to 1 below a point half a second ahead. At walk speed 2.5 that
		// point is 1.25 units in front.
		Vector3 from = trans.position + new Vector3(vel.x * 0.5f, 0.5f, 0);
		Vector3 to = trans.position + new Vector3(vel.x * 0.5f, -1, 0);
		RaycastHit hit = new RaycastHit();
		
		if(Physics.Linecast(from, to, out hit, Mask.ALLPLATFORMS))
			return false;
		return true;
	}
	
	public override void Vibrate() {
		CameraManager.script.shakeSpeed.y = 0.15f;
		// Holds patrol movement for 0.28 seconds with a small vertical camera shake.
		pauseMovementTime = 0.28f;
		
		sound.PlaySound(3, trans.position);
	}
	
	//=============================> DEAD
	public override void UpdateDead() {
		slowMoTime -= 1 * Engine.dt;
		// This check passes only while slow motion is still on, so the death line is said once.
		if(slowMoTime < 0 && Game.script.slowMo) {
			Game.script.slowMo = false;
			DadoSay(Random.Range(10, 13), 0);
		}
		
		if(!saidDead && !Playing()) {
			// The goal offset moves 5 units away from the side the killer stands on, compared with
			// waypoint 2. With no killer the offset is left as it was.
			if(killedByPlayer)
				if(killedByPlayer.trans.position.x < waypoint[2].position.x)
					Game.script.goalOffset = 5;
				else
					Game.script.goalOffset = -5;
			ActivateGoal.Activate(killedByPlayer);
			
			// Keeps the goal from being activated again on later frames.
			saidDead = true;
		}
	}
	
	//=============================> SPRITE COLLIDERS
	public override void UpdateHurtCollider(float width, float height, float yOffset) {
		useCollision = true;
		cCollider.Set(trans.position.x, trans.position.y, width, height);
		cCollider.offset = new Vector2(0, yOffset);
	}
	
	public override void IDLEC1 () {
		UpdateHurtCollider(1.8f, 2.45f, 2.3f);
	}
	
	public override void WALKC1 () {
		UpdateHurtCollider(1.8f, 2.45f, 2.3f);
	}
	
	public override void FALLC1 () {
		UpdateHurtCollider(1.4f, 1.95f, 1.55f);
	}
	
	public override void FLYC1 () {
		UpdateHurtCollider(1.4f, 2.6f, 2.5f);
	}
	
	public override void SPC1 () {
		UpdateHurtCollider(2.5f, 2.42f, 2.3f);
		// The slide punch collider is pushed 1.2 units forward in the facing direction.
		cCollider.offset.x = 1.2f * facing;
	}
	
	public override void RC1 () {
		UpdateHurtCollider(1.4f, 3.5f, 3);
	}
	
	public override void RC2 () {
		UpdateHurtCollider(1.4f, 2, 2);
		cCollider.offset.x = 0.7f * facing;
	}
	
	public override void LC1 () {
		UpdateHurtCollider(1.4f, 3, 2.7f);
	}
	
	public override void LC2 () {
		UpdateHurtCollider(1.6f, 1.5f, 5.5f);
	}
	
	public override void LC3 () {
		UpdateHurtCollider(1.6f, 1.5f, 6.35f);
	}
	
	public override void LC4 () {
		UpdateHurtCollider(1.6f, 1.5f, 7.2f);
	}
	
	public override void LC5 () {
		UpdateHurtCollider(1.6f, 1.5f, 7.6f);
	}
	
	public override void LC6 () {
		UpdateHurtCollider(1.6f, 1.5f, 7.9f);
	}
	
	public override void LC7 () {
		UpdateHurtCollider(1.6f, 1.5f, 7.9f);
		cCollider.offset.x = -0.5f * facing;
	}
	
	public override void LC8 () {
		UpdateHurtCollider(1.6f, 1.5f, 7.9f);
		cCollider.offset.x = 0.5f * facing;
	}
	
	//Dialogue
	public override void DadoSay(int index, int chance) {
		// With a chance of 0 or 1 the line is always said. Otherwise the odds are one in chance.
		// Each line shown also sets a 6-second speech cooldown.
		if (Random.Range (0, chance) == 0) {
			Say(index, 4);
			sayCooldown = 6;
		}
	}
}
