/*
 * Skill bar for the coin ability: unlocked level from the profile, total from AbilityManager.
 */
using UnityEngine;
using UnityEngine.UI;

public class UpdateSkillCoins : UpdateSkill
{
    protected override void UpdateVariables ()
    {
        this.current = GameManager.ThePlayerProfile.AbilityCoins;
        this.count = AbilityManager.AbilityCoins.Length;
    }
}
