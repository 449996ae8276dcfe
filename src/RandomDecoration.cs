/*
 * With chance DecorationProbability, about a quarter of instances by default, enables one randomly
 * chosen Renderer among this object and its active children, picked once at start.
 */
using System;
using UnityEngine;

public class RandomDecoration : MonoBehaviour
{
    public float DecorationProbability = 0.25f;

	// Use this for initialization
    private void Start()
    {
        if (UnityEngine.Random.Range(0f, 1f) <= this.DecorationProbability)
        {
            Renderer[] renderers = base.GetComponentsInChildren<Renderer>();
            int index = UnityEngine.Random.Range(0, renderers.Length);
            renderers[index].enabled = true;
        }
    }

	// Update is called once per frame
    private void Update()
    {
    }
}
