/*
 * A base for models that carry the Transform where their object spawns.
 */
using UnityEngine;

public abstract class BaseModel
{
    public Transform SpawnPoint;
}
