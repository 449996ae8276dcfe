using UnityEngine;

/// <summary>
/// Prints a message when the named character enters the trigger; nothing else happens.
/// </summary>
public class GapLost : MonoBehaviour {
	public string CharacterName = "child_02";
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void OnTriggerEnter (Collider other) {
		if (other.name == CharacterName)
		{
			print("File: Segment Failed");
		}
	}
}
