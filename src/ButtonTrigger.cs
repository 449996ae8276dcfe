/*
 * A pressure button. While a Character stays in the trigger, the button sinks, held no more than
 * 0.05 below its start height. Once released, it rises back at one unit per second. On entry it
 * runs each complete ButtonAction: it finds the GameObject named "X_Y" and opens or closes every
 * Gate beneath it.
 */
using UnityEngine;
using System.Collections.Generic;

public class ButtonTrigger : MonoBehaviour {

    float OriginalPosition;
    bool Locked;

    public List<ButtonAction>   Actions;

	// Use this for initialization
	void Start () {
        OriginalPosition = transform.position.y;

        Locked = false;
	}
	
	// Update is called once per frame
	void Update () {
        if (!Locked)
        {
            // Rising stops once the button is at or above its start height, so it can overshoot by
            // up to one frame's step.
            if (GetComponent<Rigidbody>().transform.position.y < OriginalPosition)
            {
                GetComponent<Rigidbody>().transform.Translate(0f, Time.deltaTime, 0f);
            }
        }
	}

    void OnTriggerEnter(Collider other)
    {
        if (other.tag != "Character")
            return;

        foreach (ButtonAction action in Actions)
        {
            // Actions with any empty field are skipped.
            if (action.ActionType == string.Empty || action.ActionX == string.Empty || action.ActionY == string.Empty)
                continue;

            // Blocks are found by name, e.g. X "3" and Y "7" look up "3_7".
            GameObject goBlock = GameObject.Find(action.ActionX + "_" + action.ActionY);

            if (goBlock == null)
                continue;

            Gate[] gates = goBlock.GetComponentsInChildren<Gate>();
            foreach (Gate g in gates)
            {
                if (g == null)
                    return;

                if (action.ActionType == "O")
                    g.Open();

                if(action.ActionType == "C")
                    g.Close();
            }
        }

        
    }

    void OnTriggerExit(Collider other)
    {
        if(other.tag == "Character")
        {
            Locked = false;
        }
    }

    void OnTriggerStay(Collider other)
    {
        if (other.tag == "Character")
        {
            // Locked keeps Update from raising the button while it is pressed.
            Locked = true;
            GetComponent<Rigidbody>().transform.Translate(0f, -Time.deltaTime, 0f);

            // Example: start 1.0, button pushed to 0.93 gives thresh 0.07, so it is lifted 0.02
            // back to 0.95.
            float thresh = OriginalPosition - GetComponent<Rigidbody>().transform.position.y;
            if (thresh > 0.05f)
            {
                GetComponent<Rigidbody>().transform.Translate(0f, thresh - 0.05f, 0f);
            }
        }
    }
}
