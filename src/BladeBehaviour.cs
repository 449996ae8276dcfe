/*
 * Spins each blade about its local Y axis every frame and, near the end of each period, thrusts
 * the whole object along its local Z from a fixed rest point and back.
 */
using UnityEngine;

public class BladeBehaviour : MonoBehaviour {

    public Transform[]  Blades;
    private Vector3     retractedPosition;

    public float rotationSpeed = 360.0f;

    public float periodTime = 5.0f;
    public float attackTime = 0.1f;

    public float attackMaxTranslate = 5.0f;

	// Use this for initialization
	void Start () {

        retractedPosition   = transform.position;

        // Overrides the inspector values, so each instance gets its own random period in [1, 3)
        // seconds and a 0.2 s attack.
        periodTime          = Random.Range(1f, 3f);
        attackTime          = 0.2f;
	}
	
	// Update is called once per frame
	void Update () {

        foreach (Transform t in Blades)
        {
            t.transform.Rotate(0f, rotationSpeed * Time.deltaTime, 0f);
        }

        // Resets to rest every frame so the translation below never accumulates across frames.
        transform.position = retractedPosition;

        // With period 2 and attack 0.2, the window is phase 1.8 to 2.0 and its middle is 1.9. At
        // phase 1.9 onePercent is 0, so the offset is -5, the full thrust. At 1.8 or 2.0
        // onePercent is 1, so the offset is 0.
        if (Time.timeSinceLevelLoad % periodTime >= periodTime - attackTime && Time.timeSinceLevelLoad % periodTime <= periodTime)
        {
            float middlePoint   = periodTime - 0.5f * attackTime;
            float afterStep     = Mathf.Abs(middlePoint - (Time.timeSinceLevelLoad % periodTime));

            float onePercent    = afterStep / (0.5f * attackTime);

            transform.Translate(0f, 0f, onePercent * attackMaxTranslate - attackMaxTranslate);
        }
	}
}
