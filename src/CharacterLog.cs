/*
 * Logs the player's session to GameplayLog. At start it switches the log to string mode, clears
 * it, and writes a header plus each wood floor's displacement string. Every physics step it
 * samples the position at most every 0.1 s, and it tracks jumps by comparing the previous step's
 * airborne state with the current one. On landing it writes the take-off and landing points and
 * the state of every moving platform. OnDrawGizmos draws the sampled path and the latest jump's
 * trajectory.
 */
using UnityEngine;
using System.Collections.Generic;

public class CharacterLog : MonoBehaviour {

    private bool        JumpIsInAir;
    private bool        JumpWasInAir;
    
    private GameObject  PlayerGameObject;
    private CharacterMovement PlayerCharacterMovement;

    private float       LastMovementUpdate;
    
    /// <summary>
    /// The jump coordinates stay at -1 until the first grounded step sets them.
    /// </summary>
    private float       JumpX1 = -1;
    private float       JumpY1 = -1;

    private float       JumpX2 = -1;
    private float       JumpY2 = -1;

    private List<Vector3>   JumpTrajectory  = new List<Vector3>();
    private List<Vector3>   AllMovement     = new List<Vector3>();

    // Use this for initialization
	void Start ()
    {
        PlayerGameObject            = gameObject;
        PlayerCharacterMovement     = PlayerGameObject.GetComponent<CharacterMovement>();

        GameplayLog.CurrentLogMode  = GameplayLog.LogMode.STRING;
        GameplayLog.Clear();
        GameplayLog.Write("SessionStarted 1.0");

        // GameObject.Find returns null if no object is named LevelBlocks, which would throw here.
        InitWoodFloor[] wfList = GameObject.Find("LevelBlocks").GetComponentsInChildren<InitWoodFloor>();

        foreach (InitWoodFloor wf in wfList)
        {
            GameplayLog.Write(wf.ToDisplacementString());
        }
	}
	
	// Update is called once per frame
	void FixedUpdate ()
    {
        if (Time.timeSinceLevelLoad > LastMovementUpdate + 0.1f)
        {
            LastMovementUpdate = Time.timeSinceLevelLoad;
            AllMovement.Add(transform.position);
        }

        JumpWasInAir    = JumpIsInAir;
        // Airborne is taken from IsReallyGrounded, while the take-off check below also requires
        // isGrounded.
        JumpIsInAir     = !PlayerCharacterMovement.IsReallyGrounded;

        //
        // First grounded
        //
        if (!JumpWasInAir && !JumpIsInAir && PlayerCharacterMovement.isGrounded)
        {
            // Updated on every grounded step, so these hold the last ground position before the
            // player leaves it.
            JumpX1      = transform.position.x;
            JumpY1      = transform.position.y;
        }

        //
        // In the air
        //
        if(JumpIsInAir)
        {
            if(!JumpWasInAir)
            {
                JumpTrajectory.Clear();
                // Each new trajectory starts at the take-off point, not at the first airborne
                // position.
                JumpTrajectory.Add(new Vector3(JumpX1, JumpY1, transform.position.z));
            }
            JumpTrajectory.Add(transform.position);
        }

        //
        // Again grounded
        //
        if(JumpWasInAir && !JumpIsInAir)
        {
            JumpX2      = transform.position.x;
            JumpY2      = transform.position.y;
            

            GameplayLog.Write("Jump " + JumpX1 + " " + JumpY1 + " " + JumpX2 + " " + JumpY2);

            // Platforms are looked up again at every landing, so their logged state matches the
            // moment of landing.
            MovingPlatformBehaviour[] platList = GameObject.Find("LevelBlocks").GetComponentsInChildren<MovingPlatformBehaviour>();

            foreach (MovingPlatformBehaviour plat in platList)
            {
                GameplayLog.Write(plat.MovingPlatformLogInfo());
            }
        }
	}

    void OnDrawGizmos()
    {
        // Starting at 1 draws one segment per consecutive pair; fewer than two points draw
        // nothing.
        for (int i = 1; i < AllMovement.Count; i++)
        {
            Gizmos.DrawLine(AllMovement[i - 1], AllMovement[i]);
        }

        for (int i = 1; i < JumpTrajectory.Count; i++)
        {
            Gizmos.DrawLine(JumpTrajectory[i - 1], JumpTrajectory[i]);
        }
    }

}
