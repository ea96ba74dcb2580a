/*
 * Declares the device abstraction that InputEventManager polls each frame. Initialize registers
 * the disconnect and reconnect callbacks. UpdateState refreshes the device state. The button and
 * axis queries then report that frame's values for the logical buttons and axes listed below, so
 * device code stays out of the event logic.
 */
using System;
using UnityEngine;
using UnityEngine.Rendering;

public abstract class InputInterface{

    public abstract void Initialize( OnGamepadDisconnected _disCallback, OnGamepadReconected _recCallback );
    public delegate void OnGamepadDisconnected();
    public delegate void OnGamepadReconected();
    public enum InputButton{
        Action = 0,
        Submit,
        Cancel,
        Alt1,
        Alt2,
        L1,
        R1,
        L3,
        R3,
        Back,
        Start
    }
    public enum InputAxis{
        VerticalLeft = 0,
        HorizontalLeft,
        VerticalRight,
        HorizontalRight,
        VerticalDPad,
        HorizontalDPad,
        L2,
        R2
    }

    public abstract void UpdateState();
    public abstract bool GetButtonDown( InputButton b );
    public abstract bool GetButtonUp(InputButton b);
    public abstract bool GetButton(InputButton b);
    public abstract float GetAxis( InputAxis b );
}
