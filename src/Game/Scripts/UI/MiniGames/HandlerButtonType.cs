/// <summary>
/// Five buttons, numbered 0 (HBT_Z) to 4 (HBT_FIRE) in declaration order.
/// </summary>
public enum HandlerButtonType
{
	HBT_Z,
	HBT_DOWN,
	HBT_LEFT,
	HBT_RIGHT,
	HBT_FIRE
}
