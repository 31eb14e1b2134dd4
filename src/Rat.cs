/*
 * Drives a rat enemy on top of BaseAI: each frame it runs the base update, stops while the game is
 * paused, calls the handler chosen by state, then EndAI. Idle turns into Patrol once stateTime is
 * negative. Patrol walks around startPos and pauses in Idle at each end or wall. Aggro sends the
 * rat into Attack1, which plays the spot clip and then hands over to Chase. Each handler resizes
 * cCollider for its pose.
 */
using UnityEngine;
[System.Serializable]
public class Rat:BaseAI {
	public override void  Start (){
		script=this;
		SetupBaseAI ();
		starsOffset=new Vector3(-1.2f,0.4f,-0.005f);
		type=EnemyType.Rat;
		walkSpeed=1.7f;
		runSpeed=5;
		maxHealth=2;
	}
	public override void  Reset (){
		ResetBaseAI ();
		Idle ();
	}
	public override void  Update (){
		UpdateBaseAI ();
		if(Game.paused)
			return;
		if (hurtBy)
			SayRandom(EnemySay.Hurt);
		
		switch (state){
		case StateType.Idle:
			UpdateIdle ();
			break;
		case StateType.Patrol:
			UpdatePatrol ();
			break;
		case StateType.Chase:
			UpdateChase ();
			break;
		case StateType.Attack1:
			UpdateAttack ();
			break;
		case StateType.Dead:
			UpdateDead ();
			break;	
		}
		EndAI ();
	}
	public override void  Idle (){
		
		PlayIdle ();
		SetState (StateType.Idle);
		CancelMovement ();
	}
	public override void  UpdateIdle (){
		
		SayRandom (EnemySay.Idle);
		cCollider.SetSize (0.6f,0.65f);
		cCollider.SetOffset (0.2f * Mathf.Sign (sprite.scale.x),0.65f);
		PlayIdle ();
		
		if (hurtBy) {
			if (!Stupid ()) {
				state = StateType.Chase;
			}
		}else if (Aggro ()) {
			FacePlayer ();
			state = StateType.Attack1;
			// -1 marks a fresh start; Chase, which follows the attack, treats a negative stateTime
			// as the signal to pick a new move.
			stateTime = -1;
		}else if (stateTime < 0) {  // short time delay before resuming patrol
			state = StateType.Patrol;
		}
		
	}
	public override void  UpdatePatrol (){
		
		cCollider.SetSize(0.8f,0.55f);
		cCollider.SetOffset(0.35f * Mathf.Sign(sprite.scale.x),0.55f);
		PlayWalk ();
		
		if(hurtBy){
			if(!Stupid()){
				state=StateType.Chase;
			}
		}else{
			// set new position
			if(!hasTarget){
				// Targets the opposite end of the range: with startPos.x 10 and patrolRange 3, a
				// rat at 11 heads for 7, and from there for 13.
				if(trans.position.x >= startPos.x)
					MoveTo(startPos.x - patrolRange,walkSpeed);
				else
					MoveTo(startPos.x + patrolRange,walkSpeed);
			}
			
			// waiting on target
			if(atTarget || wallCollision != 0){
				// Clearing both target flags makes the next Patrol pick the far end, after an Idle
				// pause of patrolPauseTime.
				stateTime=patrolPauseTime;
				state=StateType.Idle;
				hasTarget=false;
				atTarget=false;
				Idle ();
				
			}
			

			if(intelligence != AIType.Stupid){
				if(Aggro()){
					FacePlayer ();
					state=StateType.Attack1;
					stateTime=-1;	
				}
			}		
		}
	}
	public override void  UpdateChase (){
		
		SayRandom (EnemySay.Combat);
		cCollider.SetSize (0.8f,0.55f);
		cCollider.SetOffset (0.35f * Mathf.Sign (sprite.scale.x),0.55f);
		
		// wall leash
		if (leash) {
			// Clamps tp.x into startPos.x ± patrolRange and records the side in wallCollision (-1
			// left, 1 right), so the wall branch below handles the edge as a wall; with startPos.x
			// 10 and range 3, tp.x 15 becomes 13 with wallCollision 1.
			if(tp.x < startPos.x - patrolRange){
				tp=new Vector3(startPos.x - patrolRange,tp.y,tp.z);
				atTarget=true;
				wallCollision=-1;
				
			}
			
			if(tp.x > startPos.x + patrolRange){
				tp=new Vector3(startPos.x + patrolRange,tp.y,tp.z);	
				atTarget=true;
				wallCollision=1;
			}
		}
		
		if (stateTime < 0 || atTarget) {          // fresh logic start (or, I'm done waiting)
			
			Vector3 aggroPos=AggroPos();
			var xDist=Mathf.Abs(trans.position.x - aggroPos.x);	// current horizontal distance
			var yDist=Mathf.Abs(trans.position.y - aggroPos.y);	// current vertical distance
			
			if(wallCollision != 0){
				if(Random.Range(0,100)<40){
					state=StateType.Attack1;
					stateTime=Random.Range (1.5f,3.0f);
					atTarget=false;
				}else{
					PlayRun ();
					// Backs away from the wall: wallCollision 1 moves left by 1 to 3 units, -1
					// moves right.
					MoveTo(trans.position.x + Random.Range(1.0f,3.0f)*-wallCollision,runSpeed*0.8f);
					stateTime=Random.Range (0.5f,3.0f);
				}
			}
			
			// When the target is more than 1.5 units above or below, there is a 30% chance to
			// attack; otherwise it runs to a random point within one unit of the target's x.
			if(wallCollision == 0 && yDist>1.5f){						
				if(Random.Range(0,100)<30){
					state=StateType.Attack1;
					stateTime=Random.Range(0.8f,1.5f);
				}else{
					PlayRun();
					MoveTo(aggroPos.x + Random.Range(-1f,1f),runSpeed);
					stateTime=Random.Range(0.25f,1.0f);
				}
			}
			
			
			if(wallCollision == 0 && yDist<=1.5f && xDist > 0.8f){
				PlayRun();
				MoveTo(aggroPos.x,runSpeed);
				// -1 makes the next frame re-plan at once, so the rat keeps steering while level
				// with the target.
				stateTime=-1;
			}
			
		}else{ 			// otherwise, wait for current delay to expire
			
			if (!Aggro()) {
				if(boredTime > maxBoredTime){
					hasTarget=false;
					state=StateType.Idle;
					stateTime=patrolPauseTime;
					CancelMovement ();
					Idle ();
				}
			}
			
			if (Mathf.Abs(vel.x)>2) {
				SpawnDust ();
			}
		}
		
		
		
	}
	public override void  UpdateAttack (){
		cCollider.SetSize (0.9f,0.55f);
		cCollider.SetOffset (0.4f * Mathf.Sign (sprite.scale.x),0.55f);
		CancelMovement ();
		PlayAttack ();
		
		if (!IsAttacking ()) {
			PlayIdle ();
			state = StateType.Chase;
		}
	}
	public override void  UpdateDead (){	
		PlayDead ();
	}
	public override void  PlayIdle (){
		if (animState != AnimStateType.Idle) {
			animState = AnimStateType.Idle;
			anim.Play ("A_SmallRat_Idle");
			anim.GetCurrentAnimation ().speed = 1;
		}
	}
	public override void  PlayWalk (){
		// Walk and Run share one clip and differ only in speed (1.0 vs 1.5); their separate
		// animState values make a switch between them replay it.
		if (animState != AnimStateType.Walk) {
			animState = AnimStateType.Walk;
			anim.Play ("A_SmallRat_Run");
			anim.GetCurrentAnimation ().speed = 1.0f;
		}
	}
	public override void  PlayRun (){
		if (animState != AnimStateType.Run) {
			animState = AnimStateType.Run;
			anim.Play ("A_SmallRat_Run");
			anim.GetCurrentAnimation ().speed = 1.5f;
		}
	}
	public override void  PlayAttack (){
		if (animState != AnimStateType.Attack1) {
			animState = AnimStateType.Attack1;
			anim.Play ("A_SmallRat_Spot");
			anim.GetCurrentAnimation ().speed = 1;
		}
	}
	public override bool IsAttacking (){
		
		return anim.IsPlaying ("A_SmallRat_Spot");
	}
	public override void  PlayDead (){
		// The guard plays the death line and stomp clip once, even though UpdateDead calls this
		// every frame.
		if (animState != AnimStateType.Dead) {
			SayRandom (EnemySay.Dead);
			animState = AnimStateType.Dead;
			anim.Play ("A_SmallRat_Stomp");
			anim.GetCurrentAnimation ().speed = 1;
		}
	}
}
