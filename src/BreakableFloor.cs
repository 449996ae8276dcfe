/*
 * A floor that shakes when something collides with it and, TIME_UNTIL_BREAK later, turns into a
 * falling non-kinematic trigger. While shaking, Update jitters the children. Once SHAKE_TIME has
 * passed and the body is still kinematic, it snaps them back to their recorded start positions.
 * After falling, touching any non-Character collider destroys the floor and shows the renderers of
 * the first descendant named Debris under that collider's parent.
 */
using UnityEngine;

public class BreakableFloor : MonoBehaviour {

    const float TIME_UNTIL_BREAK    = 0.4f;
    const float SHAKE_TIME          = 0.4f;

    bool IsShaking;
    float LastShakeTime;

    Transform[] MyChildren;
    Vector3[] OriginalPositions;

	// Use this for initialization
	void Start () {
        IsShaking   = false;

        // GetComponentsInChildren includes this object's own transform, so the root position is
        // recorded and restored too.
        MyChildren  = GetComponentsInChildren<Transform>();
        OriginalPositions = new Vector3[MyChildren.Length];

        for (int i = 0; i < MyChildren.Length; i++)
        {
            OriginalPositions[i] = MyChildren[i].position;
        }
	}

    void RestorePositions()
    {
        for (int i = 0; i < MyChildren.Length; i++)
        {
            MyChildren[i].position = OriginalPositions[i];
        }
    }

	// Update is called once per frame
	void Update () 
    {

        if (IsShaking)
        {
            // Once BreakFloor has made the body non-kinematic this test stays false, so the floor
            // keeps shaking while it falls.
            if(Time.timeSinceLevelLoad - LastShakeTime > SHAKE_TIME && GetComponent<Rigidbody>().isKinematic)
            {
                IsShaking = false;
                RestorePositions();
            }
            else
            {
                ShakeABit();
            }
        }
	}

    void ShakeABit()
    {
        foreach (Transform t in GetComponentsInChildren<Transform>())
        {
            t.Translate(0f, Random.Range(-0.02f, 0.02f), 0f);
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag != "Character")
        {
            if (GetComponent<Rigidbody>().isKinematic)
            {
                BreakFloor();
            }
            else
            {
                Destroy(this.gameObject);
                // Destroy is deferred to the end of the frame, so this loop still runs after the
                // call.
                foreach (Transform t in other.transform.parent.GetComponentsInChildren<Transform>())
                {
                    if (t.name == "Debris")
                    {
                        foreach (Renderer r in t.GetComponentsInChildren<Renderer>())
                        {
                            r.enabled = true;
                        }
                        break;
                    }
                }
            }
        }
    }

    void OnCollisionEnter(Collision collision)
    {
        

        if (GetComponent<Rigidbody>().isKinematic)
        {
            Shake();
            // Invoke uses the method name as a string; renaming BreakFloor would silently stop the
            // delayed break.
            Invoke("BreakFloor", TIME_UNTIL_BREAK);
        }
    }

    public void BreakFloor()
    {
        Vector3 aux = GetComponent<BoxCollider>().size;
        // Narrows the collider to 0.2 on X and keeps its Y and Z size.
        aux = new Vector3(0.2f, aux.y, aux.z);
        GetComponent<BoxCollider>().size = aux;

        GetComponent<Rigidbody>().isKinematic = false;
        GetComponent<Collider>().isTrigger = true;

        Shake();
    }

    public void Shake()
    {
        IsShaking       = true;
        LastShakeTime   = Time.timeSinceLevelLoad;
    }
}
