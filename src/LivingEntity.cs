/*
 * Adds health, death, rewards and NavMesh movement to a district entity. Start caches the player,
 * health, animator and rigidbodies, and makes the rigidbodies kinematic. TakeDamage lowers health,
 * updates the bar, and either plays a hurt sound or calls Die. Die frees the district slot, turns
 * the body into loose physics, pays rewards, drops money and destroys the object after 5 seconds.
 */
using UnityEngine;
using UnityEngine.UI;

public class LivingEntity : DistrictEntity, IDamagable
{
    [HideInInspector]
    public Transform Tform;

    protected Animator Anim;

    protected Transform Player;
    private Rigidbody[] _rigs;
    private NavMeshAgent _navAgent;

    protected PlayerControl PlayerScript;

    public Slider Healthbar;
    public float StartingHealth;
    protected float Health;
    protected bool Dead;

    public float Exp;

    protected float WalkSpeed = 2f;
    protected float RunSpeed = 5f;

    public Rigidbody MainRig
    {
        // Only valid after Start has filled _rigs.
        get { return _rigs[0]; }
    }

    /// <summary>
    /// Looked up lazily because Init calls SetDestination right after Instantiate, before Start has
    /// run.
    /// </summary>
    protected NavMeshAgent NavAgent
    {
        get
        {
            if (!_navAgent)
                _navAgent = GetComponent<NavMeshAgent>();

            return _navAgent;
        }
    }

    protected virtual void Awake()
    {
        Tform = transform;
        // The health bar stays hidden until the first hit.
        Healthbar.gameObject.SetActive(false);
    }

    protected virtual void Start()
    {
        PlayerScript = PlayerControl.Instance;
        Player = PlayerScript.transform;
        Health = StartingHealth;
        Anim = GetComponent<Animator>();

        _rigs = GetComponentsInChildren<Rigidbody>();

        NavAgent.stoppingDistance = 1.1999999f;

        // Rigidbodies stay kinematic while alive, so the animator and agent drive the body; Die
        // releases them.
        EnableRigs(false);
    }

    public virtual void Update()
    {

    }

    public virtual void TakeDamage(float damage)
    {
        if (Dead)
            return;

        Health -= damage;
        // E.g. 40 of 100 health sets the bar to 0.4.
        Healthbar.value = Health / StartingHealth;

        Healthbar.gameObject.SetActive(true);

        if (Health <= 0f && !Dead)
        {
            Die();
        }
        else
        {
            // Random.Range(0, 3) yields 0, 1 or 2, so each hurt sound is equally likely.
            int soundIndex = Random.Range(0, 3);
            SoundManager.SoundName sn;
            switch (soundIndex)
            {
                case 0:
                    sn = SoundManager.SoundName.EnemyDamaged1;
                    break;
                case 1:
                    sn = SoundManager.SoundName.EnemyDamaged2;
                    break;
                default:
                    sn = SoundManager.SoundName.EnemyDamaged3;
                    break;

            }
            if (SoundManager.Instance)
            {
                SoundManager.Instance.PlaySound(sn);
            }
        }
    }

    private void EnableRigs(bool enable)
    {
        foreach (Rigidbody rig in _rigs)
        {
            rig.isKinematic = !enable;
        }
    }

    public virtual void Die()
    {
        // Tells the district first, so a capped district can spawn a replacement.
        DistrictParent.OnEntityDisapeared(this);

        Anim.enabled = false;
        NavAgent.enabled = false;
        Healthbar.gameObject.SetActive(false);
        EnableRigs(true);

        Dead = true;

        // The body remains for 5 seconds before removal.
        Destroy(gameObject, 5f);

        PlayerStats.Exp += Exp;
        UIManager.Instance.SetExp();

        SetStatusPoints();
        UIManager.Instance.UpdateStatus();

        GameObject money = Instantiate(Mayor.Instance.MoneyPrefab);
        Vector3 moneyPos = Tform.position;
        // Raised 0.05 so the money sits just above the ground point.
        moneyPos.y += 0.05f;
        money.transform.position = moneyPos;

        gameObject.layer = 0;

        if (SoundManager.Instance)
        {
            SoundManager.Instance.PlaySound(SoundManager.SoundName.EntityDie);
        }
    }

    protected virtual void SetStatusPoints()
    {
        // Default for non-enemies: killing one costs 5 status points.
        PlayerStats.Status -= 5;
        PlayerStats.CivilianKilled++;
        PlayerScript.CivilianKilled++;
    }

    protected override void SetDestination(DistrictWaypoint waypoint)
    {
        base.SetDestination(waypoint);
        // A disabled agent, as after death, only records the destination.
        if (NavAgent.enabled && NavAgent.isOnNavMesh)
        {
            NavAgent.Resume();
            NavAgent.SetDestination(CurrentDestination.Position);
        }
    }
}
