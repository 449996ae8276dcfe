/*
 * Prepares and builds the level when the scene starts. It sets the player's energy and lives in
 * GameManager, fills UnityLevel.CellToPrefab with the cell-name table, parses the level XML and
 * builds it. It then places the character at the StartL cell, or at 0,0 if there is none. The
 * table is emptied before filling and again after the build, so entries exist only during this
 * Start. GameManager.ThePlayerProfile must be set before this runs, because both energy lines read
 * it.
 */
using UnityEngine;
using PlatformFramework.Core;
using PlatformFramework.Xml;
using System;

public class InitLevel : MonoBehaviour
{
	void Start ()
	{
        print("Start Level");
        // Energy is 3 plus the health ability, doubled for the Knight. For example,
        // AbilityMaxHealth 2 gives 5, and 10 as Knight.
        GameManager.PlayerEnergy = 3 + GameManager.ThePlayerProfile.AbilityMaxHealth;
        if (GameManager.ThePlayerProfile.SelectedCharacter.Equals("Knight"))
        {
            GameManager.PlayerEnergy = GameManager.PlayerEnergy * 2;
        }
        GameManager.PlayerLives = 1;
        // Dictionary-style Add throws on a key that is already present, so the table is emptied
        // first, also after a load that threw before the Clear at the end.
        UnityLevel.CellToPrefab.Clear();
        // Keys are cell names as they appear in the level, from general paths down to specific
        // ones. Several keys share a value: the floor paths, Sword and Guard all map to "Floor",
        // while the plain Empty and Dynamic paths both map to "Empty".
        UnityLevel.CellToPrefab.Add("Normal Cells", "Full");
        UnityLevel.CellToPrefab.Add(@"Normal Cells\Wall", "Full");
        UnityLevel.CellToPrefab.Add(@"Normal Cells\Floor\Landable\Floor", "Floor");
        UnityLevel.CellToPrefab.Add(@"Normal Cells\Floor\Landable", "Floor");
        UnityLevel.CellToPrefab.Add(@"Normal Cells\Floor", "Floor");
        UnityLevel.CellToPrefab.Add(@"Normal Cells\Empty", "Empty");
        UnityLevel.CellToPrefab.Add(@"Normal Cells\Floor\Landable\Pillar", "Pillar");
        UnityLevel.CellToPrefab.Add(@"Normal Cells\Floor\Landable\StartL", "ClosedDoorLeft");
        UnityLevel.CellToPrefab.Add(@"Normal Cells\Floor\Landable\StartR", "ClosedDoorRight");
        UnityLevel.CellToPrefab.Add(@"Normal Cells\Floor\Landable\ExitL", "EndDoorLeft");
        UnityLevel.CellToPrefab.Add(@"Normal Cells\Floor\Landable\ExitR", "EndDoorRight");
        UnityLevel.CellToPrefab.Add(@"Normal Cells\Floor\Landable\Torch", "Torch");
        UnityLevel.CellToPrefab.Add(@"Normal Cells\Floor\Landable\Chopper", "Chopper");
        UnityLevel.CellToPrefab.Add(@"Normal Cells\Empty\Chopper", "ChopperNoFloor");
        UnityLevel.CellToPrefab.Add(@"Normal Cells\Floor\Landable\Skeleton", "Skeleton");
        UnityLevel.CellToPrefab.Add(@"Normal Cells\Floor\Landable\Gate", "Gate");
        UnityLevel.CellToPrefab.Add(@"Normal Cells\Floor\Landable\Button\Raise", "Button");
        UnityLevel.CellToPrefab.Add(@"Normal Cells\Floor\Landable\Button\Drop", "Button");
        UnityLevel.CellToPrefab.Add(@"Normal Cells\Floor\Landable\Big Pillar", "BigPillarBottom");
        UnityLevel.CellToPrefab.Add(@"Normal Cells\Empty\Big Pillar", "BigPillarTop");
        UnityLevel.CellToPrefab.Add(@"Normal Cells\Floor\Landable\Potion", "Potion");
        UnityLevel.CellToPrefab.Add(@"Normal Cells\Floor\Landable\Sword", "Floor");
        UnityLevel.CellToPrefab.Add(@"Normal Cells\Floor\Landable\Breakable", "Breakable");
        UnityLevel.CellToPrefab.Add(@"Normal Cells\Floor\Unlandable", "Spikes");
        UnityLevel.CellToPrefab.Add(@"Normal Cells\Floor\Unlandable\Spikes", "Spikes");
        UnityLevel.CellToPrefab.Add(@"Normal Cells\Floor\Landable\Guard", "Floor");
        UnityLevel.CellToPrefab.Add(@"Normal Cells\Floor\Landable\FloorWithHint", "FloorWithHint");

        UnityLevel.CellToPrefab.Add(@"Normal Cells\Dynamic", "Empty");
        UnityLevel.CellToPrefab.Add(@"Normal Cells\Dynamic\MovingPlatform", "MovingPlatform");
        UnityLevel.CellToPrefab.Add(@"Normal Cells\Dynamic\WoodPlatform", "WoodFloor");
        
        UnityLevel.CellToPrefab.Add(@"Normal Cells\Floor\Landable\Treasure", "Treasure");

        UnityLevel.FillBlock = "Full";

        // In single play LevelToLoad holds the level's XML text, also when it came from a
        // command-line file.
        if (GameManager.SinglePlay)
            GameManager.LoadedLevel = XMLLevel.LoadFromString(GameManager.LevelToLoad);
        else
        {
            // A default level is only filled in when nothing was chosen. ToString on the loaded
            // TextAsset returns its text, and storing it back in LevelToLoad makes later loads in
            // this session reuse it.
            if (GameManager.LevelToLoad == null)
            {
                GameManager.LevelToLoad = Resources.Load(@"OfflineLevels\DefaultLevel").ToString();
            }
            GameManager.LoadedLevel = XMLLevel.LoadFromString(GameManager.LevelToLoad);
        }
        // Build runs after the table is filled and before it is cleared, so the lookups it needs
        // are present.
        UnityLevel.Build(GameManager.LoadedLevel, 10, 3);

        int x, y;
        GameManager.LoadedLevel.FindCellName(@"Normal Cells\Floor\Landable\StartL", out x, out y);
        // The pair -1, -1 is treated as "no StartL cell", and the character then starts at cell
        // 0,0. StartX and StartY are set in both cases before ReplaceCharacter reads them.
        if (x == -1 && y == -1)
        {
            UnityLevel.StartX = 0;
            UnityLevel.StartY = 0;
            UnityLevel.ReplaceCharacter(UnityLevel.StartX, UnityLevel.StartY);
        }
        else
        {
            UnityLevel.StartX = x;
            UnityLevel.StartY = y;
            UnityLevel.ReplaceCharacter(UnityLevel.StartX, UnityLevel.StartY);
        }
        // Emptying the table here lets the next Start add the same keys again.
        UnityLevel.CellToPrefab.Clear();
    }
}
