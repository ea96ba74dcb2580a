/*
 * Translates the game's abstract InputAxis and InputButton values into Unity Input Manager axis
 * names, and answers button and axis queries by looking the name up and calling UnityEngine.Input.
 * The constructor installs one pair of name tables. Initialize must run afterwards: it stores the
 * disconnect and reconnect callbacks and records whether a joystick is present. When the gamepad
 * platform type reports PS4, it also replaces both tables with the PS4forPC-suffixed names.
 * UpdateGamepadState polls the joystick name on a one-second unscaled timer and fires a stored
 * callback only when the connected flag flips.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class InputInterfaceDefault : InputInterface
{
	/// <summary>
	/// Maps each abstract axis to an Input Manager name. Initialize and subclasses replace the
	/// whole dictionary rather than editing entries, so looking up a key absent from the current
	/// table throws KeyNotFoundException.
	/// </summary>
	public Dictionary<InputInterface.InputAxis, string> axis;

	public Dictionary<InputInterface.InputButton, string> buttons;

	/// <summary>
	/// Last observed connection state; a poll fires a callback only when it disagrees with this
	/// value.
	/// </summary>
	private bool isGamepadConnected;

	/// <summary>
	/// Seconds of unscaled time left before the next joystick poll; reset to 1 after every poll.
	/// </summary>
	private float gamepadConnectedtimer = 1f;

	private OnGamepadDisconnected disCallback;

	private OnGamepadReconected recCallback;

	public InputInterfaceDefault()
	{
		Dictionary<InputInterface.InputAxis, string> dictionary = new Dictionary<InputInterface.InputAxis, string>();
		dictionary.Add(InputInterface.InputAxis.VerticalLeft, "Vertical");
		dictionary.Add(InputInterface.InputAxis.HorizontalLeft, "Horizontal");
		dictionary.Add(InputInterface.InputAxis.VerticalRight, "Vertical Right");
		dictionary.Add(InputInterface.InputAxis.HorizontalRight, "Horizontal Right");
		dictionary.Add(InputInterface.InputAxis.VerticalDPad, "VerticalDPad");
		dictionary.Add(InputInterface.InputAxis.HorizontalDPad, "HorizontalDPad");
		dictionary.Add(InputInterface.InputAxis.L2, "L2");
		dictionary.Add(InputInterface.InputAxis.R2, "R2");
		this.axis = dictionary;
		Dictionary<InputInterface.InputButton, string> dictionary2 = new Dictionary<InputInterface.InputButton, string>();
		dictionary2.Add(InputInterface.InputButton.Action, "Action");
		dictionary2.Add(InputInterface.InputButton.Submit, "Submit");
		dictionary2.Add(InputInterface.InputButton.Cancel, "Cancel");
		dictionary2.Add(InputInterface.InputButton.Alt1, "Alt1");
		dictionary2.Add(InputInterface.InputButton.Alt2, "Alt2");
		dictionary2.Add(InputInterface.InputButton.L1, "L1");
		dictionary2.Add(InputInterface.InputButton.R1, "R1");
		dictionary2.Add(InputInterface.InputButton.L3, "L3");
		dictionary2.Add(InputInterface.InputButton.R3, "R3");
		dictionary2.Add(InputInterface.InputButton.Back, "Back");
		dictionary2.Add(InputInterface.InputButton.Start, "Start");
		this.buttons = dictionary2;
	}

	public override void Initialize(OnGamepadDisconnected _disCallback, OnGamepadReconected _recCallback)
	{
		this.disCallback = _disCallback;
		this.recCallback = _recCallback;
		string firstActiveJoystickName = InputEventManager.GetFirstActiveJoystickName();
		// A null or empty name from the first active joystick counts as disconnected. This seeds
		// the flag, so the first poll fires a callback only if this reading has since changed.
		this.isGamepadConnected = !string.IsNullOrEmpty(firstActiveJoystickName);
		// The platform is queried only here, so the tables are not swapped again later; GetAxis
		// checks the platform separately on each call.
		if (InputEventManager.GetGamepadPlatformType() == GamepadPlatformType.PS4)
		{
			InputInterfaceDefault inputInterfaceDefault = this;
			Dictionary<InputInterface.InputAxis, string> dictionary = new Dictionary<InputInterface.InputAxis, string>();
			dictionary.Add(InputInterface.InputAxis.VerticalLeft, "Vertical");
			dictionary.Add(InputInterface.InputAxis.HorizontalLeft, "Horizontal");
			dictionary.Add(InputInterface.InputAxis.VerticalRight, "Vertical Right PS4forPC");
			dictionary.Add(InputInterface.InputAxis.HorizontalRight, "Horizontal Right PS4forPC");
			dictionary.Add(InputInterface.InputAxis.VerticalDPad, "VerticalDPadPS4forPC");
			dictionary.Add(InputInterface.InputAxis.HorizontalDPad, "HorizontalDPadPS4forPC");
			dictionary.Add(InputInterface.InputAxis.L2, "L2PS4forPC");
			dictionary.Add(InputInterface.InputAxis.R2, "R2PS4forPC");
			inputInterfaceDefault.axis = dictionary;
			InputInterfaceDefault inputInterfaceDefault2 = this;
			Dictionary<InputInterface.InputButton, string> dictionary2 = new Dictionary<InputInterface.InputButton, string>();
			dictionary2.Add(InputInterface.InputButton.Action, "ActionPS4forPC");
			dictionary2.Add(InputInterface.InputButton.Submit, "SubmitPS4forPC");
			dictionary2.Add(InputInterface.InputButton.Cancel, "CancelPS4forPC");
			dictionary2.Add(InputInterface.InputButton.Alt1, "Alt1PS4forPC");
			dictionary2.Add(InputInterface.InputButton.Alt2, "Alt2PS4forPC");
			dictionary2.Add(InputInterface.InputButton.L1, "L1PS4forPC");
			dictionary2.Add(InputInterface.InputButton.R1, "R1PS4forPC");
			dictionary2.Add(InputInterface.InputButton.L3, "L3PS4forPC");
			dictionary2.Add(InputInterface.InputButton.R3, "R3PS4forPC");
			dictionary2.Add(InputInterface.InputButton.Back, "BackPS4forPC");
			dictionary2.Add(InputInterface.InputButton.Start, "StartPS4forPC");
			inputInterfaceDefault2.buttons = dictionary2;
		}
	}

	public override void UpdateState()
	{
	}

	/// <summary>
	/// True only during the frame the mapped button went down. An enum value with no table entry
	/// throws KeyNotFoundException before Unity is asked.
	/// </summary>
	public override bool GetButtonDown(InputInterface.InputButton b)
	{
		return Input.GetButtonDown(this.buttons[b]);
	}

	public override bool GetButtonUp(InputInterface.InputButton b)
	{
		return Input.GetButtonUp(this.buttons[b]);
	}

	public override bool GetButton(InputInterface.InputButton b)
	{
		return Input.GetButton(this.buttons[b]);
	}

	public override float GetAxis(InputInterface.InputAxis a)
	{
		// Reads InputEventManager.currentPlatformType on every call, not the value Initialize
		// checked.
		if (InputEventManager.currentPlatformType == GamepadPlatformType.PS4)
		{
			if (a == InputInterface.InputAxis.R2)
			{
				// On PS4 an R2 query returns the sum of both trigger axes, e.g. R2 at 0.6 and L2
				// at 0.3 give 0.9. An L2 query on its own still reads only L2.
				return Input.GetAxis(this.axis[InputInterface.InputAxis.R2]) + Input.GetAxis(this.axis[InputInterface.InputAxis.L2]);
			}
		}
		return Input.GetAxis(this.axis[a]);
	}

	private void UpdateGamepadState()
	{
		// Counts down with unscaledDeltaTime, so polling continues while Time.timeScale is 0. At
		// 60 frames per second a poll happens about once every 60 calls.
		if (this.gamepadConnectedtimer > 0f)
		{
			this.gamepadConnectedtimer -= Time.unscaledDeltaTime;
		}
		else
		{
			string firstActiveJoystickName = InputEventManager.GetFirstActiveJoystickName();
			if (string.IsNullOrEmpty(firstActiveJoystickName))
			{
				// Fires only on the edge from connected to disconnected, so a controller left
				// unplugged triggers the callback once, not every second.
				if (this.isGamepadConnected)
				{
					this.isGamepadConnected = false;
					if (this.disCallback != null)
					{
						this.disCallback();
					}
				}
			}
			else if (!this.isGamepadConnected)
			{
				this.isGamepadConnected = true;
				if (this.recCallback != null)
				{
					this.recCallback();
				}
			}
			this.gamepadConnectedtimer = 1f;
		}
	}
}
