/*
 * Randomly hides optional items at start and sets the platform's height.
 */
using System;
using UnityEngine;

public class PlatformConfig : MonoBehaviour
{
    public Transform OptionalItemsNode;
    public Transform PlatformNode;

	// Use this for initialization
    private void Start()
    {
        foreach (Transform item in this.OptionalItemsNode)
        {
            // Range(0, 2) returns 0 or 1, so each item is hidden with even odds.
            if (UnityEngine.Random.Range(0, 2) == 1)
            {
                item.gameObject.SetActive(false);
            }
        }
    }

	// Update is called once per frame
    private void Update()
    {
    }

    public void SetPlatformHeight(float newHeight)
    {
        // Moving by newHeight minus the current y leaves the platform's world y at newHeight, e.g.
        // from y 2 to 3.5 it translates 1.5.
        this.PlatformNode.Translate(0f, -this.PlatformNode.position.y + newHeight, 0f);
    }
}
