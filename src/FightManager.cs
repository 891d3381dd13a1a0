using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class FightManager : MonoBehaviour
{
    public static FightManager Instance;

    /// <summary>
    /// Raised with true when a fight starts and with false when it ends.
    /// </summary>
    public event System.Action<bool> OnFight;

    public bool IsFight { get; private set; }

    // Chasing enemies, any of which may be the one to fight.
    private List<Enemy> _possibleFighters = new List<Enemy>();

    private Enemy _fighter;

    private void Awake()
    {
        Instance = this;
    }

    public void AddFighterToList(Enemy enemy)
    {
        if (!_possibleFighters.Contains(enemy))
            _possibleFighters.Add(enemy);
    }

    public void RemoveFighterFromList(Enemy enemy)
    {
        _possibleFighters.Remove(enemy);
    }

    /// <summary>
    /// The possible fighter nearest the player fights, and the others walk their routes until the
    /// fight is over.
    /// </summary>
    public void StartFight(bool fight)
    {
        IsFight = fight;
        if (fight)
        {
            Vector3 playerPos = PlayerControl.Instance.transform.position;
            _fighter = _possibleFighters.OrderBy(e => Vector3.Distance(e.Tform.position, playerPos)).First();
            _fighter.OnFight(true);
            foreach (Enemy enemy in _possibleFighters.ToArray())
            {
                if (enemy != _fighter)
                    enemy.WaitForEndFight();
            }
        }
        else
        {
            _fighter.OnFight(false);
        }

        if (OnFight != null)
            OnFight(fight);
    }
}
