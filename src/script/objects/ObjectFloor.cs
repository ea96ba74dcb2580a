using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A storey of the house. Storeys above the one the camera shows (Game.currentActiveFloor) are hidden: their
/// renderers and colliders are off and their PCs stop smoking.
/// </summary>
public class ObjectFloor : MonoBehaviour
{
    public int floor;

    [HideInInspector]
    public bool isVisible = true;

    List<Renderer> renderers = new List<Renderer>();
    List<Collider> colliders = new List<Collider>();
    List<TComputer> computers = new List<TComputer>();
    bool collected;

    void Start()
    {
        Register(Game.instance);
        Game.eventSceneChangeFloor += OnSceneChangeFloor;
    }

    void OnDestroy()
    {
        Game.eventSceneChangeFloor -= OnSceneChangeFloor;
    }

    void Update()
    {
        // Game makes its list again when a game starts
        Register(Game.instanceLight);
    }

    void Register(Game game)
    {
        if (game != null && game.floorObjects != null && !game.floorObjects.Contains(this))
        {
            game.floorObjects.Add(this);
        }
    }

    void OnSceneChangeFloor()
    {
        _UpdateFloorVisibility(false);
    }

    /// <summary>
    /// Takes the renderers, colliders and PCs of the storey
    /// </summary>
    public void CollectChildcomponents()
    {
        renderers.Clear();
        renderers.AddRange(GetComponentsInChildren<Renderer>(true));
        colliders.Clear();
        colliders.AddRange(GetComponentsInChildren<Collider>(true));
        computers.Clear();
        computers.AddRange(GetComponentsInChildren<TComputer>(true));
        collected = true;
    }

    /// <summary>
    /// Shows the storey if it is not above the current one; force applies it even if it did not change
    /// </summary>
    public void _UpdateFloorVisibility(bool force)
    {
        if (!collected)
        {
            CollectChildcomponents();
        }

        Game game = Game.instanceLight;
        bool show = game == null || floor <= game.currentActiveFloor;
        if (!force && show == isVisible)
        {
            return;
        }
        isVisible = show;

        for (int i = 0; i < renderers.Count; i++)
        {
            if (renderers[i] != null)
            {
                renderers[i].enabled = show;
            }
        }
        for (int i = 0; i < colliders.Count; i++)
        {
            if (colliders[i] != null)
            {
                colliders[i].enabled = show;
            }
        }
        for (int i = 0; i < computers.Count; i++)
        {
            if (computers[i] == null)
            {
                continue;
            }
            if (show)
            {
                computers[i].OnFloorEnable();
            }
            else
            {
                computers[i].OnFloorDisable();
            }
        }
    }
}
