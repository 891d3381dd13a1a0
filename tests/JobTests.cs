using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

// Runs the city scene as the start builds it; one class, so the engine's scene is never shared.
public class JobTests
{
    private const BindingFlags Hidden = BindingFlags.Instance | BindingFlags.NonPublic;

    /// <summary>
    /// The first frames, with the player inside the city; enemies true or false gives a district of
    /// enemies or of citizens only.
    /// </summary>
    private static CityScene Started(bool? enemies = null)
    {
        CityScene scene = CityScene.Build();
        if (enemies == true)
            Mayor.Instance.CitizenPrefabs = Mayor.Instance.EnemyPrefabs;
        if (enemies == false)
            Mayor.Instance.EnemyPrefabs = Mayor.Instance.CitizenPrefabs;
        CityScene.Run(2 * CityScene.FrameTime);
        scene.PlayerContact(true);
        return scene;
    }

    private static NavMeshAgent Agent(Component entity)
    {
        return entity.GetComponent<NavMeshAgent>();
    }

    private static DistrictWaypoint[] Waypoints(BaseDistrict district)
    {
        return district.GetComponentsInChildren<DistrictWaypoint>();
    }

    [Fact]
    public void DistrictStartsWithOneEntityPerWaypointUpToItsCap()
    {
        CityScene scene = Started();
        DistrictWaypoint[] waypoints = Waypoints(scene.District);
        List<DistrictEntity> entities = CityScene.Entities(scene.District);
        Assert.Equal(4, entities.Count);
        for (int i = 0; i < 4; i++)
        {
            Assert.True(entities[i] is Human || entities[i] is Enemy);
            Assert.Equal(waypoints[i].Position, entities[i].transform.position);
            Assert.Equal(waypoints[(i + 1) % 4].Position, Agent(entities[i]).destination);
        }

        scene = CityScene.Build(0);
        CityScene.Run(CityScene.FrameTime);
        Assert.Empty(CityScene.Entities(scene.District));
    }

    [Fact]
    public void SpawnsAreAboutFortyPercentEnemiesTwoToSixSecondsApart()
    {
        CityScene scene = CityScene.Build();
        MethodInfo pick = typeof(DistrictController).GetMethod("GetEntityToSpawn", Hidden);
        int enemies = Enumerable.Range(0, 1000).Count(_ => pick.Invoke(scene.District, null) == Mayor.Instance.EnemyPrefabs[0]);
        Assert.InRange(enemies, 300, 500);
        Assert.Equal(new[] { 2f, 3f, 4f, 5f, 6f }, Enumerable.Range(0, 1000).Select(_ => Mayor.EntitySpawnDelay).Distinct().OrderBy(d => d));
    }

    [Fact]
    public void DistrictRefillsToItsCapAndADeathFreesASlot()
    {
        CityScene scene = Started();
        List<DistrictEntity> entities = CityScene.Entities(scene.District);
        FieldInfo timer = typeof(DistrictController).GetField("_entitySpawnTimer", Hidden);
        CityScene.Run(6f);
        Assert.Equal(5, entities.Count);
        object waiting = timer.GetValue(scene.District);
        CityScene.Run(20f);
        Assert.Equal(5, entities.Count);
        Assert.Equal(waiting, timer.GetValue(scene.District));
        ((LivingEntity)entities[0]).TakeDamage(100f);
        Assert.Equal(4, entities.Count);
        CityScene.Run(6f);
        Assert.Equal(5, entities.Count);
    }

    [Fact]
    public void EntityWalksItsRouteOfNumberedWaypoints()
    {
        CityScene scene = Started();
        DistrictWaypoint[] waypoints = Waypoints(scene.District);
        Assert.Equal(new[] { 0, 1, 2, 3 }, waypoints.Select(w => w.Index));
        Assert.All(waypoints, w => Assert.Equal(Mayor.WaypointsTag, w.tag));
        DistrictEntity walker = CityScene.Entities(scene.District)[0];
        CityScene.Touch(walker, waypoints[1]);
        Assert.Equal(waypoints[2].Position, Agent(walker).destination);
    }

    [Fact]
    public void RouteWrapsToTheFirstWaypointAndOtherContactsAreIgnored()
    {
        CityScene scene = Started();
        DistrictWaypoint[] waypoints = Waypoints(scene.District);
        DistrictEntity last = CityScene.Entities(scene.District)[3];
        CityScene.Touch(last, waypoints[2]);
        CityScene.Touch(last, Waypoints(scene.Traffic)[0]);
        Assert.Equal(waypoints[0].Position, Agent(last).destination);
        CityScene.Touch(last, waypoints[0]);
        Assert.Equal(waypoints[1].Position, Agent(last).destination);
    }

    [Fact]
    public void RouteFaultsAreLoggedAsErrors()
    {
        CityScene scene = Started();
        StringWriter errors = new StringWriter();
        System.Console.SetError(errors);
        DistrictEntity walker = CityScene.Entities(scene.District)[0];
        CityScene.Touch(walker, scene.Player);
        Assert.Equal("", errors.ToString());

        GameObject sign = CityScene.Child("Sign", null);
        sign.tag = Mayor.WaypointsTag;
        CityScene.Touch(walker, sign.AddComponent<Collider>());
        CityScene.Waypoint(CityScene.Child("Square", null).transform, 0f, 0f);
        GameObject broken = CityScene.Child("Broken", scene.Detector.transform);
        broken.SetActive(false);
        DistrictWaypoint first = CityScene.Waypoint(broken.transform, 0f, 0f);
        CityScene.Child("Lamp", broken.transform);
        CityScene.Waypoint(broken.transform, 0f, 0f);
        BaseDistrict district = broken.AddComponent<TrafficDistrict>();
        broken.SetActive(true);
        district.GetNextWaypoint(first);
        typeof(BaseDistrict).GetMethod("SpawnEntity", Hidden).Invoke(scene.Traffic, new object[] { 3 });
        Assert.Equal(3, CityScene.Entities(scene.Traffic).Count);

        string log = errors.ToString();
        Assert.Contains("Object with tag Waypoint must have a 'DistrictWaypoint' component.", log);
        Assert.Contains("Waypoint must be a child of district script.", log);
        Assert.Contains("District controller child must be a waypoint.", log);
        Assert.Contains("No waypoint with index 1 at City: Downtown", log);
        Assert.Contains("Waypoint index 3 is too big. Max is 2.", log);
    }

    [Fact]
    public void CarsDriveFromTrafficWaypointToTrafficWaypoint()
    {
        CityScene scene = Started();
        DistrictWaypoint[] waypoints = Waypoints(scene.Traffic);
        Assert.All(waypoints, w => Assert.Equal(Mayor.TrafficWaypointsTag, w.tag));
        DistrictEntity car = CityScene.Entities(scene.Traffic)[0];
        Assert.IsType<TrafficAgent>(car);
        Assert.Equal(waypoints[0].Position, car.transform.position);
        Assert.Equal(waypoints[1].Position, Agent(car).destination);
        CityScene.Touch(car, waypoints[1]);
        Assert.Equal(waypoints[2].Position, Agent(car).destination);
    }

    [Fact]
    public void DistrictsSwitchWithThePlayersPresence()
    {
        CityScene scene = Started();
        CityScene.Run(2f);
        Assert.True(scene.District.gameObject.activeSelf);

        scene = CityScene.Build();
        CityScene.Run(1f);
        DistrictEntity walker = CityScene.Entities(scene.District)[0];
        Assert.True(walker.gameObject.activeSelf);
        CityScene.Run(CityScene.FrameTime);
        Assert.False(scene.District.gameObject.activeSelf);
        Assert.False(scene.Traffic.gameObject.activeSelf);
        Assert.False(walker.gameObject.activeSelf);
        Agent(walker).SetDestination(Vector3.zero);
        scene.PlayerContact(true);
        Assert.True(scene.District.gameObject.activeSelf);
        Assert.True(walker.gameObject.activeSelf);
        Assert.Equal(Waypoints(scene.District)[1].Position, Agent(walker).destination);
        scene.PlayerContact(false);
        Assert.False(scene.Traffic.gameObject.activeSelf);
    }

    [Fact]
    public void DistrictsHaltDuringAFightAndGoOnAfterIt()
    {
        CityScene scene = Started(true);
        List<DistrictEntity> cars = CityScene.Entities(scene.Traffic);
        scene.StandBy((Enemy)CityScene.Entities(scene.District)[0]);
        Assert.True(FightManager.Instance.IsFight);
        Assert.All(cars, c => Assert.True(Agent(c).isStopped));
        CityScene.Touch(cars[0], Waypoints(scene.Traffic)[1]);
        Assert.True(Agent(cars[0]).isStopped);
        FightManager.Instance.StartFight(false);
        Assert.All(cars, c => Assert.False(Agent(c).isStopped));
        Assert.Equal(Waypoints(scene.Traffic)[2].Position, Agent(cars[0]).destination);
    }

    [Fact]
    public void NearestEnemyFightsAndHitsThePlayerUntilDead()
    {
        CityScene scene = Started(true);
        Enemy other = (Enemy)CityScene.Entities(scene.District)[0];
        Enemy enemy = (Enemy)CityScene.Entities(scene.District)[1];
        other.Tform.position = new Vector3(25f, 0f, 0f);
        scene.StandBy(enemy);
        Assert.True(FightManager.Instance.IsFight);
        Assert.True(Agent(enemy).isStopped);
        Assert.True(enemy.GetComponent<Animator>().applyRootMotion);
        Assert.Equal(1f, scene.UI.EnemyHealthbar.value);
        Assert.False(enemy.Healthbar.gameObject.activeSelf);
        Assert.False(enemy.GetComponent<Collider>().enabled);
        CityScene.Run(20f);
        Assert.Equal(0f, scene.Player.Health);
        Assert.Equal(2f, Agent(other).speed);
        Assert.Equal(Waypoints(scene.District)[1].Position, Agent(other).destination);

        // An enemy killed while chasing outside a fight leaves the next fight to a living one.
        scene = Started(true);
        Enemy dead = (Enemy)CityScene.Entities(scene.District)[0];
        Enemy living = (Enemy)CityScene.Entities(scene.District)[1];
        scene.Player.transform.position = new Vector3(10f, 0f, 0f);
        CityScene.Run(CityScene.FrameTime);
        dead.TakeDamage(30f);
        CityScene.Run(2f);
        dead.Tform.position = scene.Player.transform.position;
        living.Tform.position = new Vector3(11f, 0f, 0f);
        CityScene.Run(2f);
        Assert.True(FightManager.Instance.IsFight);
        Assert.True(Agent(living).isStopped);
        Assert.True(scene.Player.Health < 100f);
    }

    [Fact]
    public void EnemyChasesWithinTenAndAgainAfterAFight()
    {
        CityScene scene = Started(true);
        Enemy enemy = (Enemy)CityScene.Entities(scene.District)[0];
        scene.Player.transform.position = new Vector3(0f, 0f, 9f);
        CityScene.Run(0.5f);
        Assert.Equal(5f, Agent(enemy).speed);
        Assert.Equal(scene.Player.transform.position, Agent(enemy).destination);
        scene.Player.transform.position = new Vector3(0f, 0f, 11f);
        CityScene.Run(CityScene.FrameTime);
        Assert.Equal(2f, Agent(enemy).speed);
        Assert.Equal(Waypoints(scene.District)[1].Position, Agent(enemy).destination);

        scene.StandBy(enemy);
        FightManager.Instance.StartFight(false);
        Assert.True(enemy.GetComponent<Collider>().enabled);
        Assert.True(enemy.Healthbar.gameObject.activeSelf);
        CityScene.Run(CityScene.FrameTime);
        Assert.Equal(scene.Player.transform.position, Agent(enemy).destination);
    }

    [Fact]
    public void CitizenTakesDamageAndDiesWithItsRewards()
    {
        CityScene scene = Started(false);
        Human citizen = (Human)CityScene.Entities(scene.District)[1];
        StringWriter sounds = new StringWriter();
        System.Console.SetOut(sounds);
        int status = PlayerStats.Status, killed = PlayerStats.CivilianKilled;
        float exp = PlayerStats.Exp;
        citizen.TakeDamage(10f);
        Assert.Equal(2f / 3f, citizen.Healthbar.value, 3);
        Assert.True(citizen.Healthbar.gameObject.activeSelf);
        Assert.Matches("^EnemyDamaged[123]\\s*$", sounds.ToString());

        citizen.TakeDamage(20f);
        Assert.DoesNotContain(citizen, CityScene.Entities(scene.District));
        Assert.False(citizen.MainRig.isKinematic);
        Assert.Equal(exp + 10f, PlayerStats.Exp);
        Assert.Equal(PlayerStats.Exp.ToString(), scene.UI.ExpText.text);
        Assert.Equal(status - 5, PlayerStats.Status);
        Assert.Equal(PlayerStats.Status.ToString(), scene.UI.StatusText.text);
        Assert.Equal(killed + 1, PlayerStats.CivilianKilled);
        Assert.Equal(1, scene.Player.CivilianKilled);
        Assert.Equal(new Vector3(20f, 0.05f, 0f), GameObject.Find("Money(Clone)").transform.position);
        Assert.EndsWith("EntityDie", sounds.ToString().Trim());

        citizen.TakeDamage(10f);
        Assert.Equal(0f, citizen.Healthbar.value);
        CityScene.Run(4.75f);
        Assert.True(citizen);
        CityScene.Run(CityScene.FrameTime);
        Assert.False(citizen);
    }

    [Fact]
    public void EnemyKillRaisesStatusAndEndsTheFightTwoSecondsLater()
    {
        CityScene scene = Started(true);
        Enemy enemy = (Enemy)CityScene.Entities(scene.District)[0];
        scene.StandBy(enemy);
        int status = PlayerStats.Status, killed = PlayerStats.EnemiesKilled;
        enemy.TakeDamage(10f);
        Assert.Equal(2f / 3f, scene.UI.EnemyHealthbar.value, 3);
        Assert.False(enemy.Healthbar.gameObject.activeSelf);
        enemy.TakeDamage(20f);
        Assert.Equal(status + 1, PlayerStats.Status);
        Assert.Equal(killed + 1, PlayerStats.EnemiesKilled);
        Assert.Equal(1, scene.Player.EnemyKilled);

        float health = scene.Player.Health;
        CityScene.Run(1.75f);
        Assert.True(FightManager.Instance.IsFight);
        Assert.Equal(health, scene.Player.Health);
        CityScene.Run(CityScene.FrameTime);
        Assert.False(FightManager.Instance.IsFight);
        Assert.False(enemy.Healthbar.gameObject.activeSelf);
    }

    [Fact]
    public void FireButtonTogglesAim()
    {
        CityScene scene = Started();
        scene.FireButton.OnPointerDown(new PointerEventData());
        Assert.True(scene.Player.IsAim);
        scene.FireButton.OnPointerDown(new PointerEventData());
        Assert.False(scene.Player.IsAim);
    }
}
