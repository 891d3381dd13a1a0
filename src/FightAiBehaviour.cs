using UnityEngine;

public class FightAiBehaviour : MonoBehaviour
{
    private FightController _fightController;

    private bool _isFighting;

    private void Awake()
    {
        _fightController = GetComponent<FightController>();
    }

    public void OnFight(bool fight)
    {
        _isFighting = fight;
    }

    /// <summary>
    /// In a fight it hits whenever it can, until the player is dead.
    /// </summary>
    private void Update()
    {
        if (_isFighting && !PlayerControl.Instance.IsDead && _fightController.CanHit)
        {
            _fightController.Hit();
        }
    }
}
