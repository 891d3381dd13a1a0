using UnityEngine;

public class PlayerControl : MonoBehaviour, IDamagable
{
    public static PlayerControl Instance;

    public int EnemyKilled;
    public int CivilianKilled;

    public float Health = 100f;

    public bool IsAim { get; private set; }

    public bool IsDead
    {
        get { return Health <= 0f; }
    }

    private void Awake()
    {
        Instance = this;
    }

    public void SetAim(bool aim)
    {
        IsAim = aim;
    }

    public void TakeDamage(float damage)
    {
        Health -= damage;
    }
}
