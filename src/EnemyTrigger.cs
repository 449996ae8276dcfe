/*
 * Starts the linked enemy's run when the collider named CharacterName enters this trigger.
 */
using UnityEngine;

public class EnemyTrigger : MonoBehaviour {
	public Transform EnemyNode;
    public string CharacterName = "child_02";

	// Use this for initialization
	void Start () {
	
	}
	
	void OnTriggerEnter (Collider other) {
		if (other.name == CharacterName)
		{
            EnemyNode.GetComponent<EnemyBehaviour>().Atack();
		}
	}
}
