/*
 * Slides a platform back and forth along x between minX and maxX, easing at both ends, and carries
 * colliding bodies with it. Start randomizes the speed, shifts the platform and its "WallCrack"
 * sibling by one random offset, and fixes the range around the shifted x. FixedUpdate places the
 * platform from level time alone and records the step's x change for OnCollisionStay.
 */
using System;
using UnityEngine;

public class MovingPlatformBehaviour : MonoBehaviour
{
    public float Speed = 2f;
    public float Amplitude = 2f;
    private float originalX;
    private float maxX;
    private float minX;
    private float dir;
    private float LastTranslate;
    private float LastPosition;
    Vector2 Displacement;

    public float GetCurrentDx()
    {
        return (((base.GetComponent<Rigidbody>().transform.position.x - this.minX) * this.dir));
    }

    public string MovingPlatformLogInfo()
    {
        string info = "MovingPlatform " + this.Speed;
        info = info + " " + this.originalX;
        info = info + " " + this.minX;
        info = info + " " + this.maxX;
        return info;
    }

	// Use this for initialization
    private void Start()
    {
        // These random values replace any Speed set in the Inspector, so each platform moves at
        // its own pace.
        this.Speed = UnityEngine.Random.Range(0.2f, 0.5f);
        Displacement = new Vector2(UnityEngine.Random.Range(-0.4f, 0.4f), UnityEngine.Random.Range(-1f, .2f));
        base.transform.Translate(Displacement.x, Displacement.y, 0f);
        base.transform.parent.FindChild("WallCrack").transform.Translate(Displacement.x, Displacement.y, 0f, Space.World);
        this.originalX = base.GetComponent<Rigidbody>().transform.position.x;
        this.maxX = this.originalX + this.Amplitude;
        this.minX = this.originalX - this.Amplitude;
        this.dir = 1f;
    }

    private void FixedUpdate()
    {
        // For example, with Amplitude 2 and Speed 0.4 the period is 5 seconds. At time 6.25 the
        // phase is 0.25, SmoothStep gets 0.5 and the platform sits at originalX. Half a period
        // goes min to max and the other half returns.
        float period = this.Amplitude / this.Speed;
        float timeInPeriod = Time.timeSinceLevelLoad % period;
        float phase = timeInPeriod / period;
        // Translating by -x and then by targetX puts x at targetX, as long as the local x axis
        // matches world x.
        base.GetComponent<Rigidbody>().transform.Translate(-base.transform.position.x, 0f, 0f);
        if (phase < 0.5f)
        {
            float targetX = Mathf.SmoothStep(this.minX, this.maxX, phase * 2f);
            base.GetComponent<Rigidbody>().transform.Translate(targetX, 0f, 0f);
        }
        else
        {
            float targetX = Mathf.SmoothStep(this.maxX, this.minX, (phase - 0.5f) * 2f);
            base.GetComponent<Rigidbody>().transform.Translate(targetX, 0f, 0f);
        }
        this.LastTranslate = base.GetComponent<Rigidbody>().transform.position.x - this.LastPosition;
        this.LastPosition = base.GetComponent<Rigidbody>().transform.position.x;
    }

    private void OnCollisionStay(Collision collisionInfo)
    {
        // Every colliding body except a child transform named PlayerCharacter is shifted by this
        // step's platform movement, so it rides along.
        if ((collisionInfo.transform.parent == null) || (collisionInfo.transform.name != "PlayerCharacter"))
        {
            Vector3 position = collisionInfo.rigidbody.transform.position;
            position.x += this.LastTranslate * 1f;
            collisionInfo.rigidbody.transform.position = position;
        }
    }
}
