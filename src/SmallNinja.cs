/*
 * Runs a star-throwing enemy on its own three-state machine instead of BaseAI's state. Idle waits
 * for Aggro, a spent attackTime, ground contact and an inactive star. Attack then hops upward and
 * plays the attack clip, and ThrowStar raises the jump to jumpHeight and launches the star at
 * AggroPos. Once the ninja is grounded and the clip has finished, it returns to Idle with a
 * cooldown of 0.5 to 1.5.
 */
using UnityEngine;

public enum SmallNinjaState{Idle, Attack, Dead}
[System.Serializable]
public class SmallNinja:BaseAI {
	public SmallNinjaStar star;
	SmallNinjaState smallNinjaState;
	float jumpHeight;
	
	public override void  Start (){
		script=this;
		SetupBaseAI ();
		
		cCollider.SetSize (uCollider.size.x * 0.4f, uCollider.size.y * 0.5f);
		cCollider.SetOffset (cOffset.botCenter);
		starsOffset=new Vector3(0.85f,0.6f,-0.005f);
		
		type=EnemyType.SmallNinja;
		maxHealth=1;
		// jumpHeight grows with intelligence: 8, 12 or 18.
		if (intelligence == AIType.Stupid) {
			jumpHeight = 8;
		}
		if (intelligence == AIType.Average) {
			jumpHeight = 12;
			walkSpeed = 3.0f;
		}
		if (intelligence == AIType.Smart) {
			jumpHeight = 18;
			walkSpeed = 6.0f;
		}
	}

	public override void  Reset (){
		ResetBaseAI ();
		Idle ();
	}

	public override void  Update (){
		UpdateBaseAI ();
		if(Game.paused)
			return;
		// override
		if (hurtBy && health < 1) {
			Die ();
		}
		
		// update current state
		switch (smallNinjaState){
		case SmallNinjaState.Idle:
			UpdateIdle ();
			break;
		case SmallNinjaState.Attack:
			UpdateAttack ();
			break;
		case SmallNinjaState.Dead:
			UpdateDead ();
			break;
		}
		
		EndAI ();
	}

	public override void  Idle (){
		PlayAnim ("Small ninja idle", 1f);
		smallNinjaState = SmallNinjaState.Idle;
		}

	public override void  UpdateIdle (){
		
		if (Aggro ()) {
			SayRandom (EnemySay.Combat);
			// throw star
			if (attackTime < 0) {
				// The star's renderer is on only while the star is in flight, which limits each
				// ninja to one star at a time.
				if (star.rend.enabled == false)
					if (groundedCount > 0) {
						Attack ();
					}
			}
		} else {
			SayRandom (EnemySay.Idle);
		}
	}

	public override void  Attack (){
		boredTime = 0;
		FacePlayer ();
		PlayAnim ("Small ninja attack", 1f);
		smallNinjaState = SmallNinjaState.Attack;
		vel = new Vector2 (0, 16);
	}

	public override void  UpdateAttack (){
		if (groundedCount > 0) {
			CancelMovement ();
			if (!Playing ()) {
				Idle ();
				attackTime = Random.Range (0.5f, 1.5f);
			}
		}
	}

	public override void  ThrowStar (){
		vel.y = jumpHeight;
		Vector3 pos1=trans.position + new Vector3(0.5f * facing,0.5f,-0.02f);
		Vector3 pos2=AggroPos() + new Vector3(0,1,-0.02f);
		star.Shoot (pos1,pos2);
		// Ninjas that are not Stupid also move to 3 units past the target along their facing.
		if (!Stupid ())
			MoveTo (AggroPos ().x + 3 * facing, walkSpeed);
	}

	public override void  Die (){
		if (smallNinjaState == SmallNinjaState.Dead) {
			return;
		}
		PlayAnim ("Small ninja death", 1f);
		smallNinjaState = SmallNinjaState.Dead;
	}

	public override void  UpdateDead (){
	}
}
