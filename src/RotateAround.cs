using UnityEngine;

public class RotateAround :  MonoBehaviour
{
	// Use this for initialization
    private void Start()
    {
    }

	// Update is called once per frame
    private void Update()
    {
        // Turns at 5 degrees per second around world up, independent of frame rate.
        base.transform.Rotate(0f, Time.deltaTime * 5f, 0f, Space.World);
    }
}
