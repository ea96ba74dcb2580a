/*
 * Input backend that ignores initialization and reports no input. Every button query returns false
 * and every axis query returns 0, so callers see an idle controller and no callbacks are ever
 * stored.
 */
using UnityEngine;

public class InputInterfaceSwitch : InputInterface
{
	public InputInterfaceSwitch()
	{
	}

	public override void Initialize(InputInterface.OnGamepadDisconnected _disCallback, InputInterface.OnGamepadReconected _recCallback)
	{
	}

	public override void UpdateState()
	{
	}

	public override bool GetButtonDown(InputInterface.InputButton b)
	{
		return false;
	}

	public override bool GetButtonUp(InputInterface.InputButton b)
	{
		return false;
	}

	public override bool GetButton(InputInterface.InputButton b)
	{
		return false;
	}

	public override float GetAxis(InputInterface.InputAxis b)
	{
		return 0f;
	}
}
