/*
 * Keeps a loop of waypoints and the entities that walk it. The waypoints are this object's
 * children, each indexed by its child order and tagged in Awake; each one also adds itself to
 * Waypoints from its own Awake. Start subscribes to the fight event and spawns one entity per
 * waypoint. Entities then ask GetNextWaypoint for each next stop, and the loop wraps to 0.
 * Subclasses choose the prefab and the waypoint tag.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class BaseDistrict : MonoBehaviour
{
    protected List<DistrictWaypoint> Waypoints = new List<DistrictWaypoint>();
    protected List<DistrictEntity> EntityList = new List<DistrictEntity>();

    private Transform _trns;

    public string DistName
    {
        // Needs a parent and a grandparent, and _trns is only set once Awake has run; e.g. "City:
        // North".
        get { return string.Format("{0}: {1}", _trns.parent.parent.name, _trns.parent.name); }
    }

    protected virtual void Awake()
    {
        SetWaypointIndices();
        _trns = transform;
    }

    protected virtual void Start()
    {
        if (FightManager.Instance)
        {
            FightManager.Instance.OnFight += OnFight;
        }
        // Each entity starts at waypoint i; subclasses may refuse some spawns, as
        // DistrictController does past its cap.
        for (int i = 0; i < Waypoints.Count; i++)
        {
            SpawnEntity(i);
        }
    }

    /// <summary>
    /// A fight stops every entity; when it ends, each one re-issues its stored destination rather
    /// than picking a new one.
    /// </summary>
    public void OnFight(bool fight)
    {
        if (fight)
        {
            foreach (DistrictEntity entity in EntityList)
            {
                entity.Stop();
            }
        }
        else
        {
            foreach (DistrictEntity entity in EntityList)
            {
                entity.ResetDestination();
            }
        }
    }

    protected virtual void Update()
    {

    }

    /// <summary>
    /// On re-enable each entity is sent to its current destination again, so it carries on along
    /// the loop from where it was.
    /// </summary>
    public virtual void Disable(bool disable)
    {
        gameObject.SetActive(!disable);

        foreach (DistrictEntity entity in EntityList)
        {
            entity.gameObject.SetActive(!disable);
            if (!disable)
                entity.ResetDestination();
        }
    }

    protected virtual void SpawnEntity(int waypointIndex = -1)
    {
        // Any negative index picks a random waypoint; with 4 waypoints, index 4 logs "Max is 3"
        // and spawns nothing.
        if (waypointIndex >= Waypoints.Count)
        {
            Debug.LogError(string.Format("Waypoint index {0} is too big. Max is {1}.", waypointIndex, Waypoints.Count - 1));
            return;
        }
        GameObject entityToSpawn = GetEntityToSpawn();
        // Random.Range with ints excludes the upper bound, so the pick is 0..Count-1.
        DistrictWaypoint spawnWaypoint = Waypoints[waypointIndex >= 0 ? waypointIndex : Random.Range(0, Waypoints.Count)];
        GameObject obj = Instantiate(entityToSpawn, spawnWaypoint.Position, spawnWaypoint.Trns.rotation) as GameObject;
        DistrictEntity script = obj.GetComponent<DistrictEntity>();
        // The first destination is the waypoint after the spawn point, so the entity moves off at
        // once.
        script.Init(this, GetNextWaypoint(spawnWaypoint), GetWaypointTag());
        EntityList.Add(script);
    }

    protected virtual GameObject GetEntityToSpawn()
    {
        return null;
    }

    public virtual void OnEntityDisapeared(DistrictEntity entity)
    {

    }

    /// <summary>
    /// Searches by the Index field rather than list position, because Waypoints is in registration
    /// order; with 4 waypoints, index 3 wraps to 0. Returns null and logs when no waypoint has that
    /// index.
    /// </summary>
    public DistrictWaypoint GetNextWaypoint(DistrictWaypoint reachedWaypoint)
    {
        int nextIndex = reachedWaypoint.Index + 1;
        if (nextIndex >= Waypoints.Count)
        {
            nextIndex = 0;
        }
        DistrictWaypoint nextWaypoint = Waypoints.FirstOrDefault(w => w.Index == nextIndex);
        if (!nextWaypoint)
        {
            Debug.LogError(string.Format("No waypoint with index {0} at {1}", nextIndex, DistName));
            return null;
        }
        return nextWaypoint;
    }

    public void AddWaypoint(DistrictWaypoint waypoint)
    {
        Waypoints.Add(waypoint);
    }

    /// <summary>
    /// Stops at the first child without a waypoint, so later children keep their serialized index
    /// and tag.
    /// </summary>
    protected void SetWaypointIndices()
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform child = transform.GetChild(i);
            DistrictWaypoint wp = child.GetComponent<DistrictWaypoint>();
            if (!wp)
            {
                Debug.LogError("District controller child must be a waypoint.");
                break;
            }
            wp.Init(i, GetWaypointTag());
        }
    }

    protected virtual string GetWaypointTag()
    {
        return string.Empty;
    }
}
