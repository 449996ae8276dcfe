/*
 * An abstract shop button for a levelled skill. Subclasses supply the current level and the cost
 * table. Each frame the button shows MAX and is disabled at the end of the table; otherwise it
 * shows the next level's cost and is enabled only if the profile has enough coins.
 */
using UnityEngine;
using UnityEngine.UI;

public abstract class BuySkill : MonoBehaviour {
    protected   Text    TheText;

    protected   int CurrentLevel;
    protected   int[] Costs;

	// Use this for initialization
	void Start () {
        TheText = GetComponentInChildren<Text>();
        GetMyVariables();
	}

    protected abstract void GetMyVariables();
	
	// Update is called once per frame
	void Update () {
        
        // Reread every frame, so a purchase changes the label on the next frame.
        GetMyVariables();

        if (CurrentLevel >= Costs.Length)
        {
            TheText.text    = "MAX";
            GetComponent<Button>().interactable = false;
        }
        else
        {
            TheText.text = Costs[CurrentLevel] + " coins";
            Debug.Log(GameManager.ThePlayerProfile.Coins);
            if (Costs[CurrentLevel] > GameManager.ThePlayerProfile.Coins)
            {
                GetComponent<Button>().interactable = false;
            }
            else
            {
                GetComponent<Button>().interactable = true;
            }
        }
	}
}
