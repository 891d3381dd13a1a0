/*
 * Holds spawn settings shared by the districts and entities. Awake publishes the instance through
 * Instance. It also holds the prefab arrays, effects and the tags given to waypoints.
 */
using UnityEngine;

public class Mayor : MonoBehaviour
{
    public const int DistPopulationDensity = 5;
    public const float EnemySpawnChance = 0.4f;

    public static Mayor Instance;

    public GameObject[] CitizenPrefabs;
    public GameObject[] EnemyPrefabs;
    public GameObject[] TrafficPrefabs;

    public GameObject AidsParticleEffect;
    public GameObject HidObjParticleEffect;

    public GameObject MoneyPrefab;

    public static string TrafficWaypointsTag = "TrafficWaypoint";
    public static string WaypointsTag = "Waypoint";

    public static float EntitySpawnDelay
    {
        // Re-rolled on each read: 5 plus a value from -3 to 1 gives 2 to 6 seconds.
        get { return 5 + Random.Range(-3, 2); }
    }

    private void Awake()
    {
        Instance = this;
    }
}
