/*
 * Spends the next level's cost on the gem-spawn ability, raises its level and saves; BuySkill's
 * Update keeps Buy disabled at MAX.
 */
using UnityEngine;

public class BuySkillIncreaseGemProbability : BuySkill {

    public void Buy()
    {
        GameManager.ThePlayerProfile.Coins -= Costs[CurrentLevel];
        GameManager.ThePlayerProfile.AbilitySpawnGem++;
        GameManager.SaveProfile();
    }

    protected override void GetMyVariables()
    {
        CurrentLevel = GameManager.ThePlayerProfile.AbilitySpawnGem;
        Costs = AbilityManager.AbilitySpawnGem;
    }
}
