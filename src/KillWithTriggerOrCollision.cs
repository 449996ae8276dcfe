using UnityEngine;

/// <summary>
/// Utility class to kill the player when collide and has a trigger target.
/// </summary>
public class KillWithTriggerOrCollision : MonoBehaviour {
	public bool Blood = false;
	
	void KillThePlayer(GameObject player)
	{
		// Kill and Blood are called on the object hit, so it needs a CharacterMovement component.
		player.GetComponent<CharacterMovement>().Kill("Collision with " + this.transform.name);
		player.GetComponent<CharacterMovement>().Blood();		
	}
	void OnCollisionEnter (Collision collision) {
		if (collision.collider.tag == "Character")
		{
			KillThePlayer(collision.gameObject);
		}
	}
	
	void OnTriggerEnter (Collider other) {
		if (other.tag == "Character")
		{
			KillThePlayer(other.gameObject);
		}
	}
}
