/*
 * Runs a one-hit dog enemy on top of BaseAI as a per-frame state machine with idle, patrol, chase,
 * bite and dead states. Start sets the collider, speeds and health after the base setup, and Reset
 * returns the dog to idle. Each Update runs UpdateBaseAI first, stops there while the game is
 * paused, then hands control to one state handler and closes with EndAI. The handlers share state,
 * stateTime, the movement flags hasTarget, atTarget and wallCollision, and the target position tp.
 * The Play methods start a clip only when animState changes, so calling them every frame is
 * harmless.
 */
using UnityEngine;

[System.Serializable]
public class Dog : BaseAI {
    //====================
    //public functions
    //====================
    public override void Start() {
        script = this;
        base.SetupBaseAI();
        // The collider size and offset are set after SetupBaseAI, so they apply over whatever the
        // base setup gave it.
        cCollider.SetSize(0.6f, 0.5f);
        cCollider.SetOffset(cOffset.botCenter);
        starsOffset   = new Vector3(0.75f, 0.6f, -0.005f);
        type          = EnemyType.Dog;
        walkSpeed     = 1.5f;
        runSpeed      = 4;
        maxHealth     = 1;
    }
    //====================
    public override void Reset() {
        ResetBaseAI();
        // A reset dog always starts again in Idle, whatever state it was in.
        Idle();
    }
    //====================
    public override void Update() {
        UpdateBaseAI();
        // The pause check comes after UpdateBaseAI, so the base update still runs while paused but
        // no state logic does.
        if(Game.paused) return;
        if(hurtBy) SayRandom(EnemySay.Dead);
        switch(state){
            case StateType.Idle:    UpdateIdle();    break;
            case StateType.Patrol:  UpdatePatrol();  break;
            case StateType.Chase:   UpdateChase();   break;
            case StateType.Attack1: UpdateAttack();  break;
            case StateType.Dead:    UpdateDead();    break;
        }
        EndAI();
    }
    //====================
    public override void Idle() {
        // Idle sets the animation, the state and a stopped movement together, so code that needs a
        // clean stop calls this rather than only changing state.
        PlayIdle();
        SetState(StateType.Idle);
        CancelMovement();
    }
    //====================
    public override void UpdateIdle() {
        SayRandom(EnemySay.Idle);
        if(hurtBy) {
            // A hit sends the dog into Chase unless Stupid() returns true, in which case it stays
            // idle.
            if(!Stupid()) state = StateType.Chase;
        }
        else if(Aggro()) {
            FacePlayer();
            state     = StateType.Attack1;
            // A stateTime of -1 means the bite has no hold time, so once the clip ends Chase
            // re-decides on its first frame.
            stateTime = -1;
        }
        else if(stateTime < 0) state = StateType.Patrol;
    }
    //====================
    public override void UpdatePatrol() {
        if(hurtBy) {
            if(!Stupid()) state = StateType.Chase;
        }
        else {
            PlayWalk();
            //Move
            if(!hasTarget) {
                // Each leg heads for the far end of the patrol span: with startPos.x 10 and
                // patrolRange 3, a dog at 9 walks to 13 and a dog at 13 walks back to 7.
                if(trans.position.x < startPos.x) MoveTo(startPos.x+patrolRange, walkSpeed);
                else MoveTo(startPos.x-patrolRange, walkSpeed);
            }
            if(atTarget || wallCollision!=0) {
                StopPlaying();
                // Reaching the end or hitting a wall ends the leg, clears both target flags so the
                // next leg picks a new end, and waits patrolPauseTime in Idle.
                stateTime   = patrolPauseTime;
                state       = StateType.Idle;
                hasTarget   = false;
                atTarget    = false;
                Idle();
            }
            //Or attack
            else if(intelligence != AIType.Stupid && Aggro()) {
                // Only dogs that are not AIType.Stupid start a bite from patrol, while UpdateIdle
                // does not check intelligence.
                FacePlayer();
                state     = StateType.Attack1;
                stateTime = -1;
            }
        }
    }
    //====================
    public override void UpdateChase() {
        SayRandom(EnemySay.Combat);
        // With a leash, a target beyond the patrol span is clamped to its edge and treated as a
        // wall on that side. With start 10 and range 3, tp.x 15 becomes 13 with wallCollision 1,
        // so the next decision may back the dog off to the left.
        if(leash) {
            if(tp.x < startPos.x-patrolRange) {
                tp = new Vector3(startPos.x-patrolRange, tp.y, tp.z);
                atTarget       = true;
                wallCollision  = -1;
            }
            if(tp.x > startPos.x+patrolRange) {
                tp = new Vector3(startPos.x+patrolRange, tp.y, tp.z);
                atTarget       = true;
                wallCollision  = 1;
            }
        }
        // A new decision is made only when the timer has run out or the target is reached.
        // Otherwise the current move goes on, the dog gives up once bored and out of aggro range,
        // and it spawns dust while moving faster than 2 units, which walkSpeed 1.5 never reaches.
        if(stateTime < 0 || atTarget) {
            Vector3 target = AggroPos();
            float   xDist    = Mathf.Abs(trans.position.x-target.x);
            float   yDist    = Mathf.Abs(trans.position.y-target.y);
            if(wallCollision != 0) {
                //Try to attack
                if(Random.Range(0,100) < 40) {
                    // At a wall there is a 40 in 100 chance to bite and hold that decision for 1.5
                    // to 3 seconds.
                    state       = StateType.Attack1;
                    stateTime   = Random.Range(1.5f, 3.0f);
                    atTarget    = false;
                }
                //Back up
                else {
                    PlayRun();
                    // Otherwise the dog runs away from the wall: with wallCollision 1 it moves 1
                    // to 3 units left at 80 percent of runSpeed.
                    MoveTo(trans.position.x+Random.Range(1.0f, 3.0f)*-wallCollision, runSpeed*0.8f);
                    stateTime       = Random.Range(0.5f, 3);
                }
            }
            //Player at a different height
            if(wallCollision == 0 && yDist > 1.5f) {
                //Randomly attack instead
                if(Random.Range(0,100) < 30) {
                    // When the player is more than 1.5 units above or below, there is a 30 in 100
                    // chance to bite anyway for 0.8 to 1.5 seconds. Otherwise the dog runs to a
                    // point within one unit of the player's x.
                    state       = StateType.Attack1;
                    stateTime   = Random.Range(0.8f, 1.5f);
                }
                //Charge more towards player
                else {
                    PlayRun();
                    MoveTo(target.x+Random.Range(-1.0f, 1.0f), runSpeed);
                    stateTime   = Random.Range(0.25f, 1.0f);
                }
            }
            //Too far away in x
            if(wallCollision == 0 && yDist <= 1.5f && xDist > 0.8f) {
                    // On roughly the same level but more than 0.8 units away, the dog runs
                    // straight at the player and re-decides as soon as it arrives.
                    PlayRun();
                    MoveTo(target.x, runSpeed);
                    stateTime   = -1;
            }
            // If none of the branches started a move or a bite, for example the player is already
            // within 0.8 units, the dog drops to idle and re-checks aggro there.
            if(!Moving() && state != StateType.Attack1) {
                Idle();
            }
        }
        else {
            //Back off if out of range and bored
            if(!Aggro() && boredTime > maxBoredTime) {
                // hasTarget is cleared so the Patrol leg after the pause chooses a fresh end
                // point.
                hasTarget   = false;
                state       = StateType.Idle;
                stateTime   = patrolPauseTime;
                CancelMovement();
                Idle();
            }
            //Spawn dust particles
            if(Mathf.Abs(vel.x) > 2) SpawnDust();
        }
    }
    //====================
    public override void UpdateAttack() {
        // Movement is cancelled on every bite frame so the dog stays in place until the clip ends.
        CancelMovement();
        PlayAttack();
        if(!IsAttacking()) {
            // PlayIdle runs before the switch back to Chase, so the next PlayRun sees a changed
            // animState and starts its clip.
            PlayIdle();
            state       = StateType.Chase;
        }
    }
    public override void UpdateDead() { PlayDead(); }
    //====================
    //animation
    //====================
    //====================
    public override void PlayIdle() {
        // animState guards each Play method, so the clip and its speed are set once and not
        // restarted every frame.
        if(animState != AnimStateType.Idle) {
            animState      = AnimStateType.Idle;
            anim.Play("A_Dog_Idle");
            anim.GetCurrentAnimation().speed = 1.0f;
        }
    }
    //====================
    public override void PlayWalk() {
        if(animState != AnimStateType.Walk) {
            animState      = AnimStateType.Walk;
            anim.Play("A_Dog_Walk");
            anim.GetCurrentAnimation().speed = 1.5f;
        }
    }
    //====================
    public override void PlayRun() {
        if(animState != AnimStateType.Run) {
            animState      = AnimStateType.Run;
            anim.Play("A_Dog_Run");
            anim.GetCurrentAnimation().speed = 1.5f;
        }
    }
    //====================
    public override void PlayAttack() {
        if(animState != AnimStateType.Attack1) {
            animState      = AnimStateType.Attack1;
            anim.Play("A_Dog_Attack");
            anim.GetCurrentAnimation().speed = 1;
            // Sound 1 plays once per bite, because the guard lets this block run only when the
            // bite clip starts.
            sound.PlaySound(1, trans.position);
        }
    }
    //====================
    public override bool IsAttacking() { return anim.IsPlaying("A_Dog_Attack"); }
    //====================
    public override void PlayDead() {
        if(animState != AnimStateType.Dead) {
            // Unlike the other Play methods this one leaves the clip speed unchanged.
            anim.Play("A_Dog_Stomped");
            animState = AnimStateType.Dead;
        }
    }
}
