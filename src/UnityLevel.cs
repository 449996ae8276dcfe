/*
 * Builds a level in the Unity scene. Build creates a root object, and AddBlocks instantiates one
 * prefab per cell, plus a border of FillBlock prefabs extraX columns wide and extraY rows tall.
 * Cell names map to prefab resource names through CellToPrefab, which must be filled before
 * building; unmapped cells get FillBlock and a log line. A cell whose Params start with "Start"
 * moves the "PlayerCharacter" object there and records StartX and StartY.
 */
using System.Collections.Generic;
using UnityEngine;
using PlatformFramework.Core;

public class UnityLevel
{
    public static float BlockWidth = 1.5f;
    public static float BlockHeight = 3f;
    public static string FillBlock = "Wall";
    public static float OffsetX;
    public static float OffsetY;
    public static GameObject RootObject;
    public static int StartX = -1;
    public static int StartY = -1;

    public static Dictionary<string, string> CellToPrefab = new Dictionary<string, string>();

    /// <summary>
    /// Must run before any AddBlock or AddCell call, since they parent new objects to RootObject.
    /// </summary>
    public static void Build(Level level, int extraX, int extraY)
    {
        RootObject = new GameObject("LevelBlocks");
        AddBlocks(level, extraX, extraY);
    }

    private static void AddBlocks(Level level, int extraX, int extraY)
    {
        OffsetX = 0;
        OffsetY = 0;
        // With Width 10 and extraX 2, i runs from -2 to 11, so 14 columns; cells outside the level
        // are filled with FillBlock.
        for (int i = -extraX; i < level.Width + extraX; i++)
            for (int j = -extraY; j < level.Height + extraY; j++)
            {
                if (i < 0 || i >= level.Width || j < 0 || j >= level.Height)
                {
                    AddCell(FillBlock, i, j);
                    continue;
                }

                if (CellToPrefab.ContainsKey(level.Cells[i, j].Name))
                {
                    AddCell(level.Cells[i, j], i, j);
                }
                else
                {
                    AddCell(FillBlock, i, j); //Fill everything else for now
                    Debug.Log("Unknown cell " + level.Cells[i, j].Name);
                }
            }
    }

    /// <summary>
    /// Grid x grows to the right and grid y grows downward; with zero offsets, (2, 3) is placed at
    /// (3, -9). The prefab is loaded from Resources by name, and the new object is named "x_y".
    /// </summary>
    public static GameObject AddBlock(string prefabName, int x, int y)
    {
        float xPos = x*BlockWidth - OffsetX;
        float yPos = OffsetY - y*BlockHeight;

        GameObject newGo = (GameObject) (GameObject.Instantiate(Resources.Load(prefabName)));
        newGo.transform.parent = RootObject.transform;
        newGo.transform.Translate(xPos, yPos, 0);
        newGo.name = x + "_" + y;
        return newGo;
    }
    public static void AddCell(string name, int x, int y)
    {
        AddBlock(name, x, y);
    }

    public static void ReplaceCharacter(int x, int y)
    {
        float xPos = x * BlockWidth - OffsetX;
        float yPos = OffsetY - y * BlockHeight;

        // Expects a scene object named "PlayerCharacter"; otherwise player is null and the next
        // line throws.
        GameObject player = GameObject.Find("PlayerCharacter");

        player.transform.position = new Vector3(xPos, yPos, 0);
    }

    /// <summary>
    /// The cell name must be a CellToPrefab key, or the lookup throws; AddBlocks checks this first.
    /// Only Params "Start left" changes the facing direction, and a BlockInit component, if
    /// present, receives the cell and its grid position.
    /// </summary>
    public static void AddCell(Cell cell, int x, int y)
    {

        string prefabName = CellToPrefab[cell.Name];
        GameObject g = AddBlock(prefabName, x, y);

        if(cell.Params.StartsWith("Start"))
        {
            StartX = x;
            StartY = y;

            ReplaceCharacter(x, y);

            if(cell.Params == "Start left") {
                GameObject.Find("PlayerCharacter").GetComponent<CharacterMovement>().CharacterDirection = CharacterMovement.DIRECTION.LEFT;
            }
        }

        BlockInit bInit = g.GetComponent<BlockInit>();
        if (bInit != null)
        {
            bInit.Init(cell, x, y);
        }
    }
}
