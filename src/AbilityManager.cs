/*
 * Holds static coin-cost tables for ability upgrades; BuySkill reads index n as the price of going
 * from level n to level n+1.
 */
using UnityEngine;

public class AbilityManager {

    public static int[] AbilityCoins            = { 500, 2000, 10000, 100000, 1000000 };
    public static int[] AbilityMaxHealth        = { 500, 2000, 10000, 100000, 1000000 };
    public static int[] AbilitySpawnGem         = { 500, 2000, 10000, 100000, 1000000 };

    public static int[] AbilityStartWithJewel   = { 1000, 5000, 20000 };
    public static int[] AbilityStartWithTreasure= { 1000, 5000, 20000 };
    public static int[] AbilityStartInDungeonN  = { 1000, 10000, 50000 };

}
