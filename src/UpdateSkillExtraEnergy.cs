/*
 * Skill bar for extra energy: the profile's AbilityMaxHealth level against AbilityManager's level
 * count.
 */
using UnityEngine;
using UnityEngine.UI;

public class UpdateSkillExtraEnergy : UpdateSkill
{
    protected override void UpdateVariables ()
    {
        this.current = GameManager.ThePlayerProfile.AbilityMaxHealth;
        this.count = AbilityManager.AbilityMaxHealth.Length;
    }
}
