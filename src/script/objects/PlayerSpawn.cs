using UnityEngine;

/// <summary>
/// A place of a scene where a youtuber appears: the main player's or one for the others, with the dress code of
/// the spot if it has its own, and the pose he takes there.
/// </summary>
public class PlayerSpawn : MonoBehaviour
{
    public bool isMainPlayer;

    [Header("Dresscode")]
    public bool overrideDresscode;
    public EventDAO.DressCode dresscode;
    public EventDAO.DressCodeColor color;

    [Header("Pose")]
    public string animationName;

    /// <summary>
    /// The youtuber just spawned here: he looks where the spot looks and takes its pose
    /// </summary>
    public void SetupPlayer(PlayerStateManager player)
    {
        if (player == null)
        {
            return;
        }
        player.transform.rotation = transform.rotation;
        if (!string.IsNullOrEmpty(animationName))
        {
            player.AnimatorPlay(animationName, 0);
        }
    }
}
