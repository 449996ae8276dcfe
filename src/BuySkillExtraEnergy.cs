/*
 * Spends the next level's cost on the max-health ability, raises its level and saves; BuySkill's
 * Update keeps Buy disabled at MAX.
 */
using UnityEngine;

public class BuySkillExtraEnergy : BuySkill {

    public void Buy()
    {
        GameManager.ThePlayerProfile.Coins -= Costs[CurrentLevel];
        GameManager.ThePlayerProfile.AbilityMaxHealth++;
        GameManager.SaveProfile();
    }

    protected override void GetMyVariables()
    {
        CurrentLevel    = GameManager.ThePlayerProfile.AbilityMaxHealth;
        Costs           = AbilityManager.AbilityMaxHealth;
    }
}
