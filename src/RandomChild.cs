using System;
using UnityEngine;
using System.Collections.Generic;

public class RandomChild :  UnityEngine.MonoBehaviour
{
    public RandomChild()
    {
    }

    /// <summary>
    /// Awake is called when the script instance is being loaded.
    /// </summary>
    private void Awake()
    {
        // Keeps one direct child at random and destroys the rest; an empty list leaves nothing to
        // do.
        Transform[] allChildren = this.GetAllChildren();
        int num1 = UnityEngine.Random.Range(0, allChildren.Length);
        for (int num2 = 0; num2 < allChildren.Length; num2++)
        {
            if (num1 != num2)
            {
                // Destroy takes effect at the end of the frame, so the children still exist until
                // then.
                UnityEngine.Object.Destroy(allChildren[num2].gameObject);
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
        Transform[] objArray1 = base.GetComponentsInChildren<Transform>(true);
        List<Transform> list1 = new List<Transform>();
        foreach (Transform transform1 in objArray1)
        {
            if (transform1.parent == null || transform1.parent.GetInstanceID() != base.transform.GetInstanceID())
            {
                continue;
            }
            if (transform1.GetComponent<Camera>() != null)
            {
                continue;
            }
            if (transform1.GetInstanceID() != base.transform.GetInstanceID())
            {
                list1.Add(transform1);
            }
        }
        return list1.ToArray();
    }
}
