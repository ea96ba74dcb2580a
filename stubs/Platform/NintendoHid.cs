// Stand-in for the Nintendo Switch SDK's controller namespace nn.hid: the options screens only name the namespace
// (no Switch controller is read here), so it holds the controller styles it defines.
namespace nn.hid
{
    public enum NpadStyle
    {
        None = 0,
        FullKey = 1,
        Handheld = 2,
        JoyDual = 4,
        JoyLeft = 8,
        JoyRight = 16
    }
}
