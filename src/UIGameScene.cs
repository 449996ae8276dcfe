using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Control for the user interface of game scene
/// </summary>
public class UIGameScene : MonoBehaviour
{
    CharacterMovement TheCharacterMovementScript;
    
    /// <summary>
    /// Panel with all the hearts
    /// </summary>
    public GameObject HeartsPanel;
    
    /// <summary>
    /// Amount of money gathered in the game
    /// </summary>
    public Text CointText;
    
    Image[] AllHeartImages;

    // Use this for initialization
    void Start ()
    {
        // Needs an active object named PlayerCharacter with a CharacterMovement in the scene at
        // Start.
        TheCharacterMovementScript = GameObject.Find ("PlayerCharacter").GetComponent<CharacterMovement> ();
        
        // GetComponentsInChildren also returns an Image on the panel itself, which would then take
        // index 0.
        AllHeartImages = HeartsPanel.GetComponentsInChildren<Image> ();
    }
    
    // Update is called once per frame
    void Update ()
    {
        this.UpdateGUIInfo ();
    }

    void UpdateGUIInfo ()
    {
        // Heart i is shown while energy exceeds i: energy 3 shows hearts 0 to 2 and hides the
        // rest.
        for (int i = 0; i < AllHeartImages.Length; i++) {
            //Get the image with the heart in the bar
            Color currentColor = AllHeartImages [i].color;
            
            //Change its opacity if it is available
            currentColor.a = (GameManager.PlayerEnergy > i) ? 1 : 0;
            AllHeartImages [i].color = currentColor;
        }
        
        //Update the text with the coins (the gathered ones during this level)
        CointText.text = GameManager.GatheredCoins.ToString ();
    }

    /// <summary>
    /// Each press sets a held flag; the matching release must fire, or the direction stays held.
    /// </summary>
    public void PressLeft ()
    {
      TheCharacterMovementScript.guiLeftButton = true;
    }

    public void ReleaseLeft ()
    {
      TheCharacterMovementScript.guiLeftButton = false;
    }


    public void PressRight ()
    {
      TheCharacterMovementScript.guiRightButton = true;
    }

    public void ReleaseRight ()
    {
      TheCharacterMovementScript.guiRightButton = false;
    }

    public void PressUp ()
    {
      TheCharacterMovementScript.guiUpButton = true;
    }

    public void ReleaseUp ()
    {
      TheCharacterMovementScript.guiUpButton = false;
    }

    public void PressDown ()
    {
      TheCharacterMovementScript.guiDownButton = true;
    }

    public void ReleaseDown ()
    {
      TheCharacterMovementScript.guiDownButton = false;
    }
}
