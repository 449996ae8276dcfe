/*
 * Skill bar for AbilitySpawnGem: the profile's unlocked level against AbilityManager's level
 * count.
 */
using UnityEngine;
using UnityEngine.UI;

public class UpdateSkillGemProbability : UpdateSkill
{
    protected override void UpdateVariables ()
    {
        this.current = GameManager.ThePlayerProfile.AbilitySpawnGem;
        this.count = AbilityManager.AbilitySpawnGem.Length;
    }
}
