/*
 * A district that spawns random traffic prefabs and tags its waypoints with the traffic tag.
 */
using UnityEngine;

public class TrafficDistrict : BaseDistrict
{ 
    protected override GameObject GetEntityToSpawn()
    {
        return Mayor.Instance.TrafficPrefabs[Random.Range(0, Mayor.Instance.TrafficPrefabs.Length)];
    }

    protected override string GetWaypointTag()
    {
        return Mayor.TrafficWaypointsTag;
    }
}
