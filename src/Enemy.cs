/*
 * Runs an enemy as a small state machine. It walks the district loop until the player is within 10
 * units and no fight is on. Then it chases at run speed and registers as a possible fighter. When
 * it is close and stopped, it strikes through FightController. OnFight switches fight mode on or
 * off: it stops the agent, hides the world health bar, disables solid colliders and freezes Update
 * in InFight. Die unregisters the enemy, restores its colliders and ends the fight after 2
 * seconds.
 */
using System.Linq;
using UnityEngine;

public class Enemy : LivingEntity
{
    private enum EnemyStates
    {
        Walking,
        Waiting,
        Chasing,
        CanHit,
        InFight
    }

    private float _aggroRadius = 10f;

    private EnemyStates _state;

    public int EnemyIndex;

    private FightController _fightController;

    private FightAiBehaviour _fightBehaviour;
    private int _animWalkHash, _animIdleHash, _animRunHash;

    private Collider[] _colls;

    private bool _isFighting;

    protected override void Awake()
    {
        base.Awake();

        _fightController = GetComponent<FightController>();
        _fightBehaviour = GetComponent<FightAiBehaviour>();

        _animWalkHash = Animator.StringToHash("Walk");
        _animIdleHash = Animator.StringToHash("Idle");
        _animRunHash = Animator.StringToHash("Run");

        // Only non-trigger colliders are toggled during fights; trigger colliders stay active.
        var list = GetComponentsInChildren<Collider>().ToList();
        list.RemoveAll(c => c.isTrigger);
        _colls = list.ToArray();
    }

    protected override void Start()
    {
        base.Start();

        // Hit colliders stay off until a fight starts.
        _fightController.SetHitColliders(false, 0);
    }

    public override void Update()
    {
        // InFight skips base Update and all state checks until OnFight(false).
        if (PlayerControl.Instance.IsDead || _state == EnemyStates.InFight)
            return;

        base.Update();

        CheckState();
    }

    private void CheckState()
    {
        if (Dead || _state == EnemyStates.InFight || _state == EnemyStates.Waiting)
            return;

        switch (_state)
        {
            case EnemyStates.Walking:
                // No new aggro while any fight is running.
                if (Vector3.Distance(Player.position, Tform.position) <= _aggroRadius && !FightManager.Instance.IsFight)
                {
                    SwitchState(EnemyStates.Chasing);
                }
                break;
            case EnemyStates.Chasing:
                // Beyond 10 units the enemy gives up and returns to its waypoints.
                if (Vector3.Distance(Player.position, Tform.position) > _aggroRadius)
                {
                    SwitchState(EnemyStates.Walking);
                }
                else if (!NavAgent.pathPending && Vector3.Distance(Player.position, Tform.position) <= NavAgent.stoppingDistance)
                {
                    // Strikes only once the agent has arrived and nearly stopped (speed of about
                    // 0.1 or less); otherwise it keeps re-targeting the player.
                    if (NavAgent.remainingDistance <= NavAgent.stoppingDistance)
                    {
                        if (!NavAgent.hasPath || NavAgent.velocity.sqrMagnitude <= 0.01f)
                        {
                            SwitchState(EnemyStates.CanHit);
                            break;
                        }
                    }
                    MoveToPlayer();
                }
                else
                {
                    MoveToPlayer();
                }
                break;
            case EnemyStates.CanHit:
                // 1.3 is a little above the 1.2 stopping distance, so small drifts don't send it
                // back to chasing.
                if (Vector3.Distance(Player.position, Tform.position) > 1.3f)
                {
                    SwitchState(EnemyStates.Chasing);
                    break;
                }
                if (_fightController.CanHit)
                {
                    _fightController.Hit();
                }
                break;
        }
    }

    private void SwitchState(EnemyStates state)
    {
        switch (state)
        {
            // Walking unregisters the fighter and resumes the stored waypoint; InFight and Waiting
            // only change _state.
            case EnemyStates.Walking:
                Anim.SetTrigger(_animWalkHash);
                NavAgent.speed = WalkSpeed;

                ResetDestination();
                if (FightManager.Instance)
                {
                    FightManager.Instance.RemoveFighterFromList(this);
                }
                break;
            case EnemyStates.Chasing:
                Anim.SetTrigger(_animRunHash);
                NavAgent.speed = RunSpeed;

                if (FightManager.Instance)
                {
                    FightManager.Instance.AddFighterToList(this);
                }

                break;
            case EnemyStates.CanHit:
                Anim.SetTrigger(_animIdleHash);
                break;
        }

        _state = state;
    }

    private void MoveToPlayer()
    {
        if (Dead)
            return;

        NavAgent.SetDestination(Player.position);
    }

    public override void Die()
    {
        base.Die();

        // A dead enemy is no longer a possible fighter.
        if (FightManager.Instance)
        {
            FightManager.Instance.RemoveFighterFromList(this);
        }

        foreach (Collider c in _colls)
        {
            c.enabled = true;
        }

        // After 2 seconds EndFight closes any running fight and clears _isFighting.
        Invoke("EndFight", 2f);
    }

    private void EndFight()
    {
        if (FightManager.Instance && FightManager.Instance.IsFight)
        {
            FightManager.Instance.StartFight(false);
            FightManager.Instance.RemoveFighterFromList(this);
        }
        _isFighting = false;
    }

    protected override void SetStatusPoints()
    {
        // Killing an enemy raises status, unlike the civilian penalty in the base class.
        PlayerStats.Status++;
        PlayerStats.EnemiesKilled++;
        PlayerScript.EnemyKilled++;
    }

    public void OnFight(bool fight)
    {
        // Hands the fight on/off to both fight components first, with the player transform as the
        // opponent.
        _fightBehaviour.OnFight(fight);

        _fightController.StartFight(fight, Player);

        Anim.applyRootMotion = fight;

        if (fight)
        {
            if (NavAgent.isActiveAndEnabled)
            {
                NavAgent.Stop();
            }

            if (UIManager.Instance)
            {
                // The UI bar gets a ratio, e.g. 30 of 100 health shows 0.3.
                UIManager.Instance.SetEnemyHealth(Health / StartingHealth);
            }

            Healthbar.gameObject.SetActive(false);

            foreach (Collider c in _colls)
            {
                c.enabled = false;
            }
        }
        else
        {
            ResetDestination();

            // After the fight health shows over a living enemy again and its colliders come back.
            Healthbar.gameObject.SetActive(!Dead);

            foreach (Collider c in _colls)
            {
                c.enabled = true;
            }
        }

        // Set before the Dead check, so a dead enemy still leaves fight mode cleanly.
        _isFighting = fight;

        if (Dead)
            return;

        // After a fight a living enemy resumes chasing; if it is out of range, CheckState drops it
        // back to walking.
        SwitchState(fight ? EnemyStates.InFight : EnemyStates.Chasing);
    }

    public override void TakeDamage(float damage)
    {
        base.TakeDamage(damage);
        if (_isFighting)
        {
            // Base TakeDamage just showed the world health bar; during a fight it is hidden again
            // and the UI bar is used instead.
            Healthbar.gameObject.SetActive(false);
            UIManager.Instance.SetEnemyHealth(Health / StartingHealth);
        }
    }

    public void WaitForEndFight()
    {
        // Goes back to walking the loop and leaves the fighter list.
        SwitchState(EnemyStates.Walking);
    }
}
