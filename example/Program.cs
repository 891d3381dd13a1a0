// The start: plays the engine's part for the city scene, delivering the contacts and presses that
// Unity's physics and event system would, and prints what the game's own state shows.
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;

Random.InitState(1);
CityScene scene = CityScene.Build();
DistrictWaypoint[] waypoints = scene.District.GetComponentsInChildren<DistrictWaypoint>();
CityScene.Run(CityScene.FrameTime);
scene.PlayerContact(true);
Say($"Streets holds {Entities().Count} entities on its {waypoints.Length} waypoints, Roads {CityScene.Entities(scene.Traffic).Count} cars");
CityScene.Run(8f);
Say($"Streets refilled to {Entities().Count}, its cap of {Mayor.DistPopulationDensity} x 1");

DistrictEntity walker = Entities()[0];
Say($"{walker.name} heads for waypoint {Heading(walker)}");
CityScene.Touch(walker, waypoints[Heading(walker)]);
Say($"{walker.name} touched it and heads for waypoint {Heading(walker)}");

scene.PlayerContact(false);
Say($"Player left Downtown: Streets on {scene.District.gameObject.activeSelf}, {walker.name} on {walker.gameObject.activeSelf}");
walker.GetComponent<NavMeshAgent>().Stop();
scene.PlayerContact(true);
Say($"Player entered Downtown: Streets on {scene.District.gameObject.activeSelf}, {walker.name} on {walker.gameObject.activeSelf}, sent to waypoint {Heading(walker)} again, stopped {walker.GetComponent<NavMeshAgent>().isStopped}");

Enemy enemy = Entities().OfType<Enemy>().First();
scene.StandBy(enemy);
Say($"{enemy.name}'s swing opened the fight: fight {FightManager.Instance.IsFight}, cars halted {CarsHalted()}");
CityScene.Run(3f);
Say($"{enemy.name} hits the player: health {scene.Player.Health}");
for (int i = 0; i < 3; i++)
{
    enemy.TakeDamage(10f);
    Say($"Player hits {enemy.name}: UI enemy health {scene.UI.EnemyHealthbar.value:F2}");
}
Say($"{enemy.name} died: status {PlayerStats.Status}, exp {PlayerStats.Exp}, enemies killed {PlayerStats.EnemiesKilled} (player's count {scene.Player.EnemyKilled}), UI exp \"{scene.UI.ExpText.text}\" status \"{scene.UI.StatusText.text}\", money at {GameObject.Find("Money(Clone)").transform.position}, Streets {Entities().Count}");
CityScene.Run(2f);
Say($"Two seconds later: fight {FightManager.Instance.IsFight}, cars halted {CarsHalted()}");

for (int i = 0; i < 2; i++)
{
    scene.FireButton.OnPointerDown(new PointerEventData());
    Say($"Fire pressed: aim {scene.Player.IsAim}");
}

System.Collections.Generic.List<DistrictEntity> Entities() => CityScene.Entities(scene.District);

int Heading(DistrictEntity entity) => waypoints.First(w => w.Position.Equals(entity.GetComponent<NavMeshAgent>().destination)).Index;

bool CarsHalted() => CityScene.Entities(scene.Traffic).All(c => c.GetComponent<NavMeshAgent>().isStopped);

void Say(string text) => System.Console.WriteLine($"[{Time.time:F2} s] {text}");
