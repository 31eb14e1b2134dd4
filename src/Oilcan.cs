/*
 * A collectible that pays its score to whichever player touches it, then removes itself from play.
 * Start caches components, optionally gives the object a kinematic, gravity-free Rigidbody with X
 * and Y rotation frozen, makes its collider a trigger and puts it at pickup depth. OnTriggerEnter
 * then credits the player, adds to the game's oilcan count, plays a sound and deactivates the
 * object.
 */
using UnityEngine;

[System.Serializable]
public class Oilcan : MonoBehaviour
{
	public int score = 10;
	public bool optimiseForMovement = false;

	private Transform trans;
	private exSprite sprite;
	private exSpriteAnimation anim;

	//---------------------------------------------------------------------
	public virtual void CanReset ()
	{
		Game.canReset = false;
	}

	//---------------------------------------------------------------------
	public virtual void Start ()
	{
		trans = gameObject.transform;
		sprite = (exSprite)gameObject.GetComponent(typeof(exSprite));
		anim = (exSpriteAnimation)gameObject.GetComponent(typeof(exSpriteAnimation));

		if (optimiseForMovement) {

			Rigidbody tempRigidBody2d;

			tempRigidBody2d = (Rigidbody)GetComponent(typeof(Rigidbody));

			// Reuses an existing Rigidbody or adds one, so the settings below always apply to a
			// real component.
			if (!tempRigidBody2d) {
			
				gameObject.AddComponent(typeof(Rigidbody));

				tempRigidBody2d = (Rigidbody)GetComponent(typeof(Rigidbody));


			}
		
			tempRigidBody2d.useGravity = false;
			tempRigidBody2d.isKinematic = true;
			tempRigidBody2d.constraints = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY;

		}


		// Making the collider a trigger lets players pass through and causes OnTriggerEnter to
		// fire.
		collider.isTrigger = true;

		var tempPos = trans.position;

		tempPos.z = Depth.PICKUPS;

		trans.position = tempPos;
	}

	//---------------------------------------------------------------------
	public virtual void OnTriggerEnter ( Collider other )
	{
		Player player = null;
		
		// Players are recognised by the parent of the touching collider, so anything not parented
		// to either player's cached transform leaves player null and is ignored.
		if(other.transform.parent == Player.joeScript.trans) player=Player.joeScript;
		if(other.transform.parent == Player.jimScript.trans) player=Player.jimScript;
	
		
		if(player != null) {
			// A score of zero or less shows no popup but is still added to the player.
			if(score > 0)
				GameDing.Ding(trans.position, score.ToString());

			Game.script.sound.PlaySound(7, trans.position);
			
			Game.script.stats.oilcans++;
			
			player.score += score;
			
			// Deactivating stops further triggers, so each can is collected only once.
			gameObject.SetActive(false);
		}
	}


	//---------------------------------------------------------------------
	public virtual void Main ()
	{
	}
}
