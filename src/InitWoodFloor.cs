/*
 * Offsets the "Wood" child of a wood-floor block so that runs of adjacent same-named cells share
 * one offset, while a cell that starts a run gets a random one. The cell coordinates are kept so
 * that ToDisplacementString can report them, e.g. "PlatformDisplacement 3 2 -0.7 -0.6".
 */
using UnityEngine;
using PlatformFramework.Core;

public class InitWoodFloor : BlockInit {
    public float LevelX;
    public float LevelY;

    public override void Init(Cell cell, int x, int y)
    {
        LevelX = x;
        LevelY = y;
        // A cell at x = 0 has no left neighbour and starts a run; the left neighbour's object must
        // already exist under the name "x_y".
        if (x > 0 && GameManager.LoadedLevel.Cells[x - 1, y].Name == cell.Name)
        {
            GameObject other = GameObject.Find((x - 1) + "_" + y);
            // The getters report Wood's local x and its local y minus 1. A neighbour at local
            // (-0.7, 0.4) reads as (-0.7, -0.6), and translating this Wood by that amount matches
            // it when this Wood starts at local (0, 1), unrotated.
            float oldDx = other.GetComponent<InitWoodFloor>().GetPlatformDisplacementX();
            float oldDy = other.GetComponent<InitWoodFloor>().GetPlatformDisplacementY();
            SetPlatformDisplacement(oldDx + 0, oldDy + 0);
        }else{
            
            SetPlatformDisplacement(UnityEngine.Random.Range(-1.5f, 0f), UnityEngine.Random.Range(-1f, 0f));
        }
    }

    public void SetPlatformDisplacement(float x, float y)
    {
        this.transform.FindChild("Wood").Translate(x, y, 0f);
    }

    public float GetPlatformDisplacementY()
    {
        return this.transform.FindChild("Wood").localPosition.y - 1f;
    }

    public float GetPlatformDisplacementX()
    {
        return this.transform.FindChild("Wood").localPosition.x;
    }

    public string ToDisplacementString()
    {
        return "PlatformDisplacement " + LevelX + " " + LevelY + " " + GetPlatformDisplacementX() + " " + GetPlatformDisplacementY();
    }
}
