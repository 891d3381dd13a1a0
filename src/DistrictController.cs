/*
 * Spawns citizens and enemies on the district's waypoints, up to a cap of
 * Mayor.DistPopulationDensity times _relativeSize. After the initial spawns in Start, Update adds
 * one more entity after each random delay while below the cap. OnEntityDisapeared gives a slot
 * back.
 */
using System.Collections.Generic;
using UnityEngine;

public class DistrictController : BaseDistrict
{
    [SerializeField] private int _relativeSize;

    private int _maxEntityCount, _currentEntityCount;

    private float _entitySpawnTimer;

    protected override void Start()
    {
        // Set before base.Start, because the initial per-waypoint spawns go through the capped
        // override; e.g. size 2 gives 10.
        _maxEntityCount = Mayor.DistPopulationDensity * _relativeSize;

        _entitySpawnTimer = Mayor.EntitySpawnDelay;

        base.Start();
    }

    protected override void Update()
    {
        // A full district pauses the timer instead of letting it run down.
        if (_currentEntityCount >= _maxEntityCount)
            return;

        _entitySpawnTimer -= Time.deltaTime;
        if (_entitySpawnTimer <= 0f)
        {
            // Each read of the delay is a fresh random value of 2 to 6 seconds.
            _entitySpawnTimer = Mayor.EntitySpawnDelay;
            SpawnEntity();
        }
    }

    protected override void SpawnEntity(int waypointIndex = -1)
    {
        if (_currentEntityCount >= _maxEntityCount)
            return;

        base.SpawnEntity(waypointIndex);

        _currentEntityCount++;
    }

    protected override GameObject GetEntityToSpawn()
    {
        GameObject entityToSpawn;
        float spawnRoll = Random.value;
        // A roll of 0.6 or more gives an enemy (40%); otherwise a citizen (60%).
        if (spawnRoll >= 0.6f)
        {
            entityToSpawn = Mayor.Instance.EnemyPrefabs[Random.Range(0, Mayor.Instance.EnemyPrefabs.Length)];
        }
        else
        {
            entityToSpawn = Mayor.Instance.CitizenPrefabs[Random.Range(0, Mayor.Instance.CitizenPrefabs.Length)];
        }

        return entityToSpawn;
    }

    public override void OnEntityDisapeared(DistrictEntity entity)
    {
        // Freeing the slot lets Update resume spawning.
        _currentEntityCount--;
        EntityList.Remove(entity);
    }

    protected override string GetWaypointTag()
    {
        return Mayor.WaypointsTag;
    }
}
