/*
 * Raises a spike while the player is near and lowers it when the player is far away, checked each
 * physics step. It kills the player on contact only at speed or while falling. The spike rises
 * within 1.5 units of the player but only lowers beyond 3 units, so it does not flicker at the
 * edge.
 */
using UnityEngine;

public class SpikeBehaviour : MonoBehaviour {
    public enum SpikeState {Down, Up}

    Vector3 OriginalPosition;
    public SpikeState CurrentState = SpikeState.Down;
    public float Amplitude = 0.5f;
    public float Speed = 5f;
    public float DistanceToActivate = 1.5f;

    float distance;

    // Use this for initialization
    void Start () {
        OriginalPosition = transform.position;
        CurrentState = SpikeState.Down;
    }

    void FixedUpdate() {
        distance = (GameObject.Find("PlayerCharacter").transform.position - transform.position).magnitude;
        distance = Mathf.Abs(distance);
        // The Down and Up blocks both run in the same step, so a switch to Up starts rising at
        // once. With the defaults, the spike reaches its 0.5 height in 0.1 seconds.
        if (CurrentState == SpikeState.Down)
        {
            if (transform.position.y - OriginalPosition.y > 0)
            {
                transform.Translate(0, -Time.deltaTime * Speed, 0, Space.World);
            }else 
            if (distance < DistanceToActivate)
            {
                CurrentState = SpikeState.Up;
            }
        }
        if (CurrentState == SpikeState.Up)
        {
            if (transform.position.y - OriginalPosition.y < Amplitude)
            {
                transform.Translate(0, Time.deltaTime * Speed,0, Space.World);
            }else
            if(distance > DistanceToActivate * 2)
            {
                CurrentState = SpikeState.Down;
            }          
        }
    }

    void OnTriggerEnter (Collider other) {
        if (other.name == "PlayerCharacter")
        {
            // A slow walk over raised spikes is survived. Only an x speed above 3.5 or the Fall
            // state kills the player.
            if (Mathf.Abs(other.GetComponent<Rigidbody>().velocity.x) > 3.5f || other.GetComponent<CharacterMovement>().CurrentState == CharacterMovement.CharacterState.Fall)
            {
                other.GetComponent<CharacterMovement>().Blood();
                other.GetComponent<CharacterMovement>().Kill("Spikes");
            }
        }
    }
}
