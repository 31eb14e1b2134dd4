/*
 * Turns this object into a pickup that a player collects by touching it. Start caches its parts,
 * makes its collider a trigger and fixes its z at pickup depth. OnTriggerEnter applies the powerup
 * type to the touching player, shows text, starts the player's clock effect, plays a sound and
 * adds score. The pickup then either switches off or shrinks to nothing and regrows through
 * RespawnPowerup; Reset returns it to its ready state.
 */
using UnityEngine;

public enum powerupType{none, life, shoot, bomb, invunerable, slow}

[System.Serializable]
public class Powerup : MonoBehaviour {

	/// <summary>
	/// When set, Start makes sure there is a rigidbody and sets it kinematic, with no gravity and
	/// with X and Y rotation frozen.
	/// </summary>
	public bool optimiseForMovement;

	public powerupType powerup = powerupType.none;
	public int score;
	public float duration = 20;
	public bool respawn;
	/// <summary>
	/// Delay before regrowth begins; Reset raises anything below 0.1 to 0.1.
	/// </summary>
	public float respawnTime = 1;

	private Transform trans;
	private exSprite sprite;
	private exSpriteAnimation anim;
	private Sound sound;
	
	/// <summary>
	/// Growth factor from 0 to 1, multiplied by the base sprite size of 0.04 while respawning.
	/// </summary>
	private float scale;
	
	public virtual void CanReset()
	{
		Game.canReset = true;
	}
	public virtual void Reset()
	{
		gameObject.layer = Layer.PICKUP;
		gameObject.SetActive(true);
		// Stops a regrowth that is still repeating, so it does not resize or relayer the pickup
		// after the reset.
		CancelInvoke("RespawnPowerup");
		// A pickup cut off while regrowing is back at full size; one not yet started has no sprite.
		scale = 1;
		if(sprite)
			sprite.scale = new Vector2(0.04f, 0.04f);
		if(respawnTime < 0.1f)
			respawnTime = 0.1f;
	}

	public virtual void Start () 
	{
		trans = gameObject.transform;
		sprite = (exSprite)gameObject.GetComponent(typeof(exSprite));
		anim = (exSpriteAnimation)gameObject.GetComponent(typeof(exSpriteAnimation));
		sound = (Sound)gameObject.GetComponent(typeof(Sound));
		
		// hmmmm disable physics for the powerup :-(
		if(optimiseForMovement)
		{
			Rigidbody rb = (Rigidbody) GetComponent(typeof(Rigidbody));
			if(!rb)
			{
				gameObject.AddComponent(typeof(Rigidbody));
				// Fetches the rigidbody again after adding it, so rb is set either way.
				rb = (Rigidbody) GetComponent(typeof(Rigidbody));
			}
			rb.useGravity = false;
			rb.isKinematic = true;
			rb.constraints = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY;
		}

		// Makes touches arrive through OnTriggerEnter rather than as physical collisions.
		collider.isTrigger = true;

		// lock the z coordinate
		Vector3 pos = trans.position;
		pos.z = Depth.PICKUPS;
		trans.position = pos;
	}

	public virtual void OnTriggerEnter (Collider other) 
	{
		// look for a player
		Player p = null;
		// Only a collider whose parent is a player's transform counts; anything else leaves p null
		// and the touch is ignored.
		if(other.transform.parent == Player.joeScript.trans)
			p = Player.joeScript;
		if(other.transform.parent == Player.jimScript.trans)
			p = Player.jimScript;
		
		if(p)
		{
			// test powerup type
			switch(powerup)
			{
				case powerupType.none: 
					break;
				
				case powerupType.life: 
					p.powerup = powerupType.life;
					// Life gets a zero timer and starts no clock effect.
					p.powerupTime = 0;
					if(Game.script.powerupLingo)
						GameDing.Ding(trans.position, Game.script.powerupLingo.Get(1));
					Game.script.stats.powerups ++;
					break;
					
				case powerupType.shoot: 
					p.powerup = powerupType.shoot;
					p.powerupTime = duration;
					if(Game.script.powerupLingo)
						GameDing.Ding(trans.position, Game.script.powerupLingo.Get(2));
					ActivateFX(p, duration);
					Game.script.stats.powerups ++;
					break;
					
				case powerupType.bomb: 
					p.powerup = powerupType.bomb;
					p.powerupTime = duration;
					if(Game.script.powerupLingo)
						GameDing.Ding(trans.position, Game.script.powerupLingo.Get(6));
					ActivateFX(p, duration);
					Game.script.stats.powerups ++;
					break;

				case powerupType.invunerable: 
					p.powerup = powerupType.invunerable;
					p.powerupTime = duration;
					// Invulnerability also gives immortality for the same duration.
					p.immortality = duration;
					if(Game.script.powerupLingo)
						GameDing.Ding(trans.position, Game.script.powerupLingo.Get(3));
					ActivateFX(p, duration);
					Game.script.stats.powerups ++;
					break;	

				case powerupType.slow: 
					p.powerup = powerupType.slow;
					p.powerupTime = duration;
					if(Game.script.powerupLingo)
						GameDing.Ding(trans.position, Game.script.powerupLingo.Get(4));
					// Passing a quarter of the duration makes the clock four times faster: a
					// duration of 20 gives speed 9/5 = 1.8 instead of 0.45.
					ActivateFX(p, duration * 0.25f);
					Game.script.stats.powerups ++;
					break;							
			}
			
			// Sound and score also apply to the none type.
			sound.PlaySound(0, trans.position);
			
			if(score > 0)
			{
				GameDing.Ding(trans.position, score.ToString());
				p.score += score;
			}

			if(respawn)
			{
				// Hidden at zero size and kept off the PICKUP layer until regrowth ends.
				scale = 0;
				sprite.scale = new Vector2(0f, 0f);
				gameObject.layer = Layer.ENEMYINACTIVE;
				// First call after respawnTime, then 30 times a second.
				InvokeRepeating("RespawnPowerup", respawnTime, 1/30f);
			}
			else gameObject.SetActive(false);
		}
	}

	public virtual void ActivateFX(Player p, float plen)
	{
		// turn on the player bar
		p.clock.obj.SetActive(true);
		
		// play the clock animation
		p.clock.anim.Play("PowerupClock");
		
		// speed based on length
		exSpriteAnimState anim = p.clock.anim.GetCurrentAnimation();
		// Scales the clock so it fits the effect's length: a plen of 20 gives 9/20 = 0.45.
		if(anim != null) anim.speed = 9f / plen;
	}

	public virtual void RespawnPowerup()
	{
		scale = TweenClass.Berp(scale, 1, 2f * Engine.dt);
		// Berp moves scale toward 1; past 0.99 it snaps to 1, stops repeating and puts the pickup
		// back on PICKUP.
		if(scale > 0.99f)
		{
			CancelInvoke("RespawnPowerup");
			gameObject.layer = Layer.PICKUP;
			scale = 1;
		}
		
		sprite.scale = new Vector2(0.04f, 0.04f) * scale;
	}	
}
