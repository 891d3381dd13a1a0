/*
 * Base for anything that walks a district's waypoint loop. Init stores the owning district, the
 * waypoint tag and a first destination. Touching the current destination's trigger asks the
 * district for the next waypoint. SetDestination is virtual so that subclasses can drive actual
 * movement.
 */
using UnityEngine;

public class DistrictEntity : MonoBehaviour
{
    protected BaseDistrict DistrictParent;
    protected DistrictWaypoint CurrentDestination;

    private string _waypointTag;

    public void Init(BaseDistrict districtParent, DistrictWaypoint firstDestination, string waypointTag)
    {
        DistrictParent = districtParent;
        _waypointTag = waypointTag;
        SetDestination(firstDestination);
    }

    /// <summary>
    /// Re-applies the stored waypoint so subclasses re-issue movement after a stop or re-enable.
    /// </summary>
    public void ResetDestination()
    {
        SetDestination(CurrentDestination);
    }

    public virtual void Stop()
    {

    }

    private void OnTriggerEnter(Collider other)
    {
        // Waypoints passed on the way are ignored; only the current destination advances the loop.
        if (other.CompareTag(_waypointTag))
        {
            DistrictWaypoint thisWaypoint = other.GetComponent<DistrictWaypoint>();
            if (!thisWaypoint)
            {
                Debug.LogError(string.Format("Object with tag {0} must have a 'DistrictWaypoint' component.", _waypointTag));
            }
            else if (thisWaypoint == CurrentDestination)
            {
                OnTargetReached();
            }
        }
    }

    protected virtual void OnTargetReached()
    {
        SetDestination(DistrictParent.GetNextWaypoint(CurrentDestination));
    }

    protected virtual void SetDestination(DistrictWaypoint waypoint)
    {
        CurrentDestination = waypoint;
    }
}
