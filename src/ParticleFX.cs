/*
 * Runs a fixed pool of reusable sprite effects and projectiles. Start clones the scene object
 * named "Particle Pool" numParticles times, and each clone keeps its sprite, animation, light and
 * Flail collider in a ParticleFXClass slot. Spawn methods take the first unused slot through
 * GetFreeParticle and set its ParticleType, animation, scale, colour, velocity and collision mask;
 * they do nothing, or return -1, when every slot is busy. Each unpaused frame, Update advances
 * every used slot by its type, sometimes spawning more effects or switching the slot to a
 * follow-on type, and UpdateColours then tints it from its light. Awake must run before Start and
 * Start before any spawn call, since the template and the array are set up there.
 */
using UnityEngine;

/// <summary>
/// Update picks its branch by this value. TeargasGrow moves on to TeargasFade, TeargasCan to
/// TeargasCanEmit and Wrench to FinishWrench inside the same slot, so a slot can change type
/// without being freed.
/// </summary>
public enum ParticleType{Simple, Splash, Bubble, Drip, Thrust, Explosion, Rocket, TeargasGrow, TeargasFade, TeargasCan, TeargasCanEmit, Bullet, Bomb, Shiv, Earthquake, Wrench, FinishWrench, Dust, Stars}

public class ParticleFX : MonoBehaviour
{
	//used as a flag to stop adding particles while another exists
	public static ParticleFXClass explosion=null;
	/// <summary>
	/// Template found by name in Awake, and every slot is a clone of it. Start reads a Flail
	/// component from each clone and sets its size, so the template must carry one.
	/// </summary>
	GameObject alphaParticle;
	/// <summary>
	/// Pool size read by Start, Reset, GetFreeParticle and Update. It is static, so any change must
	/// happen before Start builds the array.
	/// </summary>
	public static int numParticles=28;
	public static ParticleFX script;
	[HideInInspector]
	public ParticleFXClass[] part;
	/// <summary>
	/// WrenchHit stores the enemy it finds in e.
	/// </summary>
	BaseAI e;Player p;Zone z;

	public void Awake()
	{ script=this;
		alphaParticle=GameObject.Find("Particle Pool");
	}

	public void Start()
	{ part=new ParticleFXClass[numParticles];
		for(var i=0;i<numParticles;i++)
		{	part[i]=new ParticleFXClass();
			part[i].obj=(GameObject) Instantiate(alphaParticle);
			part[i].trans=part[i].obj.transform;
			part[i].sprite=(exSprite)part[i].obj.GetComponent(typeof(exSprite));
			part[i].anim=(exSpriteAnimation)part[i].obj.GetComponent(typeof(exSpriteAnimation));
			part[i].rend=part[i].obj.renderer;
			part[i].hasBeenRenderedCount=0;
			part[i].cLight=LightClass.Create(part[i].trans);

			Flail f=(Flail)part[i].obj.GetComponent(typeof(Flail));
			f.size=new Vector2(0.1f,0.1f);
			f.trans=part[i].trans;
			part[i].flail=f;
			
			part[i].obj.layer=Layer.DEFAULT;
			part[i].obj.name="SFX";
			part[i].script=part[i];

			Engine.Tidy(part[i].obj);
			part[i].Disable();
		}
	}

	/// <summary>
	/// Frees every slot and resets its light, and clears the explosion marker so that it refers to
	/// no freed slot.
	/// </summary>
	public void Reset()
	{ for(var i=0;i<numParticles;i++)
		{ part[i].cLight.Reset();
			part[i].Disable();
		}
		explosion=null;
	}

	/// <summary>
	/// Linear scan that returns the lowest free index, or -1 when all slots are in use, so callers
	/// must check i&gt;-1. Only the fields below are reset. life, damp, vec2, vel, flash and the
	/// colours keep their old values, so spawn methods set the ones their type's Update branch
	/// reads.
	/// </summary>
	public int GetFreeParticle()
	{	for(var i=0;i<numParticles;i++)
		{	if(!part[i].used)
			{ part[i].playerScript=null;part[i].enemyScript=null;
				// Detaches the slot from any player, enemy or surface that a previous Stars effect
				// or emitting can was parented to.
				part[i].trans.parent=null;
				// Rotating types such as Thrust, Bullet, Shiv, Wrench and the puffs leave a z
				// tilt, which would otherwise carry into the next effect.
				Vector3 r=part[i].trans.eulerAngles;
				r.z=0;
				part[i].trans.eulerAngles=r;
				// Restarts the per-slot frame counter that Offscreen and the Stars branch use as a
				// grace period.
				part[i].hasBeenRenderedCount=0;
				part[i].flail.Reset();part[i].flail.size=new Vector2(0.1f,0.1f);
				part[i].Enable();
				part[i].hits=0;
				return i;
			}
		}
		return -1;
	}

	//takes in a position and a zone...the zone contains proper splash data
	public void Splash(Vector3 pos,Zone z)
	{	int i=GetFreeParticle();
		if(i>-1)
		{	part[i].type=ParticleType.Splash;
			part[i].anim.Play("Splash");
			// Sprite width is 0.04 by default. Within one unit of either side of the zone's
			// uCollider it becomes the distance to that side times 0.04, which narrows the splash
			// at the edges. Example: a left side at x=10 and pos.x=10.5 give 0.5*0.04=0.02.
			float w=0.04f;
			if(pos.x<z.uCollider.bounds.center.x-z.uCollider.bounds.extents.x+1)w=Mathf.Abs(pos.x-(z.uCollider.bounds.center.x-z.uCollider.bounds.extents.x))*0.04f;
			if(pos.x>z.uCollider.bounds.center.x+z.uCollider.bounds.extents.x-1)w=Mathf.Abs(pos.x-(z.uCollider.bounds.center.x+z.uCollider.bounds.extents.x))*0.04f;
			// Anchored at bottom centre on the collider's top face, plus the zone's splashPosition
			// offset, at a fixed z of -0.5.
			part[i].trans.position=new Vector3(pos.x,z.uCollider.bounds.center.y+z.uCollider.bounds.extents.y+z.splashPosition,-0.5f);
			part[i].sprite.scale=new Vector2(w,0.04f);
			part[i].sprite.anchor=exPlane.Anchor.BotCenter;
			part[i].cLight.Reset();
			part[i].originalColour=new Color(z.splashColour.r,z.splashColour.g,z.splashColour.b,z.splashColour.a);
			part[i].flash=0;
			part[i].vel=Vector3.zero;
			// Sound 0 plays only for splashes whose colour alpha exceeds 0.1.
			if(z.splashColour.a>0.1f)Game.script.sound.PlaySound(0,pos);
		}
	}

	/// <summary>
	/// Spawns a rising bubble; its life starts at 0 and drives its growth in Update.
	/// </summary>
	public void Bubble(Vector3 pos,Color colour)
	{	int i=GetFreeParticle();
		if(i>-1)
		{	part[i].type=ParticleType.Bubble;
			part[i].anim.Play("Bubble");
			part[i].trans.position=pos;
			part[i].sprite.scale=new Vector2(0.02f,0.02f);
			part[i].sprite.anchor=exPlane.Anchor.MidCenter;
			part[i].cLight.Reset();
			part[i].originalColour=colour;
			part[i].flash=0;
			part[i].vel=Vector3.zero;
			part[i].life=0;
		}
	}

	public void Drip(Vector3 pos,Color colour)
	{	int i=GetFreeParticle();
		if(i>-1)
		{	part[i].type=ParticleType.Drip;
			part[i].anim.Play("Bullet");
			part[i].trans.position=pos;
			// Reuses the "Bullet" animation, turned -90 degrees, to draw a falling drop.
			part[i].trans.rotation=Quaternion.Euler(0,0,-90);
			part[i].sprite.scale=new Vector2(0.03f,0.03f);
			part[i].sprite.anchor=exPlane.Anchor.MidCenter;
			part[i].cLight.Reset();
			part[i].originalColour=colour;
			part[i].flash=0;
			part[i].vel=Vector3.zero;
			part[i].life=0;
		}
	}

	/// <summary>
	/// Spawns one smoke puff of a trail; speedAdd scales its spin, and Rocket passes 1.
	/// </summary>
	public void Thrust(Vector3 pos,Vector2 _vel,float speedAdd)
	{	int i=GetFreeParticle();
		if(i>-1)
		{	part[i].type=ParticleType.Thrust;
			// n is 0 to 3, then forced to 0 when a second roll of 0 to 99 exceeds 50 (49 of the
			// 100 values). "Trail 1" therefore comes up about 0.49+0.51*0.25, roughly 62% of the
			// time.
			int n=Random.Range(0,4);
			if(Random.Range(0,100)>50)n=0;
			if(n==0)
			{	part[i].anim.Play("Trail 1");
				pos.z+=Random.Range(-0.02f,0.02f);
				part[i].flash=0;
				part[i].damp=2;
				part[i].sprite.scale=new Vector2(0.03f,0.03f);
			}
			// Trails 2 and 3 flash and fade twice as fast (damp 4 against 2). They take a random
			// size of 0.5x to 2x and keep only a quarter of the vertical velocity with no
			// horizontal drift; the changed _vel is what gets stored below.
			if(n==1)
			{	part[i].anim.Play("Trail 2");
				part[i].flash=2;
				part[i].damp=4;
				part[i].sprite.scale=new Vector2(0.02f,0.02f)*Random.Range(0.5f,2f);
				_vel.y=_vel.y*0.25f;_vel.x=0;
			}
			if(n==2)
			{	part[i].anim.Play("Trail 3");
				part[i].flash=2;
				part[i].damp=4;
				part[i].sprite.scale=new Vector2(0.02f,0.02f)*Random.Range(0.5f,2f);
				_vel.y=_vel.y*0.25f;_vel.x=0;
			}
			if(n==3)
			{	part[i].anim.Play("Trail 4");
				part[i].flash=0;
				part[i].damp=2;
				part[i].sprite.scale=new Vector2(0.03f,0.03f);
			}
			part[i].trans.position=pos;
			part[i].sprite.anchor=exPlane.Anchor.MidCenter;
			part[i].cLight.Reset();
			part[i].originalColour=new Color(1,1,1,1);
			part[i].vel=Vector3.zero;
			// Spin rate in degrees per second for Update: an integer from 400 to 999 times
			// speedAdd, with a random sign.
			part[i].vec2.x=Random.Range(400,1000)*speedAdd;
			if(Random.Range(0,100)>50)part[i].vec2.x=-part[i].vec2.x;
			part[i].vel=_vel;
		}
	}

	//instantiates particle...returns the index
	//use the index to identify which particle caused the explosion
	public int Explosion(Vector3 pos)
	{	int i=GetFreeParticle();
		// Returns the slot index, or -1 when the pool is full, in which case there is no shake,
		// flash or sound either.
		if(i>-1)
		{	part[i].type=ParticleType.Explosion;
			part[i].anim.Play("Explosion");
			part[i].trans.position=pos;
			part[i].sprite.scale=new Vector2(0.04f,0.04f);
			part[i].sprite.anchor=exPlane.Anchor.MidCenter;
			part[i].cLight.Reset();
			part[i].originalColour=new Color(1,1,1,1);
			part[i].flash=0.5f;
			part[i].vel=Vector3.zero;
			// The flail is positioned but not advanced by this type's Update branch; the slot
			// lives only until its animation ends.
			part[i].flail.SetPos(pos);
			//wiggle the camera
			CameraManager.script.shakeSpeed=new Vector2(0.6f,0.6f);
			CameraManager.script.rollSpeed=2.5f;
			Game.script.flash=1.5f;
			//play sound
			Game.script.sound.PlaySound(4,pos);
			//return this so other stuff can parent this explosion
			explosion=part[i];
		}
		return i;
	}

	/// <summary>
	/// A rocket affected by gravity whose flail collides with ENEMYBULLET layers. It trails Thrust
	/// puffs and explodes on its first contact.
	/// </summary>
	public void Rocket(Vector3 pos,Vector2 _vel,LightClass l)
	{	int i=GetFreeParticle();
		if(i>-1)
		{	part[i].type=ParticleType.Rocket;
			part[i].anim.Play("Rocket");
			part[i].trans.position=pos;
			part[i].sprite.scale=new Vector2(0.04f,0.04f);
			part[i].sprite.anchor=exPlane.Anchor.MidCenter;
			part[i].cLight.Reset(l);
			part[i].originalColour=new Color(1,1,1,1);
			part[i].flash=0.5f;
			// Used as a countdown. Each time it falls below 0, Update emits a Thrust puff and
			// resets it to 0.05, which gives about twenty puffs a second.
			part[i].life=0.05f;
			part[i].flail.vel=Vector2.zero;
			part[i].flail.SetMask(Mask.ENEMYBULLET,Mask.ENEMYBULLET);
			part[i].flail.size=new Vector2(0.4f,0.4f);
			part[i].flail.SetPos(pos);
			part[i].vel=_vel;

			CameraManager.script.shakeSpeed=new Vector2(0.5f,0.8f);
			Game.script.sound.PlaySound(3,pos);
		}
	}

	/// <summary>
	/// Spawns a bouncing canister. life counts up from 0 and ends the can after 5 seconds, and hits
	/// counts its contacts.
	/// </summary>
	public void TeargasCan(Vector3 pos,Vector2 _vel,LightClass l)
	{	int i=GetFreeParticle();
		if(i>-1)
		{	part[i].type=ParticleType.TeargasCan;
			part[i].anim.Play("TeargasCan");
			part[i].trans.position=pos;
			part[i].sprite.scale=new Vector2(0.08f,0.08f);
			part[i].sprite.anchor=exPlane.Anchor.MidCenter;
			part[i].cLight.Reset(l);	
			part[i].originalColour=new Color(1,1,1,1);
			part[i].flash=0.5f;
			part[i].life=0;
			part[i].flail.vel=_vel;
			part[i].flail.SetMask(Mask.GASCAN,Mask.GASCAN);
			part[i].flail.size=new Vector2(0.3f,0.3f);
			part[i].flail.SetPos(pos);
			part[i].vel=_vel;

			Game.script.sound.PlaySound(5,part[i].trans.position);
		}
	}

	/// <summary>
	/// Spawns the gas cloud at scale 0 and alpha 0 so that it grows in. It is parented to the
	/// object the can landed on, so it moves with that object.
	/// </summary>
	public void Teargas(Vector3 pos,Transform parent,LightClass l)
	{	int i=GetFreeParticle();
		if(i>-1)
		{	part[i].type=ParticleType.TeargasGrow;
			part[i].anim.Play("Vertical Smoke");
			part[i].trans.position=pos+new Vector3(0,0,-1);
			part[i].sprite.scale=new Vector2(0,0);
			part[i].sprite.anchor=exPlane.Anchor.BotCenter;
			part[i].cLight.Reset(l);
			// A grey cloud that starts fully transparent; the TeargasGrow branch raises the alpha.
			part[i].originalColour=new Color(0.7f,0.7f,0.7f,0);
			part[i].flash=0;
			part[i].vel=Vector2.zero;
			part[i].life=0;
			part[i].flail.vel=part[i].vel;
			part[i].flail.SetMask(-1,-1);
			part[i].flail.size=new Vector2(0.1f,0.1f);
			part[i].flail.SetPos(pos);
			part[i].trans.parent=parent;
		}
	}

	/// <summary>
	/// An enemy bullet that flies straight at _vel, since Update applies no gravity to it. It is
	/// removed by BulletHit or Offscreen.
	/// </summary>
	public void SpawnBullet(Vector3 pos,Vector2 _vel,float angle,LightClass l)
	{	int i=GetFreeParticle();
		if(i>-1)
		{	part[i].type=ParticleType.Bullet;
			part[i].anim.Play("Bullet");
			part[i].trans.position=pos;
			// The x scale takes the sign of _vel.x, which mirrors the sprite for leftward shots.
			part[i].sprite.scale=new Vector2(Mathf.Sign(_vel.x)*0.08f,0.08f);
			part[i].trans.eulerAngles=new Vector3(0,0,angle);
			part[i].sprite.anchor=exPlane.Anchor.MidCenter;
			part[i].cLight.Reset(l);
			part[i].originalColour=new Color(1,1,1,1);
			part[i].flash=0;
			part[i].vel=_vel;
			part[i].flail.vel=part[i].vel;
			part[i].flail.SetMask(Mask.ENEMYBULLET,Mask.ENEMYBULLET);
			part[i].flail.size=new Vector2(0.3f,0.3f);
			part[i].flail.SetPos(pos);	
		}
	}
	
	public void SpawnShiv(Vector3 pos,Vector2 _vel,float angle,LightClass l)
	{	int i=GetFreeParticle();
		if(i>-1)
		{	part[i].type=ParticleType.Shiv;
			part[i].anim.Play("Shiv");
			part[i].trans.position=pos;
			part[i].sprite.scale=new Vector2(Mathf.Sign(_vel.x)*0.04f,0.04f);
			part[i].trans.eulerAngles=new Vector3(0,0,angle);
			part[i].sprite.anchor=exPlane.Anchor.MidCenter;
			part[i].cLight.Reset(l);	
			part[i].originalColour=new Color(1,1,1,1);
			part[i].flash=1;
			part[i].vel=_vel;
			part[i].flail.vel=part[i].vel;
			part[i].flail.SetMask(Mask.ENEMYBULLET,Mask.ENEMYBULLET);
			part[i].flail.size=new Vector2(0.3f,0.3f);
			part[i].flail.SetPos(pos);
		}		
	}

	/// <summary>
	/// A bouncing bomb with a fuse of life seconds; returns the slot index, or -1 when the pool is
	/// full.
	/// </summary>
	public int SpawnBomb(Vector3 pos,Vector2 _vel,float life,LightClass l)
	{	int i=GetFreeParticle();
		if(i>-1)
		{	part[i].type=ParticleType.Bomb;
			part[i].anim.Play("Bomb");
			part[i].trans.position=pos;
			part[i].sprite.scale=new Vector2(0.04f,0.04f);
			part[i].sprite.anchor=exPlane.Anchor.MidCenter;
			part[i].cLight.Reset(l);
			part[i].originalColour=new Color(1,1,1,1);
			part[i].flash=0.5f;
			part[i].life=life;
			part[i].flail.vel=_vel;
			part[i].flail.SetMask(Mask.ALLPLATFORMS,Mask.ALLPLATFORMS);
			part[i].flail.size=new Vector2(0.55f,0.55f);
			part[i].flail.SetPos(pos);
			part[i].vel=_vel;
			Game.script.sound.PlaySound(5,part[i].trans.position);
		}
		return i;
	}

	/// <summary>
	/// A short dust puff that drifts at _vel until its animation ends, with its x scale sign
	/// following _vel.x. LandingDust below does exactly the same.
	/// </summary>
	public void SpawnDust(Vector3 pos,Vector2 _vel,LightClass l)
	{	int i=GetFreeParticle();
		if(i>-1)
		{	part[i].type=ParticleType.Dust;
			part[i].anim.Play("HeroDustParticle");
			part[i].trans.position=pos;
			part[i].sprite.scale=new Vector2(0.025f*Mathf.Sign(_vel.x),0.025f);
			part[i].sprite.anchor=exPlane.Anchor.BotCenter;
			part[i].cLight.Reset(l);
			part[i].originalColour=new Color(1,1,1,1);
			part[i].flash=0;
			part[i].vel=_vel;
			part[i].damp=4;
		}		
	}

	public void LandingDust(Vector3 pos,Vector2 _vel,LightClass l)
	{	int i=GetFreeParticle();
		if(i>-1)
		{	part[i].type=ParticleType.Dust;
			part[i].anim.Play("HeroDustParticle");
			part[i].trans.position=pos;
			part[i].sprite.scale=new Vector2(0.025f*Mathf.Sign(_vel.x),0.025f);
			part[i].sprite.anchor=exPlane.Anchor.BotCenter;
			part[i].cLight.Reset(l);
			part[i].originalColour=new Color(1,1,1,1);
			part[i].flash=0;
			part[i].vel=_vel;
			part[i].damp=4;
		}		
	}

	/// <summary>
	/// A stationary puff at depth Depth.STOMP that is freed when its animation ends. Returns the
	/// slot's index field rather than i, or -1 when the pool is full.
	/// </summary>
	public int PlayerStomp(Vector3 pos,LightClass l)
	{	int i=GetFreeParticle();
		if(i>-1)
		{	part[i].type=ParticleType.Simple;
			part[i].anim.Play("StompPuff");
			part[i].trans.position=pos;
			part[i].trans.position=new Vector3(part[i].trans.position.x,part[i].trans.position.y,Depth.STOMP);
			part[i].sprite.scale=new Vector2(0.03f,0.03f);
			part[i].sprite.anchor=exPlane.Anchor.BotCenter;
			part[i].originalColour=new Color(1,1,1,1);
			part[i].flash=0;
			part[i].vel=Vector2.zero;
			return part[i].index;
		}
		return -1;
	}

	/// <summary>
	/// The same puff as PlayerStomp, but smaller and rotated by angle; BulletHit uses it to mark
	/// impacts.
	/// </summary>
	public int BulletPuff(Vector3 pos,float angle)
	{	int i=GetFreeParticle();
		if(i>-1)
		{	part[i].type=ParticleType.Simple;
			part[i].anim.Play("StompPuff");
			part[i].trans.position=pos;
			part[i].trans.position=new Vector3(part[i].trans.position.x,part[i].trans.position.y,Depth.STOMP);
			part[i].sprite.scale=new Vector2(0.02f,0.02f);
			part[i].sprite.anchor=exPlane.Anchor.BotCenter;
			part[i].trans.eulerAngles=new Vector3(0,0,angle);
			part[i].originalColour=new Color(1,1,1,1);
			part[i].flash=0;
			part[i].vel=Vector2.zero;
			return part[i].index;
		}
		return -1;
	}

	/// <summary>
	/// A thrown wrench: a bouncing, spinning projectile that tests four masks through SetAllMasks.
	/// It keeps the throwing player, so that WrenchHit can push enemies away from them and pass
	/// them to Hit.
	/// </summary>
	public void PlayerShoot(Vector3 pos,Vector2 _vel,Player playerScript,LightClass l)
	{	int i=GetFreeParticle();
		if(i>-1)
		{	part[i].type=ParticleType.Wrench;
			part[i].anim.Play("Wrench");
			part[i].trans.position=pos;
			part[i].sprite.scale=new Vector2(0.04f,0.04f);
			part[i].sprite.anchor=exPlane.Anchor.MidCenter;
			part[i].cLight.Reset(l);
			part[i].originalColour=new Color(1,1,1,1);
			part[i].flash=0.5f;
			// life stays 1 while the wrench flies and becomes the fade timer once the type
			// switches to FinishWrench.
			part[i].life=1;
			part[i].flail.vel=_vel;
			part[i].flail.SetAllMasks(Mask.WRENCHES,Mask.WRENCHES,Mask.WRENCHESUP,Mask.WRENCHES);
			part[i].flail.size=new Vector2(0.4f,0.4f);
			part[i].flail.SetPos(pos);
			part[i].vel=_vel;
			part[i].playerScript=playerScript;
			Game.script.sound.PlaySound(1,part[i].trans.position);
		}
	}

	/// <summary>
	/// Stars that follow an enemy as its child and start invisible. life 8 drives the fade-in and
	/// fade-out in Update, and enemyScript lets Update remove them once that enemy is disabled.
	/// </summary>
	public void SpawnStars(Vector3 pos,BaseAI e,LightClass l)
	{	int i=GetFreeParticle();
		if(i>-1)
		{	part[i].type=ParticleType.Stars;
			part[i].anim.Play("Stars");
			part[i].trans.position=pos;
			part[i].sprite.scale=new Vector2(0.03f,0.03f);
			part[i].sprite.anchor=exPlane.Anchor.MidCenter;
			part[i].cLight.Reset(l);
			part[i].originalColour=new Color(1,1,1,0f);
			part[i].flash=0;
			part[i].life=8;
			part[i].trans.parent=e.trans;
			part[i].enemyScript=e;
		}
	}

	/// <summary>
	/// Player overload: the same effect parented to a player, with no enemyScript set, so the
	/// enemy-disabled removal never applies to it.
	/// </summary>
	public void SpawnStars(Vector3 pos,Player p,LightClass l)
	{	int i=GetFreeParticle();
		if(i>-1)
		{	part[i].type=ParticleType.Stars;
			part[i].anim.Play("Stars");
			part[i].trans.position=pos;
			part[i].sprite.scale=new Vector2(0.03f,0.03f);
			part[i].sprite.anchor=exPlane.Anchor.MidCenter;
			part[i].cLight.Reset(l);
			part[i].originalColour=new Color(1,1,1,0f);
			part[i].flash=0;
			part[i].life=8;
			part[i].trans.parent=p.trans;
			part[i].playerScript=p;
		}
	}

	/// <summary>
	/// Plays one of three rain-splash animations at a random size between 0.015 and 0.055, and is
	/// freed when the animation ends.
	/// </summary>
	public void SpawnRainSplash(Vector3 pos,LightClass l)
	{	int i=GetFreeParticle();
		if(i>-1)
		{ part[i].type=ParticleType.Simple;
			int n=Random.Range(0,3);
			if(n==0)part[i].anim.Play("Rain_01");
			else if(n==1)part[i].anim.Play("Rain_02");
			else if(n==2)part[i].anim.Play("Rain_03");
			part[i].trans.position=pos;
			// The same random value is used for both axes, so the splash keeps its proportions.
			float w=Random.Range(0.015f,0.055f);
			part[i].sprite.scale=new Vector2(w,w);
			part[i].sprite.anchor=exPlane.Anchor.BotCenter;
			part[i].cLight.Reset(l);
			part[i].originalColour=new Color(1,1,1,0.7f);
			part[i].flash=0;
		}
	}

	/// <summary>
	/// A ground crack that starts flat (height 0) and rises. damp here scales its height, not a
	/// fade rate.
	/// </summary>
	public void SpawnEarthquake(Vector3 pos,float damp,LightClass l)
	{	int i=GetFreeParticle();
		if(i>-1)
		{	part[i].type=ParticleType.Earthquake;
			part[i].anim.Play("Quake");
			part[i].trans.position=pos;
			part[i].sprite.scale=new Vector2(0.04f,0);
			part[i].sprite.anchor=exPlane.Anchor.BotCenter;
			part[i].cLight.Reset(l);
			part[i].originalColour=new Color(1,1,1,0.8f);
			part[i].flash=0;
			// vec2 holds the growing unscaled height for Update, starting at 0.
			part[i].vec2=part[i].sprite.scale;
			part[i].damp=damp;
			part[i].life=1;
		}
	}

	/// <summary>
	/// Each branch tests the local copy of the type. A type change made during this frame therefore
	/// takes effect on the next Update.
	/// </summary>
	public void Update()
	{	
		// While the game is paused nothing moves, fades or expires, and explosion is not cleared.
		if(Game.paused)return;

		explosion=null;//only allow one explosion at a time
		for(var i=0;i<numParticles;i++)
		{	if(part[i].used)
			{	ParticleType type=part[i].type;
				if(type==ParticleType.Simple)
				{	if(!part[i].Playing())part[i].Disable();
				}else

				if(type==ParticleType.Splash)
				{	if(!part[i].Playing())part[i].Disable();
				}else

				if(type==ParticleType.Bubble)
				{	Vector2 r=part[i].sprite.scale;
					// life climbs at 0.35 per second up to 1 (about 2.9 s) and drives the width
					// between 0.02 and 0.06. The height copies the width, which keeps the bubble
					// round.
					r.x=TweenClass.Lerp(0.02f,0.06f,part[i].life);
					part[i].sprite.scale=r;
					Vector2 t=part[i].sprite.scale;
					t.y=t.x;
					part[i].sprite.scale=t;
					Vector3 v=part[i].trans.position;
					v.y+=0.5f*Engine.dt;
					part[i].trans.position=v;
					part[i].life+=0.35f*Engine.dt;if(part[i].life>1)part[i].life=1;
					// Fades at 0.2 per second. The removal test reads the sprite's drawn alpha,
					// which UpdateColours sets to the light alpha times originalColour.a.
					part[i].originalColour.a-=0.2f*Engine.dt;if(part[i].sprite.color.a<0)part[i].Disable();
				}else

				if(type==ParticleType.Drip)
				{	Vector3 r=part[i].trans.position;
					r.y-=4f*Engine.dt;
					part[i].trans.position=r;
					// Falls 4 units per second and fades at 2 per second, so a fully opaque drip
					// lasts about half a second.
					part[i].originalColour.a-=2*Engine.dt;if(part[i].sprite.color.a<0)part[i].Disable();
				}else

				if(type==ParticleType.Thrust)
				{	part[i].trans.position+=(Vector3)(part[i].vel*Engine.dt);
					Vector3 r=part[i].trans.eulerAngles;
					// Spins at vec2.x degrees per second while growing 0.1 per second on both
					// axes. damp is the fade rate: damp 2 ends a puff in 0.5 s and damp 4 in 0.25
					// s.
					r.z+=part[i].vec2.x*Engine.dt;
					part[i].trans.eulerAngles=r;
					Vector2 t=part[i].sprite.scale;
					t.x+=0.1f*Engine.dt;
					part[i].sprite.scale=t;
					Vector2 v=part[i].sprite.scale;
					v.y=v.x;
					part[i].sprite.scale=v;
					part[i].originalColour.a-=part[i].damp*Engine.dt;
					if(part[i].originalColour.a<0)
					{	part[i].originalColour.a=0;
						part[i].Disable();
					}
				}else

				if(type==ParticleType.Explosion)
				{	if(!part[i].Playing())part[i].Disable();
				}else

				if(type==ParticleType.Rocket)
				{	part[i].trans.rotation=Quaternion.Euler(0,0,Utility.Angle2D(0,0,part[i].vel.x,part[i].vel.y)-90);
					part[i].vel.y-=20*Engine.dt;
					// Gravity of 20 units per second squared, while horizontal speed is eased
					// toward zero by 0.6*dt each frame.
					part[i].vel.x=Mathf.Lerp(part[i].vel.x,0,0.6f*Engine.dt);
					part[i].life-=1*Engine.dt;
					if(part[i].life<0)
					{	Thrust(part[i].flail.pos,Vector2.zero,1);
						part[i].life=0.05f;
					}
					// hitDir values come from the previous frame's Calculate, so a contact is
					// handled one Update after it happens. Explosion runs before Disable, while
					// this slot is still in use, so the explosion gets a different slot.
					if(part[i].flail.hitDirX!=0 || part[i].flail.hitDirY!=0)
					{	Explosion(part[i].flail.pos);
						part[i].Disable();
					}
					// flail.vel is the per-frame displacement (velocity times dt), not the
					// velocity itself; the same holds in every branch that calls Calculate.
					part[i].flail.vel=part[i].vel*Engine.dt;
					part[i].flail.Calculate();
				}else

				if(type==ParticleType.TeargasGrow)
				{	Vector2 v=part[i].rend.bounds.size;
					part[i].flail.size=new Vector2(v.x*0.3f,v.y*0.45f);
					part[i].flail.pos=part[i].trans.position+new Vector3(0,v.y*0.45f,0);
					// Each player is tested on every frame that it is enabled and overlapping the
					// box.
					if(Player.joeScript.enabled && part[i].flail.Collide(Player.joeScript.cCollider))Player.joeScript.Hurt(false);
					if(Player.jimScript.enabled && part[i].flail.Collide(Player.jimScript.cCollider))Player.jimScript.Hurt(false);
					// Alpha rises 1 per second up to a cap of 0.5, and the scale is 0.08 times
					// alpha, so the cloud reaches its full size of 0.04 after half a second.
					part[i].originalColour.a+=1*Engine.dt;if(part[i].originalColour.a>0.5f)part[i].originalColour.a=0.5f;
					part[i].sprite.scale=new Vector2(0.04f,0.04f)*part[i].originalColour.a*2;
					// After 6 seconds the cloud switches to TeargasFade, which lowers alpha from
					// 0.5 at 1 per second and frees the slot once it is below 0, about half a
					// second later.
					part[i].life+=1*Engine.dt;if(part[i].life>6)part[i].type=ParticleType.TeargasFade;
				}else

				if(type==ParticleType.TeargasFade)
				{	part[i].originalColour.a-=1*Engine.dt;
					if(part[i].originalColour.a<0)part[i].Disable();
				}else

				if(type==ParticleType.TeargasCan)
				{	part[i].life+=1*Engine.dt;
					if(part[i].life>5)part[i].Disable();
					else
					{	if(part[i].flail.hitDirX!=0)
						{	TearGasCanHit(i);
							part[i].vel.x=-part[i].vel.x*0.7f;
							part[i].hits++;
						}
						// A negative hitDirY is treated as a floor contact: the can bounces up at
						// 80% speed but never below 4, and loses 30% of its horizontal speed.
						// hitDirY is cleared so the same contact is not handled again.
						if(part[i].flail.hitDirY<0)
						{	TearGasCanHit(i);
							part[i].vel.y=Mathf.Abs(part[i].vel.y)*0.8f;
							part[i].vel.x=part[i].vel.x*0.7f;
							if(part[i].vel.y<4)part[i].vel.y=4;
							part[i].flail.hitDirY=0;
							part[i].hits++;
						}
						if(part[i].flail.hitDirY>0)
						{	TearGasCanHit(i);
							part[i].vel.y=-Mathf.Abs(part[i].vel.y)*0.5f;
							part[i].flail.hitDirY=0;
							part[i].hits++;
						}
						// After five contacts the can stops spinning, falling and colliding, and
						// just waits out its life.
						if(part[i].hits<5)
						{	Vector3 r=part[i].trans.eulerAngles;
							r.z-=part[i].vel.x*200*Engine.dt;
							part[i].trans.eulerAngles=r;
							part[i].vel.y-=Settings.gravity*Engine.dt;
							part[i].flail.vel=part[i].vel*Engine.dt;
							part[i].flail.Calculate();
				}	}	}else

				if(type==ParticleType.TeargasCanEmit)
				{	if(Offscreen(i))part[i].Disable();
					part[i].life+=1*Engine.dt;
					if(part[i].life>6)
					{	part[i].originalColour.a-=1*Engine.dt;
						if(part[i].originalColour.a<0)part[i].Disable();
					}
				}else

				if(type==ParticleType.Bullet)
				{	if(part[i].flail.hitDirX!=0 || part[i].flail.hitDirY!=0)BulletHit(i);
					part[i].flail.vel=part[i].vel*Engine.dt;
					part[i].flail.Calculate();
					if(Offscreen(i))part[i].Disable();
				}else

				if(type==ParticleType.Bomb)
				{	if(part[i].flail.hitDirX!=0)
					{	BombHit(i);
						part[i].vel.x=-part[i].vel.x*0.7f;
						part[i].hits++;
					}
					if(part[i].flail.hitDirY<0)
					{	BombHit(i);
						part[i].vel.y=Mathf.Abs(part[i].vel.y)*0.8f;
						if(Mathf.Abs(part[i].vel.y)<1)part[i].vel.y=0;
						part[i].vel.x=part[i].vel.x*0.8f;
						if(part[i].vel.y<4)part[i].vel.y=4;
						part[i].flail.hitDirY=0;
						part[i].hits++;
					}
					if(part[i].flail.hitDirY>0)
					{	BombHit(i);
						part[i].vel.y=-Mathf.Abs(part[i].vel.y)*0.5f;
						part[i].flail.hitDirY=0;
						part[i].hits++;
					}
					part[i].life-=1*Engine.dt;
					// In the last half second, flash swaps between x and 0.5-x every frame.
					// Combined with the decay in UpdateColours, this makes the bomb flicker.
					if(part[i].life<0.5f)part[i].flash=0.5f-part[i].flash;	//flash
					if(part[i].life<0)
					{	//explosion
						// Explosion is called before Disable, so it cannot take the bomb's slot.
						// The bomb's playerScript is copied to the explosion when one was spawned.
						int j=Explosion(part[i].trans.position);
						if(j>-1)if(part[i].playerScript)part[j].playerScript=part[i].playerScript;
						part[i].Disable();
					}
					// Bomb gravity is 50 per second squared, against 20 for rockets and 30 for
					// wrenches.
					part[i].vel.y-=50*Engine.dt;
					part[i].flail.vel=part[i].vel*Engine.dt;
					part[i].flail.Calculate();
				}else

				if(type==ParticleType.Shiv)
				{	Vector3 r=part[i].trans.eulerAngles;
					r.z-=part[i].vel.x*80*Engine.dt;
					part[i].trans.eulerAngles=r;
					if(part[i].flail.hitDirX!=0 || part[i].flail.hitDirY!=0)BulletHit(i);
					part[i].flail.vel=part[i].vel*Engine.dt;
					part[i].flail.Calculate();
					if(Offscreen(i))part[i].Disable();
				}else

				if(type==ParticleType.Earthquake)
				{	if(part[i].life>0)
					{	if(part[i].life<0.3f)
						{	Vector2 t=part[i].sprite.scale;
							t.x-=0.4f*Engine.dt;
							part[i].sprite.scale=t;
							if(part[i].sprite.scale.x<0)
							{	Vector2 v=part[i].sprite.scale;
								v.x=0;
								part[i].sprite.scale=v;
						}	}
						// The height is vec2.y times damp, with vec2.y growing 0.5 per second.
						// Example: damp 2 after 0.2 s gives 0.1*2=0.2.
						part[i].vec2.y+=0.5f*Engine.dt;
						Vector2 t2=part[i].sprite.scale;
						t2.y=part[i].vec2.y*part[i].damp;
						part[i].sprite.scale=t2;
						part[i].life-=3*Engine.dt;
					}else part[i].Disable();
				}else

				if(type==ParticleType.Wrench)
				{	if(part[i].flail.hitDirX!=0)
					{	WrenchHit(i);
						part[i].vel.x=-part[i].vel.x*0.85f;
						part[i].hits++;
					}
					if(part[i].flail.hitDirY<0)
					{	WrenchHit(i);
						part[i].vel.y=Mathf.Abs(part[i].vel.y)*0.9f;
						if(part[i].vel.y<4)part[i].vel.y=4;
						part[i].flail.hitDirY=0;
						part[i].hits++;
					}
					if(part[i].flail.hitDirY>0)
					{	WrenchHit(i);
						part[i].vel.y=-Mathf.Abs(part[i].vel.y)*0.5f;
						part[i].flail.hitDirY=0;
						part[i].hits++;
					}
					// On the fifth contact the wrench stops moving and switches to FinishWrench.
					if(part[i].hits>4)
					{	part[i].type=ParticleType.FinishWrench;
					}
					else
					{	part[i].vel.y-=30*Engine.dt;
						part[i].flail.vel=part[i].vel*Engine.dt;
						part[i].flail.Calculate();
						Vector3 r=part[i].trans.eulerAngles;
						// The spin grows with the number of hits: vel.x*40*(hits+2) degrees per
						// second. For example, vel.x 10 gives 800 with no hits and 2000 after
						// three.
						r.z-=part[i].vel.x*40*(part[i].hits+2)*Engine.dt;
						part[i].trans.eulerAngles=r;
						if(Offscreen(i))part[i].Disable();
				}	}else

				if(type==ParticleType.FinishWrench)
				{	if(part[i].life>0)
					{	part[i].life-=3*Engine.dt;
						part[i].originalColour.a=Mathf.Clamp01(part[i].life)*0.5f;
					}else part[i].Disable();
				}else

				if(type==ParticleType.Dust)
				{	part[i].trans.position+=(Vector3)(part[i].vel*Engine.dt);
					if(!part[i].Playing())part[i].Disable();
				}else

				if(type==ParticleType.Stars)
				{	Vector3 w=part[i].trans.eulerAngles;
					// Wobbles between -8 and +8 degrees on a cosine of twice the game time.
					w.z=Mathf.Cos(Time.time*2)*8;
					part[i].trans.eulerAngles=w;
					//destroy once the enemy zone is disabled, or we hit the end of life
					if(part[i].life<0)if(part[i].originalColour.a<0)
					{	Engine.Tidy(part[i].trans);
						part[i].Disable();
					}else part[i].originalColour.a-=0.5f*Engine.dt;
					else
					{	part[i].life-=1*Engine.dt;
						if(part[i].life<7)
						{	part[i].originalColour.a+=0.25f*Engine.dt;
							// The cap tests the drawn alpha, which is light alpha times
							// originalColour.a, so originalColour.a is forced to 1 only once that
							// product exceeds 1.
							if(part[i].sprite.color.a>1)part[i].originalColour.a=1;
					}	}
					//shouldn't need to do this, but OK!
					if(part[i].hasBeenRenderedCount!=0)
					{	if(!part[i].obj.renderer.isVisible)
						{	Engine.Tidy(part[i].trans);
							part[i].Disable();
						}
						// From the second Update on, stars are removed as soon as their renderer
						// is not visible or their enemy's script is disabled.
						if(part[i].enemyScript)
							if(!part[i].enemyScript.enabled)
							{	Engine.Tidy(part[i].trans);
								part[i].Disable();
					}	}
				}
				//shouldn't need to do this, but OK!
				part[i].hasBeenRenderedCount++;
				UpdateColours(i);
			}
	}	}

	//each particle has a different colour and light, so I have to cal each one
	public void UpdateColours(int i)
	{
		//cast a light for each particle
		if(Engine.count%3!=0)part[i].cLight.Calculate();

		{	if(part[i].flash>0.01f)
			{	part[i].flash-=Settings.flashSpeed*Engine.dt;
				if(part[i].flash<0.01f)part[i].flash=0;
			}else part[i].flash=0;

			// On those same frames, the colour is the light plus flash on each RGB channel with
			// the light's alpha, multiplied channel by channel by originalColour. Example: a 0.5
			// grey light, flash 0.3 and a white originalColour give 0.8 grey. On every third frame
			// the sprite keeps its last colour.
			if(Engine.count%3!=0)
				part[i].sprite.color=new Color(
				part[i].cLight.r+part[i].flash,
				part[i].cLight.g+part[i].flash,
				part[i].cLight.b+part[i].flash,
				part[i].cLight.a)*
				part[i].originalColour;
	}	}

	/// <summary>
	/// Looks up the transform behind the hit collider, with X taking precedence over Y when both
	/// are set. Hurts Player.joeScript or Player.jimScript when it is that player's zone collider.
	/// </summary>
	public void BulletHit(int i)
	{	Transform t=null;
		if(part[i].flail.hitColliderY)t=Engine.script.GetColliderTransform(part[i].flail.hitColliderY);
		if(part[i].flail.hitColliderX)t=Engine.script.GetColliderTransform(part[i].flail.hitColliderX);
		if(t==Player.joeScript.zoneColliderTrans)Player.joeScript.Hurt(false);
		if(t==Player.jimScript.zoneColliderTrans)Player.jimScript.Hurt(false);
		part[i].Disable();
		// Direction of travel in degrees from atan2; the puff is turned 90 degrees from it. For
		// example, a bullet moving left (180) gives a puff at 270.
		float angle=Mathf.Atan2(part[i].vel.y,part[i].vel.x)*Mathf.Rad2Deg;
		BulletPuff(part[i].flail.pos,angle+90);
	}

	/// <summary>
	/// Plays sound 2 and kicks dust from the hit point, using a tenth of the flail's per-frame x
	/// displacement. Then it looks up a BaseAI on the collider that was hit, with the Y result
	/// overriding X when both are set.
	/// </summary>
	public void WrenchHit(int i)
	{	Game.script.sound.PlaySound(2,part[i].flail.pos);
		script.SpawnDust(part[i].flail.hitPoint,new Vector2(part[i].flail.vel.x*0.1f,0),null);
		//remember to increment hits, or it'll go mental!
		//detect what was hit, including platform logic
		if(part[i].flail.hitDirX!=0)e=Engine.script.GetColliderBaseAI(part[i].flail.hitColliderX);
		if(part[i].flail.hitDirY!=0)e=Engine.script.GetColliderBaseAI(part[i].flail.hitColliderY);
		if(e)
		{	//enemy already flagged to die?
			// Each enemy type has its own rule. Pigeons are sent flying with no damage, and a
			// Hitman with positive immuneTime ignores the hit. A CopHeavy is only hit while its
			// immuneTime is negative; when it faces the wrench, it also receives DefendGround and
			// the wrench's x velocity is set by side.
			if(e.state==StateType.Dead)return;
			//face player
			e.FacePlayer();
			//attack pigeons
			if(e.type==EnemyType.Pigeon)
			{	e.state=StateType.Fly;e.stateTime=-1;
			}else
			{	if(e.type==EnemyType.Hitman)
				{	if(e.immuneTime>0)return;
				}else
				if(e.type==EnemyType.CopHeavy)
				{	//if enemy is facing player, baseai can shield, and the shield can cope
					if(e.FacingPosition(part[i].trans.position.x))
					{ if(e.trans.position.x<part[i].trans.position.x)part[i].vel.x=part[i].vel.x*1;
						else part[i].vel.x=part[i].vel.x*-1;
						e.SendMessage("DefendGround");
					}
					if(e.immuneTime>=0)return;
				}
				//send back
					if(part[i].playerScript.trans.position.x<e.trans.position.x)e.AddForce(new Vector3(16,3,0));
					else e.AddForce(new Vector3(-16,3,0));
					// Every other enemy, and a Hitman or CopHeavy that got through, is pushed 16
					// sideways and 3 up away from the throwing player, then Hit with playerScript.
					// This needs playerScript to be set, as PlayerShoot does. A stomp puff appears
					// one unit above the enemy.
					Vector3 pos=e.trans.position + new Vector3(0,1,0);
					e.Hit(part[i].playerScript);
					PlayerStomp(pos,part[i].cLight);
	}	}	}

	/// <summary>
	/// Plays sound 2 and flashes the can. Hitting Player.joeScript hurts that player; otherwise,
	/// hitting Player.jimScript hurts that one.
	/// </summary>
	public void TearGasCanHit(int index)
	{	Game.script.sound.PlaySound(2,part[index].trans.position);
		part[index].flash=0.5f;
		//get who was hit
		Transform t=null;
		if(part[index].flail.hitColliderY)t=Engine.script.GetColliderTransform(part[index].flail.hitColliderY);
		if(part[index].flail.hitColliderX)t=Engine.script.GetColliderTransform(part[index].flail.hitColliderX);
		if(t==Player.joeScript.zoneColliderTrans)Player.joeScript.Hurt(false);
		else if(t==Player.jimScript.zoneColliderTrans)Player.jimScript.Hurt(false);
		else if(part[index].hits>3)if(part[index].flail.hitColliderY)
			if(part[index].flail.vel.y<0 || !(Mathf.Abs(part[index].flail.vel.sqrMagnitude)>=0.1f))
			{	//turn into an emitting can
				// Otherwise, from the fifth contact on (hits>3), a vertical contact while moving
				// down or nearly at rest (squared per-frame displacement under 0.1) stops and
				// levels the can. It then becomes an emitting can parented to what it hit, and a
				// teargas cloud is spawned on the same parent.
				part[index].vel=Vector2.zero;
				part[index].flail.vel=Vector2.zero;
				Vector3 r=part[index].trans.eulerAngles;
				r.z=0;
				part[index].trans.eulerAngles=r;
				part[index].type=ParticleType.TeargasCanEmit;
				part[index].life=0;
				//parent to what's been hit
				part[index].flail.parent=t;
				part[index].trans.parent=t;
				//spawn the teargas (set to grow)
				Teargas(part[index].flail.pos,part[index].flail.parent,null);
			}
	}

	/// <summary>
	/// Only plays sound 2; the bounces themselves are handled in Update's Bomb branch.
	/// </summary>
	public void BombHit(int index)
	{	Game.script.sound.PlaySound(2,part[index].trans.position);
	}

	/// <summary>
	/// For the first 10 Updates after spawning this always answers false, so the effect can be
	/// drawn first. After that, each direction test returns true only when the renderer is not
	/// visible, and the final line does the same. The result is therefore true exactly when the
	/// renderer is not visible.
	/// </summary>
	public bool Offscreen(int i)
	{ 	if(part[i].hasBeenRenderedCount<10)return false; //give it the chance to display first
		Vector2 pos=Render.script.trans.position;
		Vector2 bulletPos=part[i].trans.position;
		Vector2 vel=part[i].vel;
		if(vel.x<0)if(bulletPos.x<pos.x)if(!(part[i].rend.isVisible))return true;
		if(vel.x>0)if(bulletPos.x>pos.x)if(!(part[i].rend.isVisible))return true;
		if(vel.y<0)if(bulletPos.y<pos.y)if(!(part[i].rend.isVisible))return true;
		if(vel.y>0)if(bulletPos.y>pos.y)if(!(part[i].rend.isVisible))return true;
		return !(part[i].rend.isVisible);
	}
}
