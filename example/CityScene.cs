// The city scene that a Unity scene file would hold, built from the game's own classes, and the
// contacts that Unity's physics would deliver. The example runs it and the tests build it too.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public class CityScene
{
    public const float FrameTime = 0.25f;

    public PlayerControl Player;
    public DistrictDetector Detector;
    public DistrictController District;
    public TrafficDistrict Traffic;
    public UIManager UI;
    public Fire FireButton;

    /// <summary>
    /// Prefabs sit under an inactive holder, and the city wakes once it is whole.
    /// </summary>
    public static CityScene Build(int relativeSize = 1)
    {
        Engine.Reset();
        CityScene scene = new CityScene();
        Transform prefabs = new GameObject("Prefabs").transform;
        prefabs.gameObject.SetActive(false);
        Mayor mayor = new GameObject("Mayor").AddComponent<Mayor>();
        mayor.CitizenPrefabs = new[] { Entity<Human>("Citizen", prefabs).gameObject };
        Enemy enemy = Entity<Enemy>("Enemy", prefabs);
        Collider hand = Child("Hand", enemy.transform).AddComponent<Collider>();
        hand.isTrigger = true;
        enemy.gameObject.AddComponent<FightController>().HitColliders = new[] { hand };
        enemy.gameObject.AddComponent<FightAiBehaviour>();
        mayor.EnemyPrefabs = new[] { enemy.gameObject };
        GameObject car = Child("Car", prefabs);
        car.AddComponent<NavMeshAgent>();
        car.AddComponent<Collider>();
        car.AddComponent<TrafficAgent>();
        mayor.TrafficPrefabs = new[] { car };
        mayor.MoneyPrefab = Child("Money", prefabs);

        new GameObject("FightManager").AddComponent<FightManager>();
        GameObject player = new GameObject("Player");
        player.tag = "Detector";
        player.transform.position = new Vector3(0f, 0f, -100f);
        player.AddComponent<Collider>();
        scene.Player = player.AddComponent<PlayerControl>();

        Transform canvas = new GameObject("Canvas").transform;
        scene.UI = canvas.gameObject.AddComponent<UIManager>();
        scene.UI.EnemyHealthbar = Child("EnemyHealth", canvas).AddComponent<Slider>();
        scene.UI.ExpText = Child("Exp", canvas).AddComponent<Text>();
        scene.UI.StatusText = Child("Status", canvas).AddComponent<Text>();
        scene.FireButton = Child("Fire", canvas).AddComponent<Fire>();
        GameObject sound = new GameObject("Sound");
        sound.AddComponent<AudioSource>();
        sound.AddComponent<SoundManager>().Clips = System.Enum.GetNames(typeof(SoundManager.SoundName)).Select(n => new AudioClip { name = n }).ToArray();

        GameObject city = new GameObject("City");
        city.SetActive(false);
        GameObject downtown = Child("Downtown", city.transform);
        downtown.AddComponent<Collider>().isTrigger = true;
        scene.Detector = downtown.AddComponent<DistrictDetector>();
        GameObject streets = Child("Streets", downtown.transform);
        scene.District = streets.AddComponent<DistrictController>();
        typeof(DistrictController).GetField("_relativeSize", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(scene.District, relativeSize);
        GameObject roads = Child("Roads", downtown.transform);
        scene.Traffic = roads.AddComponent<TrafficDistrict>();
        for (int i = 0; i < 4; i++)
        {
            Waypoint(streets.transform, i * 20f, 0f);
            if (i < 3)
                Waypoint(roads.transform, i * 30f, 50f);
        }
        city.SetActive(true);
        return scene;
    }

    public static GameObject Child(string name, Transform parent, float x = 0f, float z = 0f)
    {
        GameObject obj = new GameObject(name);
        obj.transform.parent = parent;
        obj.transform.position = new Vector3(x, 0f, z);
        return obj;
    }

    public static DistrictWaypoint Waypoint(Transform parent, float x, float z)
    {
        GameObject obj = Child("Waypoint", parent, x, z);
        obj.AddComponent<Collider>().isTrigger = true;
        return obj.AddComponent<DistrictWaypoint>();
    }

    private static T Entity<T>(string name, Transform prefabs) where T : LivingEntity, new()
    {
        GameObject obj = Child(name, prefabs);
        obj.AddComponent<NavMeshAgent>();
        obj.AddComponent<Animator>();
        obj.AddComponent<Rigidbody>();
        obj.AddComponent<Collider>();
        T entity = obj.AddComponent<T>();
        entity.StartingHealth = 30f;
        entity.Exp = 10f;
        entity.Healthbar = Child("Healthbar", obj.transform).AddComponent<Slider>();
        return entity;
    }

    public static void Run(float seconds)
    {
        for (float t = 0f; t < seconds; t += FrameTime)
            Engine.Frame(FrameTime);
    }

    public static List<DistrictEntity> Entities(BaseDistrict district)
    {
        return (List<DistrictEntity>)typeof(BaseDistrict).GetField("EntityList", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(district);
    }

    /// <summary>
    /// The player's "Detector" collider entering or leaving the city's detector.
    /// </summary>
    public void PlayerContact(bool enter)
    {
        Detector.gameObject.SendMessage(enter ? "OnTriggerEnter" : "OnTriggerExit", Player.GetComponent<Collider>());
    }

    /// <summary>
    /// An entity's collider touching a waypoint's trigger.
    /// </summary>
    public static void Touch(DistrictEntity entity, Component other)
    {
        entity.gameObject.SendMessage("OnTriggerEnter", other.GetComponent<Collider>());
    }

    /// <summary>
    /// The player stands by the enemy until a swing opens the fight.
    /// </summary>
    public void StandBy(Enemy enemy)
    {
        Player.transform.position = enemy.Tform.position;
        for (int i = 0; i < 20 && !FightManager.Instance.IsFight; i++)
            Engine.Frame(FrameTime);
    }
}
