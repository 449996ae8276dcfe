using System;
using System.Collections.Generic;

/// <summary>
/// Manages the character unlocking.
/// </summary>
public class UnlockCharactersManager
{
    public static Int32 DEFAULT_COST = 10000;

    public static String[] CharacterNames = new String[]{"Explorer", "Knight", "Gladiator", "Elf"};

    /// <summary>
    /// Only listed names get their own price; every other name, including every entry in
    /// CharacterNames, costs DEFAULT_COST.
    /// </summary>
    public static Dictionary<string, int> CharacterCosts = new Dictionary<string, int>{
        {"Default", 20}};

        /// <summary>
        /// The selected character for visual
        /// NOT THE TRUE ONE CHOOSEN BY THE PLAYER
        /// </summary>
        public static Int32 SelectedCharacter;

        /// <summary>
        /// Gets cost of the character.
        /// </summary>
        /// <returns>The character cost.</returns>
        /// <param name="character">Character.</param>
        public static Int32 GetCharacterCost (String character)
        {
            if (CharacterCosts.ContainsKey (character)) {
                return CharacterCosts [character];
            }
            
            return DEFAULT_COST;
        }

        /// <summary>
        /// Gets the position of the character.
        /// </summary>
        /// <returns>The position.</returns>
        /// <param name="name">Name.</param>
        public static Int32 CharacterPosition (String name)
        {
            for (int i = 0; i < CharacterNames.Length; i++) {
                if (CharacterNames [i].Equals (name)) {
                    return i;
                }
            }
            
            // Returns -1 for a name not in CharacterNames; SelectCurrent turns that into 0.
            return -1;
        }

        /// <summary>
        /// Sets the character number for the GUI to the one selected in the profile
        /// </summary>
        public static void SelectCurrent ()
        {
            // A profile character missing from CharacterNames falls back to the first character.
            UnlockCharactersManager.SelectedCharacter = UnlockCharactersManager.CharacterPosition (GameManager.ThePlayerProfile.SelectedCharacter);
            if (UnlockCharactersManager.SelectedCharacter < 0) {
                UnlockCharactersManager.SelectedCharacter = 0;
            }
        }
    }
