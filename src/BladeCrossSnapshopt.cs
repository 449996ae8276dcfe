/*
 * Records how the player crosses a blade trap and writes one comma-separated line per crossing to
 * GameplayLog. On a live entry it stores the time, the phase within the blade's period and X. On a
 * live exit, or on dying while still inside, it fills the exit fields and writes the line. Entered
 * gates both the exit and kill paths, so only crossings that began with a live entry are logged. A
 * kill clears Entered, so no exit line follows it.
 */
using UnityEngine;

public class BladeCrossSnapshopt : MonoBehaviour {

    BladeBehaviour Contraption;

    float TimeIn;
    float TimeOut;

    float Period;
    float TimeInPeriod;
    float TimeOutPeriod;

    bool Alive;
    float X1;
    float X2;

    bool Entered;

	// Use this for initialization
	void Start () {
        // The blade is looked up among the parent's children, so this trigger must share a parent
        // with its BladeBehaviour.
        Contraption = transform.parent.GetComponentInChildren<BladeBehaviour>();
        Entered = false;
	}

    void OnTriggerEnter(Collider other)
    {
        if (other.name != "PlayerCharacter")
            return;

        if (!other.GetComponent<CharacterMovement>().Alive)
            return;

        StoreIn(other.transform.position.x);
    }

    void OnTriggerStay(Collider other)
    {
        if (other.name != "PlayerCharacter")
            return;

        // This path runs only for a dead player, so a death is caught while the body still
        // overlaps the trigger.
        if (other.GetComponent<CharacterMovement>().Alive)
            return;

        if (!Entered)
            return;

        StoreKill(other.transform.position.x);
    }

    void OnTriggerExit(Collider other)
    {
        if (other.name != "PlayerCharacter")
            return;

        if (!other.GetComponent<CharacterMovement>().Alive)
            return;

        if (!Entered)
            return;

        TimeOut         = Time.timeSinceLevelLoad;
        TimeOutPeriod   = Time.timeSinceLevelLoad % Period;

        Alive           = true;
        X2              = other.transform.position.x;

        WriteInfo();
    }

    void WriteInfo()
    {
        string logLine = "BLADE (Period, TimeIn, TimeOut, TimeInPeriod, TimeOutPeriod, X1, X2, Alive)" +
                Period + ", " + TimeIn + ", " + TimeOut + ", " + TimeInPeriod + ", " + TimeOutPeriod + ", " + X1 + ", " + X2 + ", " + Alive.ToString();
        GameplayLog.Write(logLine);
    }

    void StoreKill(float x)
    {
        Alive           = false;
        // -1 marks the exit time and exit phase as absent for a crossing that ended in death.
        TimeOutPeriod   = -1;
        TimeOut         = -1;
        X2              = x;
        Entered         = false;

        WriteInfo();
    }

    void StoreIn(float x)
    {
        TimeIn          = Time.timeSinceLevelLoad;
        // Period is read at entry because each blade randomises its own period in Start.
        Period          = Contraption.periodTime;
        TimeInPeriod    = Time.timeSinceLevelLoad % Period;
        X1              = x;
        Entered         = true;
    }
}
