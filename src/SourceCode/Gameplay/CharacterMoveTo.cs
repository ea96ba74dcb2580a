/*
 * Switches a character between NavMesh agent mode and a fully disabled state, and exposes its
 * required NavMeshAgent and optional NavMeshObstacle, both cached in Awake.
 */
using UnityEngine;
using UnityEngine.AI;

[RequireComponent(typeof(NavMeshAgent))]
public class CharacterMoveTo : MonoBehaviour
{
    NavMeshAgent agent;
    NavMeshObstacle obstacle;

    public NavMeshAgent GetAgent()
    {
        return agent;
    }

    public NavMeshObstacle GetObtacle()
    {
        return obstacle;
    }

    public void MakeStatic()
    {
    }

    public void MakeAgent()
    {
        // The obstacle is turned off before the agent is enabled, so the two are never both
        // active.
        if (obstacle != null) obstacle.enabled = false;
        if (agent != null) agent.enabled = true;
    }

    public void Disable()
    {
        if (agent != null) agent.enabled = false;
        if (obstacle != null) obstacle.enabled = false;
    }

    void Awake()
    {
        agent = GetComponent<NavMeshAgent>();
        obstacle = GetComponent<NavMeshObstacle>();
    }
}
