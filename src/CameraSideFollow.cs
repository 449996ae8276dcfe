/*
 * Moves the camera toward the followed object's position plus ExtraTranslate, keeping each locked
 * axis at the camera's own coordinate, then aims the camera at the object. Start jumps straight
 * there. LateUpdate caps the step on each axis per frame.
 */
using UnityEngine;

public class CameraSideFollow : MonoBehaviour
{
    public GameObject ObjectToFollow;
    public Vector3 ExtraTranslate = Vector3.zero;
    public Vector3 SpeedTranslate = Vector3.zero;

    public bool LockX = false;
    public bool LockY = false;
    public bool LockZ = false;

    public bool Active;

    public float MaxSpeed           = -1f;
    public float Percentage         = 1f;

    // Use this for initialization
    void Start()
    {
        Active = true;
        VelocityLimitedCameraUpdate(false);
    }

    // Update is called once per frame
    void LateUpdate()
    {
        // Runs in LateUpdate, so the target has already moved this frame.
        VelocityLimitedCameraUpdate(true);
    }

    void VelocityLimitedCameraUpdate(bool limit)
    {
        if (!Active)
            return;

        Vector3 NewPos;

        NewPos = new Vector3();
        NewPos.x = LockX == true ? transform.position.x : ObjectToFollow.transform.position.x;
        NewPos.y = LockY == true ? transform.position.y : ObjectToFollow.transform.position.y;
        NewPos.z = LockZ == true ? transform.position.z : ObjectToFollow.transform.position.z;

        NewPos += ExtraTranslate;

        Vector3 difference = NewPos - transform.position;

        // The step limit grows with the squared distance. With MaxSpeed 0.5 and distance 4, the
        // speed is 8 units per second, and at 60 fps the per-axis cap is about 0.133.
        float MaxSpeed_3D   = MaxSpeed * (transform.position - ObjectToFollow.transform.position).sqrMagnitude;

        float thresh        = MaxSpeed_3D * Time.deltaTime;

        if (limit)
        {
            difference.x = Mathf.Clamp(difference.x, -thresh, thresh);
            difference.y = Mathf.Clamp(difference.y, -thresh, thresh);
            difference.z = Mathf.Clamp(difference.z, -thresh, thresh);
        }

        transform.Translate(difference, Space.World);
        transform.LookAt(ObjectToFollow.transform);
    }
}
