/*
 * Spends the next level's cost on the coin ability, raises its level and saves; BuySkill's Update
 * keeps Buy disabled at MAX.
 */
using UnityEngine;

public class BuySkillMoreCoinsInTreasures : BuySkill {

    public void Buy()
    {
        GameManager.ThePlayerProfile.Coins -= Costs[CurrentLevel];
        GameManager.ThePlayerProfile.AbilityCoins++;
        GameManager.SaveProfile();
    }

    protected override void GetMyVariables()
    {
        CurrentLevel = GameManager.ThePlayerProfile.AbilityCoins;
        Costs = AbilityManager.AbilityCoins;
    }
}
