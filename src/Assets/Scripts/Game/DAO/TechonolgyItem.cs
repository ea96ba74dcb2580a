// The kinds of technology item: Technology_item.Model.
public class TechonolgyItem
{
    /// <summary>
    /// Each value is set by hand, so reordering the members changes none of them; keep the numbers
    /// as they are.
    /// </summary>
    public enum TYPE
    {
        CASE = 0,
        MONITOR = 1,
        KEYBOARD = 2,
        MOUSE = 3,
        WEBCAM = 4,
        MICRO = 5,
        CROMA = 8,
        MOBILE = 9
    }

    // the parts a working station needs
    public static TYPE[] pcParts = { TYPE.CASE, TYPE.MONITOR, TYPE.KEYBOARD, TYPE.MOUSE, TYPE.WEBCAM, TYPE.MICRO };
}
