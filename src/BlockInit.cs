/*
 * Empty virtual Init hook, overridable to set up from a grid cell.
 */
using UnityEngine;

public class BlockInit : MonoBehaviour {

    public virtual void Init(PlatformFramework.Core.Cell cell, int x, int y)
    {
    }
}
