/*
 * Shows one of six enemy models under this object at random, with a speed that grows with the
 * model index. Once Atack is called, the body runs toward negative x.
 */
using UnityEngine;

public class EnemyBehaviour : MonoBehaviour {

    public float Speed = 2f;

    Transform EnemyCharacter;
    bool Moving = false;

	// Use this for initialization
	void Start () {
        SelectEnemy();

        EnemyCharacter.GetComponent<Animation>().wrapMode = WrapMode.Loop;
		EnemyCharacter.GetComponent<Animation>().Play();
    }

    void FixedUpdate()
    {
        // The VelocityChange impulse of -Speed - vx sets the x velocity to exactly -Speed each
        // step, e.g. vx 1 and Speed 3.75 gives an impulse of -4.75.
        if (Moving)
            GetComponent<Rigidbody>().AddForce(-Speed - GetComponent<Rigidbody>().velocity.x, 0, 0, ForceMode.VelocityChange);
    }

    public void SelectEnemy()
    {
        int en = Random.Range(0, 6);
        // en runs 0..5, so Speed runs from 1.5 to 5.25, e.g. en 3 gives 3.75.
        Speed = 1.5f + en * 0.75f;
        SelectEnemy(en);
    }

    public void SelectEnemy(int en)
    {
        EnemyCharacter = transform.GetChild(en);
        foreach (Transform child in transform)
            child.gameObject.SetActive(false);

        EnemyCharacter.gameObject.SetActive(true);
        
    }

    public void Atack()
    {
        Moving = true;
    }
}
