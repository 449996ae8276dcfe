using System;
using UnityEngine;
using System.Collections.Generic;

public class RandomChild : MonoBehaviour
{
    /// <summary>
    /// Awake is called when the script instance is being loaded.
    /// </summary>
    private void Awake()
    {
        // Keeps one direct child at random and destroys the rest; an empty list leaves nothing to
        // do.
        Transform[] allChildren = this.GetAllChildren();
        int keptIndex = UnityEngine.Random.Range(0, allChildren.Length);
        for (int i = 0; i < allChildren.Length; i++)
        {
            if (keptIndex != i)
            {
                // Destroy takes effect at the end of the frame, so the children still exist until
                // then.
                UnityEngine.Object.Destroy(allChildren[i].gameObject);
            }
        }
    }

	// Use this for initialization
    private void Start()
    {
    }

	// Update is called once per frame
    private void Update()
    {
    }

    /// <summary>
    /// Returns all children objects, but brings only the first generation children.
    /// This function avoids getting objects like Cameras, because they will assume strage behaviour.
    /// Also, this function avoids getting the current objetct, becausing getting the current object may cause the entire scene to be deleted.
    /// </summary>
    /// <returns id="GetAllChildren">
    /// A <see cref="Transform"/>
    /// </returns>
    private Transform[] GetAllChildren()
    {
        // Includes inactive objects and the object itself; the filters below keep only direct
        // children that carry no Camera.
        List<Transform> children = new List<Transform>();
        foreach (Transform t in base.GetComponentsInChildren<Transform>(true))
        {
            if (t.parent == null || t.parent.GetInstanceID() != base.transform.GetInstanceID())
            {
                continue;
            }
            if (t.GetComponent<Camera>() != null)
            {
                continue;
            }
            if (t.GetInstanceID() != base.transform.GetInstanceID())
            {
                children.Add(t);
            }
        }
        return children.ToArray();
    }
}
