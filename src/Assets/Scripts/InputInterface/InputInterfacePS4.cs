/*
 * Variant of the default input mapping that lets the base Initialize store callbacks and possibly
 * install PS4forPC names, then overwrites both tables with plain Input Manager names. Because the
 * replacement runs after base.Initialize, these names always win regardless of the base platform
 * check. Axis queries bypass the table for R2 and read the raw R2 and L2 axes by name.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class InputInterfacePS4 : InputInterfaceDefault
{
	public InputInterfacePS4()
	{
	}

	public override void Initialize(InputInterface.OnGamepadDisconnected _disCallback, InputInterface.OnGamepadReconected _recCallback)
	{
		// Must come first, because the base call may assign its own tables and the assignments
		// below have to overwrite them.
		base.Initialize(_disCallback, _recCallback);
		InputInterfacePS4 inputInterfacePS = this;
		Dictionary<InputInterface.InputAxis, string> dictionary = new Dictionary<InputInterface.InputAxis, string>();
		dictionary.Add(InputInterface.InputAxis.VerticalLeft, "Vertical");
		dictionary.Add(InputInterface.InputAxis.HorizontalLeft, "Horizontal");
		dictionary.Add(InputInterface.InputAxis.VerticalRight, "Vertical Right");
		dictionary.Add(InputInterface.InputAxis.HorizontalRight, "Horizontal Right");
		dictionary.Add(InputInterface.InputAxis.R2, "L2");
		dictionary.Add(InputInterface.InputAxis.VerticalDPad, "VerticalDPad");
		dictionary.Add(InputInterface.InputAxis.HorizontalDPad, "HorizontalDPad");
		inputInterfacePS.axis = dictionary;
		InputInterfacePS4 inputInterfacePS2 = this;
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
		inputInterfacePS2.buttons = dictionary2;
	}

	public override float GetAxis(InputInterface.InputAxis a)
	{
		// R2 returns the sum of the R2 and L2 Input Manager axes read by name, so the R2 entry in
		// the axis table is not consulted here; e.g. 1 and 0.5 give 1.5.
		if (a == InputInterface.InputAxis.R2)
		{
			return Input.GetAxis("R2") + Input.GetAxis("L2");
		}
		return Input.GetAxis(this.axis[a]);
	}
}
