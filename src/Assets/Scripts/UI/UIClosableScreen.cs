/// <summary>
/// A screen that fills itself on In and that the cancel input closes through ButtonClose while it is open.
/// </summary>
public abstract class UIClosableScreen : UIGenericScreen
{
    public override void OnDisable()
    {
        base.OnDisable();
        InputEventManager.OnCancel -= ButtonClose;
    }

    public override void In(delegate_InFinished callback = null)
    {
        base.In();

        FillData();

        if (callback != null)
            callback();

        InputEventManager.OnCancel += ButtonClose;
    }

    public override void Out(delegate_OutFinished callback = null)
    {
        InputEventManager.OnCancel -= ButtonClose;
        base.Out();

        if (callback != null)
            callback();
    }

    public abstract void ButtonClose();
}
