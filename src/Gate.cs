/*
 * Moves a gate up along its y axis or turns it about world y, using a three-state machine that
 * Update advances each frame. Open and Close only set the state, and Open also stamps the time.
 * Update does the motion and returns the gate to Stopped at a limit. Start calls
 * SaveCurrentPosition, which records the rest height and angle that every limit is measured from.
 * It must be called again if the gate is placed elsewhere. In the Windows editor, the O and C keys
 * call Open and Close.
 */
using System;
using UnityEngine;

public class Gate : MonoBehaviour
{
    public enum GateState { Opening, Closing, Stopped }
    public enum GateType { MoveUp, Rotate }
    public enum GateDirection { Normal, Inverse }

    public GateState CurrentState = GateState.Stopped;
    public GateDirection Direction = GateDirection.Normal;
    public GateType Type = GateType.MoveUp;
    public float Amplitude = 3f;
    public float SpeedOpen = 3f;
    public float SpeedClose = 10f;
    public float TimeToClose = 20f;
    /// <summary>
    /// This is the level time of the last Open. It stays 0 until then, so the timeout check in
    /// Update also fires TimeToClose seconds after the level loads.
    /// </summary>
    private float TimeWhenOpened;
    private float OriginalPosition;
    private float OriginalRotation;

    public void Open()
    {
        this.CurrentState = GateState.Opening;
        this.TimeWhenOpened = Time.timeSinceLevelLoad;
    }

    public void Open(float time)
    {
        // The new value stays in the field, so it also applies to every later plain Open call.
        this.TimeToClose = time;
        this.Open();
    }

    public void Close()
    {
        this.CurrentState = GateState.Closing;
    }

    public void SaveCurrentPosition()
    {
        this.OriginalPosition = base.transform.position.y;
        this.OriginalRotation = base.transform.localRotation.eulerAngles.y;
    }

	// Use this for initialization
    private void Start()
    {
        this.SaveCurrentPosition();
        this.CurrentState = GateState.Stopped;
    }

    private void DebugKeyControl()
    {
        if (Input.GetKeyDown(KeyCode.O) && Application.platform == RuntimePlatform.WindowsEditor)
        {
            print("Opening gate");
            this.Open();
        }
        if (Input.GetKeyDown(KeyCode.C) && Application.platform == RuntimePlatform.WindowsEditor)
        {
            print("Closing gate");
            this.Close();
        }
    }

	// Update is called once per frame
    private void Update()
    {
        this.DebugKeyControl();
        // Once TimeWhenOpened + TimeToClose has passed, this sets Closing on every frame until
        // Open stamps a new time. A gate already at rest is then lowered and snapped back each
        // frame.
        if (Time.timeSinceLevelLoad > (this.TimeWhenOpened + this.TimeToClose))
        {
            this.Close();
        }
        if (this.CurrentState == GateState.Opening)
        {
            if (this.Type == GateType.MoveUp)
            {
                // The gate rises SpeedOpen units per second. With SpeedOpen 3, rest y 2 and
                // Amplitude 3, it passes y 5 in about one second, and the overshoot is translated
                // back to exactly 5 before it stops.
                base.GetComponent<Rigidbody>().transform.Translate(0f, this.SpeedOpen * Time.deltaTime, 0f);
                if (base.transform.position.y > (this.OriginalPosition + this.Amplitude))
                {
                    base.GetComponent<Rigidbody>().transform.Translate(0f, ((this.OriginalPosition + this.Amplitude) - base.transform.position.y), 0f);
                    this.CurrentState = GateState.Stopped;
                }
            }
            else if (this.Type == GateType.Rotate)
            {
                if (this.Direction == GateDirection.Normal)
                {
                    // The gate turns SpeedOpen degrees per frame, not per second, so a rotating
                    // gate opens faster at higher frame rates.
                    base.transform.Rotate(0f, this.SpeedOpen, 0f,Space.World);
                    // The turn is measured from the start angle in 0..360, so it stops past 360 too.
                    if ((base.transform.localRotation.eulerAngles.y - this.OriginalRotation + 360f) % 360f > this.Amplitude)
                    {
                        this.CurrentState = GateState.Stopped;
                    }
                }
                else if (this.Direction == GateDirection.Inverse)
                {
                    base.transform.Rotate(0f, -this.SpeedOpen, 0f,Space.World);
                    // Euler angles are reported in 0..360, so the inverse turn is measured downward
                    // from the start angle, e.g. from 0 with Amplitude 90 it stops below 270.
                    if ((this.OriginalRotation - base.transform.localRotation.eulerAngles.y + 360f) % 360f > this.Amplitude)
                    {
                        this.CurrentState = GateState.Stopped;
                    }
                }
            }
            else
            {
                Debug.LogWarning("Unknown gate type");
            }
        }
        else if (this.CurrentState == GateState.Closing)
        {
            if (this.Type == GateType.MoveUp)
            {
                // The gate drops at SpeedClose units per second, so with the defaults it covers a
                // 3-unit opening in 0.3 seconds. Any undershoot below the rest height is then
                // translated back up.
                base.GetComponent<Rigidbody>().transform.Translate(0f, -this.SpeedClose * Time.deltaTime, 0f);
                if (base.transform.position.y < this.OriginalPosition)
                {
                    base.GetComponent<Rigidbody>().transform.Translate(0f, this.OriginalPosition - base.transform.position.y, 0f);
                    this.CurrentState = GateState.Stopped;
                }
            }
            else if (this.Type != GateType.Rotate)
            {
                Debug.LogWarning("Unknown gate type");
            }
        }
    }
}
