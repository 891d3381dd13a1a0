/*
 * A traffic vehicle that follows its district's waypoints with a NavMeshAgent. SetDestination
 * moves the agent but stops it at once while a fight is running. Re-enabling or advancing during a
 * fight therefore leaves it halted until OnFight(false).
 */
using UnityEngine;

public class TrafficAgent : DistrictEntity
{
    private NavMeshAgent _navAgent;

    protected virtual void Awake()
    {
        _navAgent = GetComponent<NavMeshAgent>();
    }

    protected override void SetDestination(DistrictWaypoint waypoint)
    {
        base.SetDestination(waypoint);

        if (_navAgent.enabled && _navAgent.isOnNavMesh)
        {
            _navAgent.Resume();
            _navAgent.SetDestination(CurrentDestination.Position);
        }

        if (FightManager.Instance && FightManager.Instance.IsFight)
        {
            Stop();
        }
    }

    public override void Stop()
    {
        base.Stop();

        // Stop is called during fights, when the agent may be disabled.
        if (_navAgent.isActiveAndEnabled)
            _navAgent.Stop();
    }
}
