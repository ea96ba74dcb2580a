/*
 * Moves a console's mando, or the console itself, into a character's hand and back through grab
 * and leave calls. A grab either reparents the real object, saving its local pose to restore
 * later, or spawns a copy that the matching leave destroys. beingUsed is true between a real grab
 * and its leave, and copies never change it. Hand bones are reached through
 * PlayerCustomizer.smc.root's BipedBones.
 */
using UnityEngine;

public class ConsolePlay : MonoBehaviour
{
    /// <summary>
    /// Local pose of mando under its parent, recorded once in Start and restored by Leave.
    /// </summary>
    Quaternion originalrotation;
    Vector3 originalPosition;
    /// <summary>
    /// Local pose of this console before GrabPortable or GrabIpad, restored by LeaveNonPad. A
    /// second grab before leaving overwrites it with the in-hand pose.
    /// </summary>
    Vector3 consoleOriginalPos;
    Quaternion consoleOriginalRot;
    public bool beingUsed = false;
    GameObject copyMando;
    GameObject portableCopy;
    GameObject copyTablet;

    public Transform mando;

    public void Start()
    {
        if (mando)
        {
            originalPosition = mando.localPosition;
            originalrotation = mando.localRotation;
        }
    }

    //! Desde animacion mando
    public void GrabCopy(PlayerStateManager holder)
    {

        // The copy uses the same hand offsets as Grab, so it looks identical while the real mando
        // stays on the console.
        copyMando = GameObject.Instantiate(mando.gameObject);
        copyMando.transform.SetParent(holder.gameObject.GetComponent<PlayerCustomizer>().smc.root.GetComponent<BipedBones>().padBone);
        copyMando.transform.localPosition = new Vector3(0.0081f, 0.0064f, -0.001f);
        copyMando.transform.localRotation = Quaternion.Euler(4.372453f, 86.38051f, 132.1555f);
    }

    public void LeaveCopy()
    {
        if (!copyMando)
            return;

        GameObject.Destroy(copyMando);
    }

    //! Desde animacion mando
    public void Grab(PlayerStateManager holder)
    {
        beingUsed = true;
        mando.transform.SetParent(holder.gameObject.GetComponent<PlayerCustomizer>().smc.root.GetComponent<BipedBones>().padBone);
        mando.localPosition = new Vector3(0.0081f, 0.0064f, -0.001f);
        mando.localRotation = Quaternion.Euler(4.372453f, 86.38051f, 132.1555f);
    }

    //! Desde animacion mando
    public void Leave()
    {
        // The saved pose is applied relative to this object, so it matches the starting pose only
        // when mando began as a direct child of it.
        mando.SetParent(this.gameObject.transform);
        mando.localPosition = originalPosition;
        mando.localRotation = originalrotation;
        beingUsed = false;
    }

    /**
    * Portables
    */

    public void GrabPortable(PlayerStateManager holder)
    {
        consoleOriginalPos = transform.localPosition;
        consoleOriginalRot = transform.localRotation;
        this.transform.SetParent(holder.gameObject.GetComponent<PlayerCustomizer>().smc.root.GetComponent<BipedBones>().handBoneR);
        transform.localPosition = Vector3.zero;
        transform.localRotation = Quaternion.identity;
        beingUsed = true;
    }

    public void GrabPortableCopy(PlayerStateManager holder)
    {
        // Instantiating this.gameObject clones the whole console, this component included, into
        // the right hand.
        portableCopy = GameObject.Instantiate(this.gameObject);
        portableCopy.transform.SetParent(holder.gameObject.GetComponent<PlayerCustomizer>().smc.root.GetComponent<BipedBones>().handBoneR);
        portableCopy.transform.localPosition = Vector3.zero;
        portableCopy.transform.localRotation = Quaternion.identity;
    }

    public void LeavePortableCopy()
    {
        if (!portableCopy)
            return;

        GameObject.Destroy(portableCopy);
    }

    /**
   *  IPAD
   */

    //tablet
    public void GrabIpadCopy(PlayerStateManager holder)
    {
        Debug.Log("IPAAAAAAAAD COPY");
        copyTablet = GameObject.Instantiate(this.gameObject);
        copyTablet.transform.SetParent(holder.gameObject.GetComponent<PlayerCustomizer>().smc.root.GetComponent<BipedBones>().handBoneL);
        copyTablet.transform.localPosition = Vector3.zero;
        copyTablet.transform.localRotation = Quaternion.identity;

    }

    public void LeaveTabletCopy()
    {
        if (!copyTablet)
            return;

        GameObject.Destroy(copyTablet);
    }


    //! Desde animacion mando
    public void GrabIpad(PlayerStateManager holder)
    {
        Debug.Log("IPAAAAAAAAAAAD");
        consoleOriginalPos = transform.localPosition;
        consoleOriginalRot = transform.localRotation;
        this.transform.SetParent(holder.gameObject.GetComponent<PlayerCustomizer>().smc.root.GetComponent<BipedBones>().handBoneL);
        transform.localPosition = Vector3.zero;
        // The tablet is turned 180 degrees about Y in the left hand, while the portable keeps
        // identity rotation.
        Quaternion localrot = Quaternion.Euler(new Vector3(0, 180, 0));
        transform.localRotation = localrot;
        beingUsed = true;
    }


    //! Leave portable y leave IPad
    public void LeaveNonPad()
    {
        TGenericConsole tgc = GetComponent<TGenericConsole>();
        if (tgc != null)
        {
            // A TGenericConsole goes back under the destination the objectsLoader gives for its
            // owned platform; anything else is detached to the scene root.
            DAO.Gaming_platforms_owned gp_owned = GamingPlatformDAO.GetPlatformOwned(tgc.platform);
            Transform destiny = Engine.Get().objectsLoader.GetConsoleDestiny(gp_owned);
            transform.SetParent(destiny);
        }
        else
        {
            transform.SetParent(null);
        }

        // The saved local pose is applied under the new parent. With no parent it becomes a world
        // pose, so a saved (0, 1, 0) lands at world height 1.
        transform.localPosition = consoleOriginalPos;
        transform.localRotation = consoleOriginalRot;
        beingUsed = false;
    }
}
