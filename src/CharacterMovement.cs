/*
 * Runs a platformer character as a state machine that advances once per physics step in
 * FixedUpdate. Each step first runs the CheckIf probes, which raycast around the character to
 * refresh the grounded, wall, climb, hang, drop, drink, treasure and finish flags and the cached
 * hit results. A branch for CurrentState then reads those flags and the input to push the
 * rigidbody, change state, or both. ChangeState records when the state began, which the timed
 * states measure from, and sets the Animator trigger whose name matches the state. Death through
 * Kill and walking out in the Finish state both lead to LevelFinished, where the Finished flag
 * lets the PostLevel scene load only on the first call after Restart.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class CharacterMovement : MonoBehaviour {

	public enum DIRECTION {LEFT, RIGHT};
	/// <summary>
	/// ChangeState resets a trigger for every name here and then sets the trigger named by
	/// CurrentState.ToString(), so each value must match an Animator trigger name.
	/// </summary>
	public enum CharacterState { Stand, Run, Jump, Fall, WallCrash, Turn, RunTurn, CantJump, Hang, Climb, Reach, Drop, Release, Drink, Finish };
	public CharacterState CurrentState;

	public DIRECTION CharacterDirection = DIRECTION.RIGHT;

	public bool MoveInAir;
	
	public bool Alive;
	/// <summary>
	/// Set by LevelFinished so the delayed call from Kill and the Finish state cannot both load the
	/// post-level scene; Restart clears it.
	/// </summary>
	private bool Finished;
	
	public bool isGrounded;
	/// <summary>
	/// A debounced isGrounded: it stays true until the ground ray has missed
	/// ReallyGroundedThreshold physics steps in a row.
	/// </summary>
	public bool IsReallyGrounded;
	/// <summary>
	/// Counts consecutive physics steps in which the ground ray missed; any hit resets it to 0.
	/// </summary>
	private int NotGroundedCount;
	public bool IsLeftWalled;
	public bool IsRightWalled;

	/// <summary>
	/// Captured in Start before the flip for a left-facing start; the turn states rebuild the yaw
	/// from this base on every step.
	/// </summary>
	public Quaternion originalRotation;
	
	public bool CanClimbLeft, CanClimbRight, CanClimbUpLeft, CanClimbUpRight;
	public bool CanHangRight, CanHangLeft, CanDropLeft, CanDropRight, CanFinishLevel;

	public bool GodMode;

	public bool CanGrabTreasure;
	public GameObject TreasureToGrab;
	public bool CanDrink;
	public GameObject BottleToDrink;

	/// <summary>
	/// Horizontal speed cap applied in MoveRight and MoveLeft after each push.
	/// </summary>
	private float MaxSpeed = 4.5f;
	/// <summary>
	/// Smallest horizontal speed a moving jump is raised to in Jump.
	/// </summary>
	public float ForceMinJumpSpeed = 3.0f;
	public float Acceleration = 20.0f;

	/// <summary>
	/// Distance to close toward the wall during Reach. It is set from a climb hit distance minus an
	/// offset just before entering Reach.
	/// </summary>
	private float ReachCorrection;
	
	/// <summary>
	/// Time.timeSinceLevelLoad at the last ChangeState; every timed state measures its elapsed time
	/// from this.
	/// </summary>
	private float LastStateChange;

	/// <summary>
	/// Filled by the extra distance raycast only when CanClimbUpLeft or CanClimbUpRight is set in
	/// CheckIfCanClimb.
	/// </summary>
	private RaycastHit hitInfoClimbUpLeft = new RaycastHit();
	private RaycastHit hitInfoClimbUpRight = new RaycastHit();
	private Vector3 ClimbCanHangVector, ClimbCanClimbVector, ClimbCanGoUp;
	private Vector3 ClimbCanGoUpLeft, ClimbCanReachUpLeft, ClimbDistanceLeft, ClimbCanGoUpRight, ClimbCanReachUpRight, ClimbDistanceRight;
	private RaycastHit hitInfoClimbLeft, hitInfoClimbRight;

	private Vector3 DropLeftVector, DropRightVector;
	public bool CanDrop;
	
	private Vector3 HangCanHangVector, HangCanClimbVector;
	private RaycastHit HangRaycastInfoLeft, HangRaycastInfoRight;

	public float SlowDownRate = 0.5f;
	public float JumpVelocity = 5.0f;
	public float JumpHorizontalBoost = 1.5f;
	/// <summary>
	/// Set by Jump. The Jump state measures its ground-sensing delay from this rather than from
	/// LastStateChange.
	/// </summary>
	private float LastJumpTime;
	/// <summary>
	/// Compared with the absolute vertical relative velocity of a floor collision. Kill is tested
	/// first, so above 13 the character dies and between 10 and 13 it is hurt.
	/// </summary>
	public float FallVelocityToKill = 13.0f;
	public float FallVecocityToHurt = 10.0f;
	/// <summary>
	/// With 3, two missed ground rays in a row still count as grounded and the third makes
	/// IsReallyGrounded false.
	/// </summary>
	public int ReallyGroundedThreshold = 3;
	/// <summary>
	/// Written by CheckIfIsGrounded; the Drop branch parents the character to the object this ray
	/// hit.
	/// </summary>
	private RaycastHit GroundedHitInfo;

	private Ray LeftWalledRay = new Ray();
	private Ray RightWalledRay = new Ray();

	public Texture2D GUI_HeartImage, GUI_CoinsImage;
	public GUISkin Skin;

	// OnScreen buttons
	public bool guiLeftButton;
	public bool guiRightButton;
	public bool guiUpButton;
	public bool guiDownButton;
	public Texture2D ImageLeft;
	public Texture2D ImageRight;
	public Texture2D ImageUp;
	public Texture2D ImageDown;

    // Input functions
    private bool isPressingDown()
    {
        // Each direction reads as pressed from either the keyboard arrow or the matching on-screen
        // button flag.
        return Input.GetKey(KeyCode.DownArrow) || guiDownButton;
    }

    private bool isPressingUp()
    {
        return Input.GetKey(KeyCode.UpArrow) || guiUpButton;
    }

    private bool isPressingLeft()
    {
        return Input.GetKey(KeyCode.LeftArrow) || guiLeftButton;
    }

    private bool isPressingRight()
    {
        return Input.GetKey(KeyCode.RightArrow) || guiRightButton;
    }

    /// <summary>
    /// On Android, hang counts as held at all times unless down is pressed. Elsewhere it needs a
    /// shift key or the on-screen up button. The Hang state releases as soon as this returns false.
    /// </summary>
    private bool isPressingHang()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            if (isPressingDown())
            {
                return false;
            }
            return true;
        }
        
        return Input.GetKey(KeyCode.RightShift) || Input.GetKey(KeyCode.LeftShift) || guiUpButton;
    }



    // GAMEPLAY FUNCTIONS
	// Use this for initialization
	void Start () {
		// SetAvatar runs first so that the Animator triggered by ChangeState in Restart already
		// carries the selected character's avatar.
		SetAvatar ();

		originalRotation = transform.rotation;
		
		// Facing left is shown as a 180 degree yaw from originalRotation, which matches the angles
		// the turn states use.
		if (CharacterDirection == DIRECTION.LEFT) {
			transform.Rotate(0, 180, 0);
		}
		
		Restart();
		
		// Starts unparented. Drop and Climb later parent the character to ground or ledge objects,
		// and Climb and Release clear the parent again.
		transform.parent = null;
		
		// The profile's level is read into GameManager first; the stored profile value is then set
		// to 1 and saved at once.
		GameManager.CurrentLevel=GameManager.ThePlayerProfile.CurrentLevel;
		GameManager.ThePlayerProfile.CurrentLevel = 1; // Hard setting the current level!
		GameManager.SaveProfile ();
	}

	void Restart() {
		Alive = true;
		Finished = false;
		ChangeState (CharacterState.Stand);		
	}

	/// <summary>
	/// Does nothing in GodMode. The Alive check turns repeat calls into no-ops. LevelFinished is
	/// scheduled through Invoke by its method name, two seconds later, so renaming that method
	/// breaks the call.
	/// </summary>
	public void Kill(string reason) {
		if (GodMode) {
			return;	
		}
		
		if (Alive) {
			GameplayLog.Write("Lost due to "+reason+"@ "+transform.position.x+","+transform.position.y);
			// Swaps in a new physics material on the collider once the character dies.
			GetComponent<Collider>().material = new PhysicMaterial("Sticky");
			GetAnimator().SetTrigger("Death");
			Alive = false;
			GameManager.PlayerEnergy=0;
			GameManager.LevelTime = Time.timeSinceLevelLoad;
			GameManager.Success = false;
			Invoke("LevelFinished", 2);
		}
	}


	/// <summary>
	/// Shared end point for death and for a finished level; the Finished flag limits it to one
	/// scene load.
	/// </summary>
	void LevelFinished() {
		if (!Finished) {
			Finished = true;
			FinishLevel ();
		}
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	public void FinishLevel() {
        // Additive loading keeps the current level scene loaded beneath the post-level scene.
        SceneManager.LoadScene("PostLevel", LoadSceneMode.Additive);
	}
	
	void FixedUpdate () {
		
		// Escape is checked before the Alive test, so it still calls Kill after death, where
		// Kill's own Alive check ignores it. In GodMode it has no effect.
		if (Input.GetKey (KeyCode.Escape)) {
			Kill ("Escape");
		}
		
		if (!Alive) {
			return;
		}
		
		if (Input.GetKey(KeyCode.K)) {
			// Clearing GodMode first lets K kill even when GodMode is on.
			GodMode = false;
			Kill("Suicide");	
			return;
		}
		
		// The order matters: CheckIfIsReallyGrounded reads the isGrounded value set on the line
		// before, and CheckIfCanDrop reads IsReallyGrounded.
		CheckIfIsGrounded();
		CheckIfIsReallyGrounded();
		CheckIfIsLeftWalled();
		CheckIfIsRightWalled();
		CheckIfCanClimb();
		CheckIfCanHang();
		CheckIfCanDrop();
		CheckIfCanDrink();
		CheckIfCanGetTreasure();
		CheckIfCanFinishLevel();
		
		// Used by Climb, Reach, Drop, Release and CantJump. The other timed states compute their
		// own elapsed time.
		float TimeInCurrentState = Time.timeSinceLevelLoad - LastStateChange;
		
		// The else-if chain sets priority: finish, treasure, drink, run or turn, reach for a
		// ledge, drop, jump in place, and slowing down when nothing is pressed. Up alone, with no
		// exit, treasure or ledge near, jumps in place.
		if (CurrentState == CharacterState.Stand) {
			if (IsReallyGrounded) {
				if (isPressingUp() && CanFinishLevel) {
					GameManager.LevelTime = Time.timeSinceLevelLoad;
					ChangeState(CharacterState.Finish);
				
				} else if (isPressingUp() && CanGrabTreasure) {
					if (TreasureToGrab.GetComponent<Treasure>().Open()) {
						// Useless, but maybe later there will be an animation
					}
				} else if (isPressingDown() && CanDrink) {
					// The character stands still for the drink.
					GetComponent<Rigidbody>().velocity = new Vector3(0, 0, 0);
					ChangeState(CharacterState.Drink);
				
				} else if (isPressingRight() && !IsRightWalled) {
					if (CharacterDirection == DIRECTION.RIGHT) {
						MoveRight();
						ChangeState(CharacterState.Run);
					} else {
						ChangeState(CharacterState.Turn);
					}
				} else if (isPressingLeft() && !IsLeftWalled) {
					if (CharacterDirection == DIRECTION.LEFT) {
						MoveLeft();
						ChangeState(CharacterState.Run);
					} else {
						ChangeState(CharacterState.Turn);
					}
				} else if (isPressingUp() && CanClimbLeft) {
					// Side ledges leave a 0.3 gap and overhead openings a 0.7 gap. For example, a
					// wall hit at 0.7 gives a ReachCorrection of 0.4 to move forward during Reach.
					ReachCorrection = hitInfoClimbLeft.distance - 0.3f;
					ChangeState (CharacterState.Reach);
				} else if (isPressingUp() && CanClimbRight) {
					ReachCorrection = hitInfoClimbRight.distance - 0.3f;
					ChangeState (CharacterState.Reach);
				} else if (isPressingUp() && CanClimbUpLeft) {
					ReachCorrection = hitInfoClimbUpLeft.distance - 0.7f;
					ChangeState (CharacterState.Reach);
				} else if (isPressingUp() && CanClimbUpRight ) {
					ReachCorrection = hitInfoClimbUpRight.distance - 0.7f;
					ChangeState (CharacterState.Reach);
				}
				
				else if (isPressingDown() && CanDrop) {
					// Parenting to the ground object makes the drop and the hang that follows move
					// with that object.
					transform.parent = GroundedHitInfo.transform;
					ChangeState ( CharacterState.Drop );
				}
				
				else if (isPressingUp()) {
					Jump(true);
					// CantJump, not Jump, follows an in-place jump; that state only watches for a
					// ledge to hang from or times out.
					ChangeState(CharacterState.CantJump);
				} else {
					SlowDown();
				}
			} else {
				ChangeState(CharacterState.Fall);
			}
		} else if (CurrentState == CharacterState.Drink) {
			// Drink timeline: before 1.5 s the bottle attaches to the hand bone once the hand is
			// within 0.3 of it. From 1.5 to 4.5 s it is reattached on every step. After 5 s the
			// bottle is destroyed, energy rises by one and the character stands.
			if (Time.timeSinceLevelLoad - LastStateChange > 5.0f) {
				ChangeState(CharacterState.Stand);
				Destroy(BottleToDrink);
				GameManager.PlayerEnergy++;

            } else if (Time.timeSinceLevelLoad - LastStateChange <= 4.5f) {
				if (Time.timeSinceLevelLoad - LastStateChange > 1.5f) {
						BottleToDrink.transform.parent = GameObject.Find("mixamorig:LeftHand").transform;
						BottleToDrink.transform.localPosition = new Vector3(0.0f, 0.17f, 0.077f);


				} else if (Mathf.Abs((BottleToDrink.transform.position-GameObject.Find("mixamorig:LeftHand").transform.position).magnitude) < 0.3f) {
					BottleToDrink.transform.parent = GameObject.Find("mixamorig:LeftHand").transform;
					BottleToDrink.transform.localPosition = new Vector3(0.0f, 0.17f, 0.077f);
				}
			}			
		
		} else if (CurrentState == CharacterState.Turn) {
			float TurnDuration = 0.25f;
			// Progress goes from 0 to 1 over 0.25 s, and Lerp clamps any overshoot. For example,
			// 0.125 s into a turn from facing right gives Progress 0.5 and a yaw of 90.
			// CharacterDirection keeps the old facing until Progress reaches 1.
			float Progress = (Time.timeSinceLevelLoad - LastStateChange) / TurnDuration;
			
			if (CharacterDirection == DIRECTION.LEFT) {
				float angle = Mathf.Lerp(180, 0, Progress);
				transform.rotation = originalRotation;
				transform.Rotate(0, angle, 0);
			} else if (CharacterDirection == DIRECTION.RIGHT) {
				float angle = Mathf.Lerp(0, 180, Progress);
				transform.rotation = originalRotation;
				transform.Rotate(0, angle, 0);
			} else {
				print("Character is neither facing left nor right, which means something strange happened!");
			}
			
			if (Progress >= 1) {
				CharacterDirection = (CharacterDirection == DIRECTION.LEFT) ? DIRECTION.RIGHT : DIRECTION.LEFT;
				ChangeState(CharacterState.Stand);
			}
		} else if (CurrentState == CharacterState.RunTurn) {
			float TurnDuration = 0.25f;
			// Same turn as the Turn state, but it resumes Run instead of Stand.
			float Progress = (Time.timeSinceLevelLoad - LastStateChange) / TurnDuration;
			
			if (CharacterDirection == DIRECTION.LEFT) {
				float angle = Mathf.Lerp(180, 0, Progress);
				transform.rotation = originalRotation;
				transform.Rotate(0, angle, 0);
			} else if (CharacterDirection == DIRECTION.RIGHT) {
				float angle = Mathf.Lerp(0, 180, Progress);
				transform.rotation = originalRotation;
				transform.Rotate(0, angle, 0);
			} else {
				print("Character is neither facing left nor right, which means something strange happened!");
			}
			
			if (Progress >= 1) {
				CharacterDirection = (CharacterDirection == DIRECTION.LEFT) ? DIRECTION.RIGHT : DIRECTION.LEFT;
				ChangeState(CharacterState.Run);
			}
		} else if (CurrentState == CharacterState.Run) {
			
			if (!IsReallyGrounded) {
				Vector3 v = GetComponent<Rigidbody>().velocity;
				// Leaving the ground while running halves the horizontal speed, for example 4.5 to
				// 2.25, before falling.
				GetComponent<Rigidbody>().velocity = new Vector3(v.x / 2, v.y, v.z);
				ChangeState(CharacterState.Fall);
			} else {
				if (isPressingRight()) {
					// Running into a wall reaches for the ledge if one is climbable on that side;
					// otherwise it crashes.
					if (IsRightWalled) {
						if (CanClimbRight) {
							ReachCorrection = hitInfoClimbRight.distance - 0.3f;
							ChangeState (CharacterState.Reach);
						} else {
							ChangeState(CharacterState.WallCrash);
						}
					} else if (isPressingUp()) {
						Jump(false);
						ChangeState(CharacterState.Jump);
					} else if (CharacterDirection == DIRECTION.RIGHT) {
						MoveRight();
					} else {
						ChangeState(CharacterState.RunTurn);
					}
				} else if (isPressingLeft()) {
					if (IsLeftWalled) {
						if (CanClimbLeft) {
							ReachCorrection = hitInfoClimbLeft.distance - 0.3f;
							ChangeState (CharacterState.Reach);
						} else {
							ChangeState(CharacterState.WallCrash);
						}
					} else if (isPressingUp()) {
						Jump(false);
						ChangeState(CharacterState.Jump);
					} else if (CharacterDirection == DIRECTION.LEFT) {
						MoveLeft();
					} else {
						ChangeState(CharacterState.RunTurn);
					}
				} else {
					ChangeState(CharacterState.Stand);
				}
			}
		} else if (CurrentState == CharacterState.Jump) {
			// For 0.3 s after Jump, the character does not look for ground, so it cannot land
			// again on the floor it just left.
			float DelayBetweenSensingGround = 0.3f;
			float TimeInJump = Time.timeSinceLevelLoad - LastJumpTime;
			
			// After a short while, character should start sensing the ground and landing over it
			if (TimeInJump > DelayBetweenSensingGround) {
				if (MoveInAir) {
					ChangeState(CharacterState.Fall);
				} else {			
					if (IsReallyGrounded) {
						ChangeState(CharacterState.Run);
					} else if (IsLeftWalled || IsRightWalled) {
						ChangeState(CharacterState.Fall);
					} else if (isPressingHang() && CanHangRight && CharacterDirection == DIRECTION.RIGHT) {
						HangRight();					
					} else if (isPressingHang() && CanHangLeft && CharacterDirection == DIRECTION.LEFT) {
						HangLeft();
					}
				}
			}
		} else if (CurrentState == CharacterState.Fall) {
			
			if (IsReallyGrounded) {
				ChangeState(CharacterState.Stand);
			
			} else if (MoveInAir) {
				if (isPressingRight()) {
					MoveRight();
				} else if (isPressingLeft()) {
					MoveLeft();
				}
			} else if (isPressingHang() && CanHangRight) {
				HangRight();
			} else if (isPressingHang() && CanHangLeft) {
				HangLeft();
			} else {
				// Zeroes any upward speed on each step the fall goes on.
				BreakJump();
			}
				
			
		} else if (CurrentState == CharacterState.WallCrash) {
			
			// For one second, the crash animation's root motion moves the character instead of
			// physics.
			GetAnimator().applyRootMotion = true;
			if (Time.timeSinceLevelLoad - LastStateChange > 1) {
				GetAnimator().applyRootMotion = false;
				ChangeState(CharacterState.Stand);
			}	
			
			
		} else if (CurrentState == CharacterState.Hang) {
			// Hanging uses root motion and the slim collider. Up, or forward toward the ledge,
			// starts Climb. Holding hang keeps the character pressed to the wall. Anything else
			// releases.
			GetAnimator().applyRootMotion = true;
			MakeSlimCharacter();
			
			if ( (isPressingUp() && CharacterDirection == DIRECTION.RIGHT && CanHangRight) ||
			    (isPressingUp() && CharacterDirection == DIRECTION.LEFT && CanHangLeft) ||
			    (isPressingRight() && CharacterDirection == DIRECTION.RIGHT && CanHangRight) ||
			    (isPressingLeft() && CharacterDirection == DIRECTION.LEFT && CanHangLeft)) {
				
				// Physics is switched back on for the climb, and the character is parented to the
				// ledge object the hang ray hit.
				GetComponent<Rigidbody>().isKinematic = false;
				GetComponent<Rigidbody>().useGravity = true;
				ChangeState (CharacterState.Climb);
				
				if (CharacterDirection == DIRECTION.RIGHT) {
					transform.parent = HangRaycastInfoRight.transform;
				} else if (CharacterDirection == DIRECTION.LEFT) {
					transform.parent = HangRaycastInfoLeft.transform;
				} else {
					Debug.LogError("Where the hell is the character facing");
				}
				
			} else if ( isPressingHang() && (CanHangRight && CharacterDirection == DIRECTION.RIGHT || CanHangLeft && CharacterDirection == DIRECTION.LEFT) ) {
				if (CharacterDirection == DIRECTION.LEFT) {
					// Moves the hit distance along local z and then back 0.1, which settles 0.1
					// from the wall. For example, a hit at 0.35 moves 0.25 forward, and the next
					// step's hit at 0.1 moves nothing.
					GetComponent<Rigidbody>().transform.Translate(0, 0, HangRaycastInfoLeft.distance);
					GetComponent<Rigidbody>().transform.Translate(0, 0, -0.1f);
				} else if (CharacterDirection == DIRECTION.RIGHT) {
					GetComponent<Rigidbody>().transform.Translate(0, 0, HangRaycastInfoRight.distance);
					GetComponent<Rigidbody>().transform.Translate(0, 0, -0.1f);
				} else {
					Debug.LogError("Where the hell is the character facing?");
				}
					
			} else { // Release! Release! Release!
				MakeNormalCharacter();
				// Releasing restores the normal collider, gravity and physics-driven motion before
				// the Release state.
				GetComponent<Rigidbody>().isKinematic = false;
				GetComponent<Rigidbody>().useGravity = true;
				GetAnimator().applyRootMotion = false;
				ChangeState(CharacterState.Release);
			}
		} else if (CurrentState == CharacterState.Climb) {
			// After 2.35 s the climb animation is treated as done: the character takes its normal
			// radius again, steps 0.1 forward onto the ledge and is unparented.
			if (TimeInCurrentState > 2.35f) {
				GetAnimator().applyRootMotion = false;
				MakeNormalCharacter();
				ChangeState(CharacterState.Stand);
				GetComponent<Rigidbody>().transform.Translate(0, 0, 0.1f);
				transform.parent = null;
			}

		} else if (CurrentState == CharacterState.Reach) {
			// For the first 0.45 s, each step lifts the character 0.04 and moves it
			// ReachCorrection times deltaTime over 0.45 forward, which adds up to about
			// ReachCorrection. For example, 0.4 with a 0.02 s step moves about 0.018 per step.
			// Hang follows after 0.7 s.
			GetAnimator().applyRootMotion = true;
			
			if (TimeInCurrentState > 0.70f) {
				ChangeState(CharacterState.Hang);
			} else {
				float AnimEnd = 0.45f;
				if (TimeInCurrentState < AnimEnd) {
					GetComponent<Rigidbody>().transform.Translate(0.0f, 0.04f, 0);
					GetComponent<Rigidbody>().transform.Translate(0, 0, ReachCorrection*Time.deltaTime/AnimEnd);  // Convert to time
				}
				MakeSlimCharacter();
			}
		} else if (CurrentState == CharacterState.Drop) {
			MakeSlimCharacter();	
			GetAnimator().applyRootMotion = true;
			// The drop animation runs 2.45 s on root motion before the character hangs from the
			// edge it dropped over.
			if (TimeInCurrentState > 2.45) {
				ChangeState(CharacterState.Hang);
			}
		} else if (CurrentState == CharacterState.Release) {
			// Steps 0.02 forward along local z on each step for 0.8 s after letting go, then
			// stands.
			transform.parent = null;
			
			if (TimeInCurrentState > 0.8f) {
				ChangeState(CharacterState.Stand);
			} else {
				GetComponent<Rigidbody>().transform.Translate(0.0f, 0.0f, 0.02f);
			}
		} else if (CurrentState == CharacterState.CantJump) {
			// Damn! A double jump! Let's see if that worked
			if (CanHangRight && CharacterDirection == DIRECTION.RIGHT) {
				ChangeState(CharacterState.Hang);
			} else if (CanHangLeft && CharacterDirection == DIRECTION.LEFT) {
				ChangeState(CharacterState.Hang);
			} else if (TimeInCurrentState > 0.9f) {
				ChangeState(CharacterState.Stand);
			}
		} else if (CurrentState == CharacterState.Finish) {
			// Stops the camera following and walks the character along world +z at 0.055 per step.
			// The Run trigger is set on each step, and the character turns 5 degrees per step
			// while the rotation quaternion's y component is positive.
			Camera.main.GetComponent<CameraSideFollow>().Active = false;
			GetComponent<Rigidbody>().transform.Translate(0.0f, 0.0f, 0.055f, Space.World);
			GetAnimator().SetTrigger("Run");
			if (CharacterDirection == DIRECTION.LEFT) {
				if (transform.rotation.y > 0) {
					transform.Rotate(0, 5, 0);
				}
				
			} else if (CharacterDirection == DIRECTION.RIGHT) {
				if (transform.rotation.y > 0) {
					transform.Rotate(0, -5, 0);
				}
			}
				
			// Passing z 10 marks success and ends the level through the same guarded path as
			// death.
			if (transform.position.z > 10.0f) {
				GameManager.Success = true;
				LevelFinished();
			}
			
		} else {
			print("Character in an unknown state");
		}
	}

	/// <summary>
	/// The level can be finished when a 3 unit ray from 1 unit above the character's position, cast
	/// along +z, hits nothing.
	/// </summary>
	void CheckIfCanFinishLevel() {
		CanFinishLevel = false;
		Vector3 AtHead = transform.position + new Vector3(0.0f, 1.0f, 0.0f);
		if (!Physics.Raycast(AtHead, Vector3.forward, 3.0f)) {
			CanFinishLevel = true;
		}		
	}
	
	/// <summary>
	/// Picks the first tagged treasure whose squared distance is under 0.5, which means a distance
	/// under about 0.71. The tag search runs on every physics step.
	/// </summary>
	void CheckIfCanGetTreasure() {
		GameObject[] T = GameObject.FindGameObjectsWithTag("Treasure");
		CanGrabTreasure = false;
		foreach (GameObject g in T) {
			float d = (g.transform.position - transform.position).sqrMagnitude;
			d = Mathf.Abs(d);
			if (d < 0.5f) {
				CanGrabTreasure = true;
				TreasureToGrab = g;
				break;
			}
		}
	}
	
	/// <summary>
	/// Only the horizontal x gap counts, so a bottle at any height within 0.5 in x can be drunk;
	/// the first match wins.
	/// </summary>
	void CheckIfCanDrink() {
		CanDrink = false;
		GameObject[] Bts = GameObject.FindGameObjectsWithTag("Bottle");
		foreach (GameObject g in Bts) {
			float x = g.transform.position.x - transform.position.x;
			x = Mathf.Abs(x);
			if (x < 0.5f) {
				CanDrink = true;
				BottleToDrink = g;
				break;
			}
		}
	}	
	
	
	void HangLeft() {
		float DistanceFromTheWall = 0.35f;
		// Moves the character so it sits 0.35 from the wall. A hit at 0.6 gives a correction of
		// -0.25, a step of 0.25 toward the wall along local +z, the way the character faces.
		float Correction = DistanceFromTheWall - HangRaycastInfoLeft.distance;
		GetComponent<Rigidbody>().transform.Translate(0, 0, -Correction);
		// A kinematic body with no gravity holds the character still while hanging; the Climb and
		// release paths restore both.
		GetComponent<Rigidbody>().isKinematic = true;
		GetComponent<Rigidbody>().useGravity = false;
		ChangeState(CharacterState.Hang);		
	}
	
	/// <summary>
	/// Mirror of HangLeft using the right-hand hit. For example, a hit at 0.5 gives a correction of
	/// -0.15, which moves the character 0.15 toward the wall.
	/// </summary>
	void HangRight() {
		float DistanceFromTheWall = 0.35f;
		float Correction = DistanceFromTheWall - HangRaycastInfoRight.distance;
		GetComponent<Rigidbody>().transform.Translate(0, 0, -Correction);
		GetComponent<Rigidbody>().isKinematic = true;
		GetComponent<Rigidbody>().useGravity = false;
		ChangeState(CharacterState.Hang);
	}	


	/// <summary>
	/// Calling ChangeState again with the current state still restarts its timer and its trigger.
	/// </summary>
	public void ChangeState(CharacterState newState) {
		CurrentState = newState;
		LastStateChange = Time.timeSinceLevelLoad;

		// First reset all triggers
		foreach (string s in System.Enum.GetNames(typeof(CharacterState))) {
            GetAnimator().ResetTrigger(s);
        }
				
		GetAnimator().SetTrigger(CurrentState.ToString());
    }
	
	
	void MakeSlimCharacter() {
		// The 0.05 radius lets the body pass close to walls during reach, hang and drop;
		// MakeNormalCharacter restores 0.25.
		GetComponent<CapsuleCollider>().radius = 0.05f;
	}
	
	void MakeNormalCharacter() {
		GetComponent<CapsuleCollider>().radius = 0.25f;
	}
	


	/// <summary>
	/// Only while really grounded: a 0.2 ray is cast down from 0.35 behind the facing direction,
	/// left when facing right and right when facing left. A miss means an edge behind the character
	/// to drop over.
	/// </summary>
	void CheckIfCanDrop() {
		float MAX_HEIGHT_TO_DROP = 0.2f;
		CanDrop = false;

		if (!IsReallyGrounded) {
			return;
		}
		
		DropLeftVector = transform.position + new Vector3(-0.35f, 0.0f, 0.0f);
		DropRightVector = transform.position + new Vector3(0.35f, 0.0f, 0.0f);
		Debug.DrawRay(DropLeftVector, Vector3.down, Color.yellow);
		Debug.DrawRay(DropRightVector, Vector3.down, Color.yellow);
		
		if (Physics.Raycast(DropLeftVector, Vector3.down, MAX_HEIGHT_TO_DROP) == false && CharacterDirection == DIRECTION.RIGHT ) {
			CanDrop = true;
		}
		if (Physics.Raycast(DropRightVector, Vector3.down, MAX_HEIGHT_TO_DROP) == false && CharacterDirection == DIRECTION.LEFT ) {
			CanDrop = true;
		}
	}
	

	/// <summary>
	/// Side climb needs a wall hit at height 2.9 within 0.8, open space at 3.1, and no ceiling
	/// within 0.5 above 2.6, which means a wall top between 2.9 and 3.1. Up climb needs a ceiling
	/// above 2.6 with open space 0.4 behind the facing side.
	/// </summary>
	void CheckIfCanClimb() {
		ClimbCanHangVector = transform.position + new Vector3(0.0f, 2.9f, 0.0f);
		ClimbCanClimbVector = transform.position + new Vector3(0.0f, 3.1f, 0.0f);
		ClimbCanGoUp = transform.position + new Vector3(0.0f, 2.6f, 0.0f);
		
		float CandleDistanceFromCharacter = 0.4f;
		float CheckAngleHeight = 3.1f;
		
		ClimbCanGoUpLeft = transform.position + new Vector3(-CandleDistanceFromCharacter, 2.6f, 0.0f);
		ClimbCanReachUpLeft = transform.position + new Vector3(-CandleDistanceFromCharacter, CheckAngleHeight, 0.0f);
		ClimbDistanceLeft = transform.position + new Vector3(-CandleDistanceFromCharacter, 2.9f, 0.0f);
		
		ClimbCanGoUpRight = transform.position + new Vector3(CandleDistanceFromCharacter, 2.6f, 0.0f);
		ClimbCanReachUpRight = transform.position + new Vector3(CandleDistanceFromCharacter, CheckAngleHeight, 0.0f);
		ClimbDistanceRight = transform.position + new Vector3(CandleDistanceFromCharacter, 2.9f, 0.0f);
		
		float ClimbMaxDistance = 0.8f;
		float ClimbCornerDistance = 0.5f;
		if (Physics.Raycast(ClimbCanHangVector, Vector3.left, out hitInfoClimbLeft, ClimbMaxDistance) && !Physics.Raycast(ClimbCanClimbVector, Vector3.left, ClimbMaxDistance) && !Physics.Raycast(ClimbCanGoUp, Vector3.up, ClimbCornerDistance) && CharacterDirection == DIRECTION.LEFT) {
			CanClimbLeft = true;
		} else {
			CanClimbLeft = false;
		}
		if (Physics.Raycast(ClimbCanHangVector, Vector3.right, out hitInfoClimbRight, ClimbMaxDistance) && !Physics.Raycast(ClimbCanClimbVector, Vector3.right, ClimbMaxDistance) && !Physics.Raycast(ClimbCanGoUp, Vector3.up, ClimbCornerDistance) && CharacterDirection == DIRECTION.RIGHT) {		
			CanClimbRight = true;
		} else {
			CanClimbRight = false;
		}
		
		// Facing right, this needs a ceiling over the head, no ceiling over the point 0.4 to the
		// left, and a clear rightward ray at 3.1 from that point. The 2.9 ray then measures the
		// distance used for ReachCorrection.
		if (Physics.Raycast(ClimbCanGoUp, Vector3.up, ClimbCornerDistance) && !Physics.Raycast(ClimbCanGoUpLeft, Vector3.up, ClimbCornerDistance) && !Physics.Raycast(ClimbCanReachUpLeft, Vector3.right, ClimbMaxDistance) && CharacterDirection == DIRECTION.RIGHT) {
			CanClimbUpLeft = true;
			Physics.Raycast(ClimbDistanceLeft, Vector3.right, out hitInfoClimbUpLeft, ClimbCornerDistance);
		} else {
			CanClimbUpLeft = false;
		}
		
		if (Physics.Raycast(ClimbCanGoUp, Vector3.up, ClimbCornerDistance) && !Physics.Raycast(ClimbCanGoUpRight , Vector3.up, ClimbCornerDistance) && !Physics.Raycast(ClimbCanReachUpRight, Vector3.left, ClimbMaxDistance) && CharacterDirection == DIRECTION.LEFT) {
			Physics.Raycast(ClimbDistanceRight , Vector3.left, out hitInfoClimbUpRight, ClimbCornerDistance);
			CanClimbUpRight = true;
		} else {
			CanClimbUpRight = false;
		}

	}
	
	/// <summary>
	/// Same two-ray ledge test as the side climb, at hand height. A hit at 1.15 within 0.8 with a
	/// clear ray at 1.35 marks a hangable edge on the facing side.
	/// </summary>
	void CheckIfCanHang() {
		float MaxDistance = 0.8f;
		HangCanHangVector = transform.position + new Vector3(0.0f, 1.15f, 0.0f);
		HangCanClimbVector = transform.position + new Vector3(0.0f, 1.35f, 0.0f);
		
		Debug.DrawLine(HangCanHangVector, HangCanHangVector + new Vector3(MaxDistance, 0.0f, 0.0f), Color.magenta);
		Debug.DrawLine(HangCanClimbVector, HangCanClimbVector + new Vector3(MaxDistance, 0.0f, 0.0f), Color.cyan);
		Debug.DrawLine(HangCanHangVector, HangCanHangVector - new Vector3(MaxDistance, 0.0f, 0.0f), Color.magenta);
		Debug.DrawLine(HangCanClimbVector, HangCanClimbVector - new Vector3(MaxDistance, 0.0f, 0.0f), Color.cyan);
		
		if (Physics.Raycast(HangCanHangVector, Vector3.right, out HangRaycastInfoRight, MaxDistance) && !Physics.Raycast(HangCanClimbVector, Vector3.right, MaxDistance) && CharacterDirection == DIRECTION.RIGHT) {
			CanHangRight = true;
		} else {
			CanHangRight = false;
		}
		if (Physics.Raycast(HangCanHangVector, Vector3.left, out HangRaycastInfoLeft, MaxDistance) && !Physics.Raycast(HangCanClimbVector, Vector3.left, MaxDistance) && CharacterDirection == DIRECTION.LEFT) {
			CanHangLeft = true;
		} else {
			CanHangLeft = false;
		}
	}


	/// <summary>
	/// Sets vy to JumpVelocity and multiplies vx by JumpHorizontalBoost, then raises any real
	/// horizontal speed to ForceMinJumpSpeed. For example, vx 1.0 becomes 1.5 and is then raised to
	/// 3.0. An in-place jump gives vx 0 and vy 5.5.
	/// </summary>
	void Jump(bool SameSpot) {
		LastJumpTime = Time.timeSinceLevelLoad;
		Vector3 v = GetComponent<Rigidbody>().velocity;
		
		v.y = JumpVelocity;
		v.x *= JumpHorizontalBoost;
		
		if (SameSpot) {
			v.x = 0.0f;
			v.y *= 1.1f;
		}
		
		// The 0.0001 dead zone leaves a near-zero vx alone instead of pushing it to full speed in
		// an arbitrary direction.
		if (v.x > 0.0001f) {
			if (v.x < ForceMinJumpSpeed) {
				v.x = ForceMinJumpSpeed;
			}
			
		} else if (v.x < -0.0001f) {
			if (-v.x < ForceMinJumpSpeed) {
				v.x = -ForceMinJumpSpeed;
			}
		}
		
		GetComponent<Rigidbody>().velocity = v;
	}
	
	void BreakJump() {
		// Force character to Fall

		if (GetComponent<Rigidbody>().velocity.y > 0) {
			Vector3 v = GetComponent<Rigidbody>().velocity;
			v.y = 0;
			GetComponent<Rigidbody>().velocity = v;
		}
	}
	
	
	void MoveRight() {
		// Only the rightward speed is clamped, so a leftward velocity is left alone while the
		// force pushes right.
		GetComponent<Rigidbody>().AddForce(Acceleration, 0, 0);
		Vector3 v = GetComponent<Rigidbody>().velocity;
		v.x = (v.x > MaxSpeed) ? MaxSpeed : v.x;
		GetComponent<Rigidbody>().velocity = v;
	}
	
	void MoveLeft() {
		// Mirror of MoveRight: only the leftward speed is clamped to -MaxSpeed.
		GetComponent<Rigidbody>().AddForce(-Acceleration, 0, 0);
		Vector3 v = GetComponent<Rigidbody>().velocity;
		v.x = (v.x < -MaxSpeed) ? -MaxSpeed : v.x;
		GetComponent<Rigidbody>().velocity = v;
	}
	
	void SlowDown() {
		Vector3 v = GetComponent<Rigidbody>().velocity;
		// Applied on each idle step, so 4 becomes 2, then 1, then 0.5.
		v.x = v.x * SlowDownRate;
		GetComponent<Rigidbody>().velocity = v;
	}
	
	void CheckIfIsGrounded() {
		// The 0.06 ray runs along the character's local down, so the ground test follows the
		// character's own orientation.
		Vector3 fwd = transform.TransformDirection(Vector3.down);
		Debug.DrawRay(transform.position, fwd, Color.magenta);
		if (Physics.Raycast(transform.position, fwd, out GroundedHitInfo, 0.06f))
			isGrounded = true;
		else
			isGrounded = false;
	}
	
	void CheckIfIsReallyGrounded() {
		// For example, with a threshold of 3, misses give counts of 1, 2 and 3, and
		// IsReallyGrounded turns false only at the third.
		if (isGrounded) {
			NotGroundedCount = 0;
		} else {
			NotGroundedCount ++;
		}
		
		if (NotGroundedCount >= ReallyGroundedThreshold) {
			IsReallyGrounded = false;
		} else {
			IsReallyGrounded = true;
		}
	}
	
	void CheckIfIsLeftWalled() {
		// The rays start 0.05 to each side and 0.2 above the position and reach 0.3, so walls are
		// sensed within about 0.35 of the centre.
		LeftWalledRay = new Ray(transform.position + new Vector3(-0.05f, 0.2f, 0), Vector3.left);
		Debug.DrawRay(LeftWalledRay.origin, LeftWalledRay.direction, Color.red);
		if (Physics.Raycast(LeftWalledRay, 0.3f)) {
			IsLeftWalled = true;
		} else {
			IsLeftWalled = false;
		}
	}
	
	void CheckIfIsRightWalled() {
		RightWalledRay = new Ray(transform.position + new Vector3(0.05f, 0.2f, 0), Vector3.right);
		Debug.DrawRay(RightWalledRay.origin, RightWalledRay.direction, Color.blue);
		if (Physics.Raycast(RightWalledRay, 0.3f)) {
			IsRightWalled = true;
		} else {
			IsRightWalled = false;
		}
	}
	

	
	/// <summary>
	/// The bounds are inclusive, so a point on an edge of the rectangle counts as inside.
	/// </summary>
	bool PointInsideRectangle(Vector2 point, Rect rectangle) {
		if (point.x < rectangle.xMin || point.x > rectangle.xMax) {
			return false;
		}
		if (point.y < rectangle.yMin || point.y > rectangle.yMax) {
			return false;
		} 
		return true;
	}
	
	void OnDrawGizmos() {
	}
	
	void OnCollisionEnter(Collision collision) {
		// Only colliders whose names start with floor are judged by their vertical impact speed.
		// Above 1 but below the hurt speed, the tiles in the landed row are shaken.
		if (collision.collider.name.StartsWith("floor")) {
			if (Mathf.Abs(collision.relativeVelocity.y) > FallVelocityToKill) {
				Kill("High fall");
			} else if (Mathf.Abs(collision.relativeVelocity.y) > FallVecocityToHurt) {
				print("Ouch. It hurts a little. "+collision.collider.name + " " + collision.transform.parent.name);
				Hurt();
			} else if (Mathf.Abs(collision.relativeVelocity.y) > 1.0f) {
				ShakeTiles(collision.transform.parent.name);
			}
		}
	}
	
	public void Blood() {
		// Loads the prefab from Resources on each call and spawns it at the character's position
		// with no rotation.
		GameObject bloodPrefab = (GameObject)Resources.Load ("Particles/Blood/Blood", typeof(GameObject));

		Instantiate (bloodPrefab, this.transform.position, Quaternion.identity);
	}
	
	public void Hurt() {
		// Each hurt costs one energy, and at zero or below the character dies through Kill.
		GameManager.PlayerEnergy --;
		if (GameManager.PlayerEnergy <= 0) {
			Kill ("No more energy");
		}
	}
	
	/// <summary>
	/// The parent name is parsed as x_y, for example 4_2 gives cell (4, 2). If that cell is
	/// Landable, each connected Landable cell to the right and then to the left that ends in
	/// Breakable is shaken, and the two direct neighbours also break. Each walk stops at the first
	/// cell that is not Landable or at an exception, which the inner catch logs; a bad name is
	/// logged by the outer catch.
	/// </summary>
	void ShakeTiles(string s) {
		try {
			int IndexOfUnderscore = s.IndexOf('_');
			
			int x = int.Parse(s.Substring(0, IndexOfUnderscore));
			int y = int.Parse(s.Substring(IndexOfUnderscore+1));
		
			if (GameManager.LoadedLevel.Cells[x, y].Name.Contains("Landable")) {
				int xToCheck = x + 1;
				try {
					while (GameManager.LoadedLevel.Cells[xToCheck, y].Name.Contains("Landable")) {
						if (GameManager.LoadedLevel.Cells[xToCheck, y].Name.EndsWith("Breakable")) {
							GameObject.Find(xToCheck+"_"+y).GetComponentInChildren<BreakableFloor>().Shake();
							if (xToCheck == x + 1 || xToCheck == x - 1) {
								GameObject.Find(xToCheck+"_"+y).GetComponentInChildren<BreakableFloor>().BreakFloor();
							}

						}
						xToCheck++;
					}
				} catch {
					Debug.LogWarning("Error propagating. Probably out of bounds!");
				}

				xToCheck = x - 1;
				try {
					while (GameManager.LoadedLevel.Cells[xToCheck, y].Name.Contains("Landable")) {
						if (GameManager.LoadedLevel.Cells[xToCheck, y].Name.EndsWith("Breakable")) {
							GameObject.Find(xToCheck+"_"+y).GetComponentInChildren<BreakableFloor>().Shake();
							if (xToCheck == x + 1 || xToCheck == x - 1) {
								GameObject.Find(xToCheck+"_"+y).GetComponentInChildren<BreakableFloor>().BreakFloor();
							}						
						}
						xToCheck--;
					}
				} catch {
					Debug.LogWarning("Error propagating. Probably out of bounds!");
				}
			}
		} catch {
			print("Error propagating tile shaking. S = "+s);
		}
	}

    Animator GetAnimator()
    {
        // Returns the first Animator found on this object or its active children.
        return GetComponentInChildren<Animator>(false);
    }


    /// <summary>
    /// Activates only the direct child whose name matches the profile's selected character and
    /// hides the other direct children. The active child's Animator is then disabled and its avatar
    /// copied to this object's Animator, which drives the model from then on.
    /// </summary>
    void SetAvatar() {
		foreach (Animator an in GetComponentsInChildren<Animator>(true)) {
			if (an.transform.parent == transform) {
				if (an.transform.name.Equals(GameManager.ThePlayerProfile.SelectedCharacter)) {
					an.gameObject.SetActive(true);
					Debug.LogWarning("Show "+an.gameObject.name);
				} else {
					an.gameObject.SetActive(false);
					Debug.LogWarning("Hide "+an.gameObject.name);
				}
			}
		}
		// Also, set inner avatar to the correct reference
		foreach (Animator an in GetComponentsInChildren<Animator>(false)) {
			if (an.transform.parent == transform) {
				an.enabled = false;
				GetComponent<Animator>().avatar = an.avatar;
			}
		}
	}

}
