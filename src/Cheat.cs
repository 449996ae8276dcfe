using UnityEngine;

/// <summary>
/// Component with no behaviour; Start and Update do nothing, so attaching it has no effect.
/// </summary>
public class Cheat : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
