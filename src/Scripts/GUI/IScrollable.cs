// A screen whose content the gamepad scrolls when the selection reaches its top or bottom.
public interface IScrollable
{
    void ScrollUp();
    void ScrollDown();
}
