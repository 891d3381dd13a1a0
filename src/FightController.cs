using UnityEngine;

public class FightController : MonoBehaviour
{
    public Collider[] HitColliders;

    public float Damage = 10f;
    public float HitCooldown = 1f;

    private float _nextHitTime;

    private Transform _target;

    private Animator _anim;

    public bool CanHit
    {
        get { return Time.time >= _nextHitTime; }
    }

    private void Awake()
    {
        _anim = GetComponent<Animator>();
    }

    public void SetHitColliders(bool enable, int index)
    {
        HitColliders[index].enabled = enable;
    }

    public void StartFight(bool fight, Transform target)
    {
        _target = target;
        for (int i = 0; i < HitColliders.Length; i++)
        {
            SetHitColliders(fight, i);
        }
    }

    /// <summary>
    /// Outside a fight the swing opens one; in a fight, with the hit colliders on, it damages the
    /// target. A dead enemy's animator is off for the ragdoll, so it lands no hit.
    /// </summary>
    public void Hit()
    {
        if (!_anim.enabled)
            return;

        _nextHitTime = Time.time + HitCooldown;

        if (!FightManager.Instance.IsFight)
        {
            FightManager.Instance.StartFight(true);
        }
        else if (System.Array.Exists(HitColliders, c => c.enabled))
        {
            _target.GetComponent<IDamagable>().TakeDamage(Damage);
        }
    }
}
