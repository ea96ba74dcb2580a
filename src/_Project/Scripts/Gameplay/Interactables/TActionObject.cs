/*
 * Base for clickable objects. A click clears any open menus, outlining depends on the selected
 * youtuber and on canDoClick, and Start adds an OutlineObject where one is needed.
 */
using UnityEngine;

public class TActionObject : TObject, IInteractable
{
    [Header("Action Object")]
    public Transform trStart;
    public GameObject goCameraWhenUsed;

    public bool canDoClick = true;
    public string literalName;

    public virtual void ClickedObject(Vector3 world)
    {
        UISpawner.RemoveMenu(-1);
        UIController.instance.uiGame.HideIconTutorialMobile();
    }

    public virtual void NotClickedObject()
    {
        UISpawner.RemoveMenu(-1);
    }

    public virtual bool CheckOutline()
    {
        // If Engine is null, the youtuber check is skipped and only canDoClick decides.
        if ((Engine.Get() != null && !Engine.Get().IsSelectedYoutuberInteractable()) || !canDoClick)
        {
            return false;
        }
        return true;

    }

    
    public override void Start()
    {
        // TPlayer and TBasicPCBuyer instances get no outline component, and other objects get one
        // only if they lack it.
        if(!(this is TPlayer) && !(this is TBasicPCBuyer))
        {
            if(GetComponent<OutlineObject>() == null)
            {
                gameObject.AddComponent<OutlineObject>();
            }
        }
    }
}
