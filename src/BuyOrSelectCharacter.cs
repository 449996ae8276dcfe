/*
 * Drives one button for the currently selected character. Each frame it shows Select if the name
 * is unlocked, the price with Buy if the player can afford it, or just the price with the button
 * disabled otherwise, and records in IsBuy which action is live. SelectOrBuy then either charges
 * the coins and adds the name to the unlocked list, or stores the name as the selected character.
 * It saves the profile either way.
 */
using UnityEngine;
using UnityEngine.UI;

public class BuyOrSelectCharacter : MonoBehaviour {

    private Button  ButtonComponent;
    private Text    TextComponent;

    private bool    IsBuy;

	// Use this for initialization
	void Start () {
        ButtonComponent = GetComponent<Button>();
        TextComponent   = ButtonComponent.GetComponentInChildren<Text>();
    }

    public static string GetNameOfSelected()
    {
        return UnlockCharactersManager.CharacterNames[UnlockCharactersManager.SelectedCharacter];
    }

    public static int GetCostOfSelected()
    {
        return UnlockCharactersManager.GetCharacterCost(GetNameOfSelected());
    }
	
	// Update is called once per frame
	void Update () {

        // UnlockedCharacters is a string of names joined by spaces, so this is a substring search.
        if (GameManager.ThePlayerProfile.UnlockedCharacters.IndexOf(GetNameOfSelected()) >= 0)
        {
            TextComponent.text  = "Select";
            ButtonComponent.interactable = true;
            IsBuy = false;
        }
        else
        {
            if (GameManager.ThePlayerProfile.Coins >= GetCostOfSelected())
            {
                TextComponent.text  = "Buy ( +" + GetCostOfSelected() + " coins)";
                ButtonComponent.interactable = true;
                IsBuy = true;
            }
            else
            {
                TextComponent.text = UnlockCharactersManager.GetCharacterCost(GetNameOfSelected()) + " coins";
                ButtonComponent.interactable = false;
            }
        }
	}

    public void SelectOrBuy()
    {
        // IsBuy comes from the last Update. Buying does not select; after the purchase the next
        // Update shows Select, and a second press selects.
        if (IsBuy)
        {
            GameManager.ThePlayerProfile.Coins -= GetCostOfSelected();
            GameManager.ThePlayerProfile.UnlockedCharacters += " " + GetNameOfSelected();
            GameManager.SaveProfile();
        }
        else
        {
            GameManager.ThePlayerProfile.SelectedCharacter = GetNameOfSelected();
            GameManager.SaveProfile();
        }
    }
}
