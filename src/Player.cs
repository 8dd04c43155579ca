/*
 * Controls the player character: running on the ground, an air boost, a grappling hook, and
 * attacks aimed at a target enemy. Input comes from keys in Update or from the public button
 * methods. Update runs its checks in a fixed order, and grounded is computed before the hook,
 * rotation and trail checks read it. FixedUpdate turns the resulting flags into velocity. An
 * attack input only fires an animator trigger and schedules a delayed spin. AttackAPoint starts
 * the lunge, and AttackOver, invoked 0.6 seconds later, restores gravity. While a TItanHand holds
 * the player, attack input fills the struggle timer instead.
 */
using UnityEngine;

public class Player : MonoBehaviour
{
    public Animator this_animator;
    /// <summary>
    /// Hook also reads this body and overwrites its velocity while anchored.
    /// </summary>
    public Rigidbody this_rigibody;
    public float speed;
    /// <summary>
    /// Set to 1 while running and 0 when stopped. speed eases toward it by 10 percent per step and
    /// feeds the animator's Speed parameter.
    /// </summary>
    public float targetSpeed;
    public bool running;
    /// <summary>
    /// Multiplied by Time.deltaTime in FixedUpdate. For example, with a 0.02 step, a value of 500
    /// gives 10 units per second on the ground.
    /// </summary>
    public float character_speed;
    public bool grounded;
    public LayerMask groundLayer;
    public LayerMask treeLayer;
    public LayerMask titanLayer;
    public LineRenderer hookLine;
    public Hook hook;
    public bool shootingAir;
    public float attackSpeed;
    public bool attackingEnemy;
    /// <summary>
    /// TItanHand sets this to the titan's neckPos when it grabs the player. Attacks and the hook
    /// aim at it, and attacks are blocked while it is behind the player in x.
    /// </summary>
    public GameObject targetEnemy;
    /// <summary>
    /// Lunge destination set by AttackAPoint. FixedUpdate steers toward it while attackingEnemy is
    /// set.
    /// </summary>
    public Vector3 targetNeckRightPos;
    public TrailRenderer airTrail;
    public TrailRenderer[] swordTrails;
    public bool attacking;
    private AudioManager audioManager;
    public bool catching;
    /// <summary>
    /// Assigned by the hand that grabs the player, and disabled when the player breaks free.
    /// </summary>
    public TItanHand titanHand;
    public bool showEffects;
    /// <summary>
    /// Set to 1 on a grab and drains by one per second. Each attack press adds 0.3. Going above 1
    /// frees the player; reaching 0 or less ends the game.
    /// </summary>
    public float catchingTimer;
    /// <summary>
    /// Accumulated Euler target. Each attack spin adds 720 degrees on one axis, and RotationCheck
    /// eases toward it only while airborne.
    /// </summary>
    public Vector3 playerTargetRotation;
    public Vector3 playerCurrentRotation;

    private void Awake()
    {
        this_animator = GetComponent<Animator>();
        this_rigibody = GetComponent<Rigidbody>();

        playerTargetRotation = new Vector3(0, 90, 0);
        audioManager = FindObjectOfType<AudioManager>();

        // Running starts on, so the character moves as soon as the scene loads.
        running = true;
        audioManager.GameBeginClipPlay();
    }

    private void Update()
    {
        GameStartCheck();
        KButtonCheck();
        CatchingCheck();
        GroundedCheck();
        HookCheck();
        RotationCheck();
        AirTrailCheck();
        AttackCheck();
        PositionCheck();
        this_animator.SetBool("Grounded", grounded);
        this_animator.SetBool("ShootingAir", shootingAir);
    }

    /// <summary>
    /// Clears the boost whenever grounded, so the boost only lasts while airborne.
    /// </summary>
    public void KButtonCheck()
    {
        if (grounded)
        {
            shootingAir = false;
        }
    }

    public void GameStartCheck()
    {
        if (Input.GetKeyDown(KeyCode.Space))
        {
            // Space toggles running and replays the start sound on every press.
            running = !running;
            audioManager.GameBeginClipPlay();
        }
    }

    public void PositionCheck()
    {
        // Keeps the player on the z = 0 plane. The tree raycasts start 5 units deep in z, which is
        // where MainTrees places its trees.
        transform.position = new Vector3(transform.position.x, transform.position.y, 0);
    }

    /// <summary>
    /// On J, picks an attack from the target's height relative to the player. More than 1.5 above
    /// gives AttackC, then −720 degrees about x after 0.4 s. More than 1.5 below gives AttackA,
    /// then +720 about x after 0.3 s. Otherwise, or with no target within 20 units, it gives
    /// AttackB, then 720 about y after 0.4 s. Nothing happens while caught or while the target is
    /// behind.
    /// </summary>
    public void AttackCheck()
    {
        if (targetEnemy != null && targetEnemy.transform.position.x < transform.position.x)
        {
            return;
        }
        if (catching)
        {
            return;
        }
        if (Input.GetKeyDown(KeyCode.J))
        {
            // Gravity stays off until AttackOver turns it back on.
            this_rigibody.useGravity = false;
            if (targetEnemy != null && Vector3.Distance(transform.position, targetEnemy.transform.position) < 20)
            {
                if (targetEnemy.transform.position.y > transform.position.y + 1.5f)
                {
                    this_animator.SetTrigger("AttackC");
                    Invoke("AttackCTurn", 0.4f);
                    return;
                }
                if (targetEnemy.transform.position.y < transform.position.y - 1.5f)
                {
                    this_animator.SetTrigger("AttackA");
                    Invoke("AttackATurn", 0.3f);
                    return;
                }
                this_animator.SetTrigger("AttackB");
                Invoke("AttackBTurn", 0.4f);
            }
            else
            {
                this_animator.SetTrigger("AttackB");
                Invoke("AttackBTurn", 0.4f);
            }
        }
    }

    /// <summary>
    /// While caught, holds the player still, drains catchingTimer, and calls GameOver every frame
    /// once the timer is zero. Each J press adds 0.3. For example, with 0.5 left, two presses reach
    /// 0.8 and then 1.1, which frees the player, disables the hand, and launches the same
    /// height-based attack as AttackCheck.
    /// </summary>
    public void CatchingCheck()
    {
        if (catching)
        {
            if (catchingTimer <= 0)
            {
                FindObjectOfType<MainCanvas>().GameOver();
            }
            this_rigibody.velocity = Vector3.zero;
            if (catchingTimer > 0)
            {
                catchingTimer -= Time.deltaTime;
            }
            if (Input.GetKeyDown(KeyCode.J))
            {
                if (!catching)
                {
                    return;
                }
                catchingTimer += 0.3f;
                if (catchingTimer > 1)
                {
                    catching = false;
                    titanHand.enabled = false;
                    if (targetEnemy != null && Vector3.Distance(transform.position,targetEnemy.transform.position) < 20)
                    {
                        if (targetEnemy.transform.position.y > transform.position.y + 1.5f)
                        {
                            this_animator.SetTrigger("AttackC");
                            Invoke("AttackCTurn", 0.4f);
                            return;
                        }
                        if (targetEnemy.transform.position.y < transform.position.y - 1.5f)
                        {
                            this_animator.SetTrigger("AttackA");
                            Invoke("AttackATurn", 0.3f);
                            return;
                        }
                        this_animator.SetTrigger("AttackB");
                        Invoke("AttackBTurn", 0.4f);
                    }
                    else
                    {
                        this_animator.SetTrigger("AttackB");
                        Invoke("AttackBTurn", 0.4f);
                    }
                }
            }
        }
    }

    public void AttackAPoint()
    {
        audioManager.PlayerAttackAudioPlay();
        attackingEnemy = true;
        attacking = true;
        Invoke("AttackOver", 0.6f);
        if (targetEnemy != null)
        {
            if (targetEnemy.transform.position.x > transform.position.x)
            {
                // For an enemy ahead, the lunge aims 10 units past it along the line from the
                // player. With the player at (0, 0) and the enemy at (6, 8), the target is (12,
                // 16). That enemy is 10 units away, which is not under 9, so Hitted is not called.
                targetNeckRightPos = (targetEnemy.transform.position - transform.position).normalized * 10 + targetEnemy.transform.position;
            }
            else
            {
                targetNeckRightPos = transform.position + Vector3.right * 5;
            }
            if (Vector3.Distance(transform.position, targetEnemy.transform.position) < 9)
            {
                // Hitted is called on the Titan component of the target's parent, so the target
                // object must have a parent with that component.
                targetEnemy.transform.parent.GetComponent<Titan>().Hitted();
            }
        }
        else
        {
            targetNeckRightPos = transform.position + Vector3.right * 5;
        }
    }

    public void AttackOver()
    {
        attacking = false;
        this_rigibody.useGravity = true;
    }

    /// <summary>
    /// The steps run in order and each can override the last. The air boost blends velocity, ground
    /// running then replaces x, and an active lunge replaces everything.
    /// </summary>
    private void FixedUpdate()
    {
        targetSpeed = running ? 1 : 0;
        speed = Mathf.Lerp(speed,targetSpeed,0.1f);
        this_animator.SetFloat("Speed", speed);
        if (shootingAir)
        {
            // Blends 15 percent per step toward rising at 16 units per second while moving forward
            // at twice the ground speed.
            this_rigibody.velocity = Vector3.Lerp(this_rigibody.velocity, new Vector3(character_speed * Time.deltaTime * 2, 16, 0), 0.15f);
        }
        if (grounded)
        {
            if (running)
            {
                this_rigibody.velocity = new Vector3(character_speed * Time.deltaTime, this_rigibody.velocity.y, 0);
            }
            else
            {
                this_rigibody.velocity = new Vector3(0 ,this_rigibody.velocity.y, 0);
            }
        }
        if (attackingEnemy)
        {
            // Velocity is four times the remaining offset, so the lunge slows as it closes in.
            // Below 15 units per second, which is within 3.75 units of the target, the lunge ends
            // and normal movement resumes.
            this_rigibody.velocity = (targetNeckRightPos - transform.position) * 4;
            if(this_rigibody.velocity.magnitude < 15)
            {
                attackingEnemy = false;
            }
        }
    }

    public void GroundedCheck()
    {
        // Casts three rays, each 1 unit long, downward from 0.2 above the pivot at x offsets of
        // +0.3, 0 and −0.3. A hit on groundLayer from any of them counts as grounded.
        grounded = false;
        for (int k = -1;k <= 1;k++)
        {
            RaycastHit hit;
            Physics.Raycast(new Ray(transform.position + Vector3.up * 0.2f + Vector3.left * 0.3f * k,Vector3.down), out hit, 1, groundLayer);
            if (hit.collider)
            {
                grounded = true;
            }
        }
    }

    public void HookCheck()
    {
        // The hook line is redrawn every frame from one unit above the player to the hook.
        hookLine.SetPosition(0, transform.position + Vector3.up);
        hookLine.SetPosition(1, hook.transform.position);
        // Target priority on L: targetEnemy first, if it is within 30 units and more than 2 ahead
        // in x. Next, a titanLayer hit on a 50-unit ray slanting up and forward. Then a treeLayer
        // hit on the same ray started 5 units deep. Only when no target is set does a double miss
        // still fire the hook, to a point 20 ahead and 4 up.
        if (Input.GetKeyDown(KeyCode.L))
        {
            if (targetEnemy != null)
            {
                if (Vector3.Distance(transform.position, targetEnemy.transform.position) < 30)
                {
                    if (targetEnemy.transform.position.x > transform.position.x + 2)
                    {
                        hook.flyingTargetPos = targetEnemy.transform.position;
                        hook.this_hookState = Hook.HookState.flying;
                        return;
                    }
                }
                RaycastHit hit;
                Physics.Raycast(new Ray(transform.position, new Vector3(1, 0.2f, 0)), out hit, 50, titanLayer);
                if (hit.collider)
                {
                    hook.flyingTargetPos = hit.point;
                    hook.this_hookState = Hook.HookState.flying;
                    return;                   
                }
                RaycastHit hit2;
                Physics.Raycast(new Ray(transform.position + new Vector3(0,0,5), new Vector3(1, 0.2f, 0)), out hit2, 50, treeLayer);
                if (hit2.collider)
                {
                    hook.flyingTargetPos = hit2.point;
                    hook.this_hookState = Hook.HookState.flying;
                }
            }
            else
            {
                RaycastHit hit;
                Physics.Raycast(new Ray(transform.position, new Vector3(1, 0.2f, 0)), out hit, 50, titanLayer);
                if (hit.collider)
                {
                    hook.flyingTargetPos = hit.point;
                    hook.this_hookState = Hook.HookState.flying;
                }
                else
                {
                    RaycastHit hit2;
                    Physics.Raycast(new Ray(transform.position + new Vector3(0, 0, 5), new Vector3(1, 0.2f, 0)), out hit2, 50, treeLayer);
                    if (hit2.collider)
                    {
                        hook.flyingTargetPos = hit2.point;
                        hook.this_hookState = Hook.HookState.flying;
                    }
                    else
                    {
                        hook.flyingTargetPos = transform.position + new Vector3(20, 4);
                        hook.this_hookState = Hook.HookState.flying;
                    }
                }
            }
        }
    }

    private void OnDrawGizmos()
    {
        // Editor-only lines showing the three ground rays, plus a 50-unit line along (1, 1, 0)
        // from 5 units deep.
        for (int k = -1; k <= 1; k++)
        {
            Gizmos.DrawLine(transform.position + Vector3.up * 0.2f + Vector3.left * 0.3f * k, transform.position + Vector3.up * 0.2f + Vector3.left * 0.3f * k + Vector3.down * 1);
        }
        Gizmos.DrawLine(transform.position + Vector3.forward * 5, new Vector3(1 , 1,0) * 50 + transform.position + Vector3.forward * 5);
    }

    public void HookHitTreeForce()
    {
        this_animator.SetTrigger("Push");
    }

    public void RotationCheck()
    {
        // Two stages of easing: the Euler vector moves 5 percent per frame and the rotation 10
        // percent. Because the Euler vector itself is blended, a 720 degree spin passes through
        // every angle instead of collapsing, since 720 degrees alone converts to no rotation.
        if (!grounded)
        {
            playerCurrentRotation = Vector3.Lerp(playerCurrentRotation, playerTargetRotation, 0.05f);          
            transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.Euler(playerCurrentRotation), 0.1f);
        }
    }

    public void AttackATurn()
    {
        playerTargetRotation += new Vector3(720, 0, 0);
    }

    public void AttackBTurn()
    {
        playerTargetRotation += new Vector3(0, 720, 0);
    }

    public void AttackCTurn()
    {
        playerTargetRotation += new Vector3(-720, 0, 0);
    }

    public void AirTrailCheck()
    {
        // With effects on, the air trail emits while boosting or attacking, and both sword trails
        // emit only while attacking. With effects off, all three stop. swordTrails needs at least
        // two entries.
        if (showEffects)
        {
            if (shootingAir)
            {
                airTrail.emitting = true;
            }
            else
            {
                if (attacking)
                {
                    airTrail.emitting = true;
                }
                else
                {
                    airTrail.emitting = false;
                }
            }
            if (attacking)
            {
                swordTrails[0].emitting = true;
                swordTrails[1].emitting = true;
            }
            else
            {
                swordTrails[0].emitting = false;
                swordTrails[1].emitting = false;
            }
        }
        else
        {
            airTrail.emitting = false;
            swordTrails[0].emitting = false;
            swordTrails[1].emitting = false;
        }
    }

    /// <summary>
    /// Button version of the J attack. While caught, each press also subtracts one frame's
    /// deltaTime before adding 0.3, on top of the drain in CatchingCheck. Outside a grab, it
    /// applies the same checks and height-based attack choice as AttackCheck.
    /// </summary>
    public void AttackButtonDown()
    {
        if (catching)
        {
            this_rigibody.velocity = Vector3.zero;
            if (catchingTimer > 0)
            {
                catchingTimer -= Time.deltaTime;
            }

            catchingTimer += 0.3f;
            if (catchingTimer > 1)
            {
                catching = false;
                titanHand.enabled = false;
                if (targetEnemy != null && Vector3.Distance(transform.position, targetEnemy.transform.position) < 20)
                {
                    if (targetEnemy.transform.position.y > transform.position.y + 1.5f)
                    {
                        this_animator.SetTrigger("AttackC");
                        Invoke("AttackCTurn", 0.4f);
                        return;
                    }
                    if (targetEnemy.transform.position.y < transform.position.y - 1.5f)
                    {
                        this_animator.SetTrigger("AttackA");
                        Invoke("AttackATurn", 0.3f);
                        return;
                    }
                    this_animator.SetTrigger("AttackB");
                    Invoke("AttackBTurn", 0.4f);
                }
                else
                {
                    this_animator.SetTrigger("AttackB");
                    Invoke("AttackBTurn", 0.4f);
                }
            }
            return;
        }
        if (targetEnemy != null && targetEnemy.transform.position.x < transform.position.x)
        {
            return;
        }
        this_rigibody.useGravity = false;
        if (targetEnemy != null && Vector3.Distance(transform.position, targetEnemy.transform.position) < 20)
        {         
            if (targetEnemy.transform.position.y > transform.position.y + 1.5f)
            {
                this_animator.SetTrigger("AttackC");
                Invoke("AttackCTurn", 0.4f);
                return;
            }
            if (targetEnemy.transform.position.y < transform.position.y - 1.5f)
            {
                this_animator.SetTrigger("AttackA");
                Invoke("AttackATurn", 0.3f);
                return;
            }
            this_animator.SetTrigger("AttackB");
            Invoke("AttackBTurn", 0.4f);
        }
        else
        {
            this_animator.SetTrigger("AttackB");
            Invoke("AttackBTurn", 0.4f);
        }
    }

    public void AttackButtonUp()
    {

    }

    public void AirShootingButtonDown()
    {
        if (grounded)
        {
            // On the ground this is a jump at 20 units per second upward. In the air it starts the
            // boost, which KButtonCheck clears on landing.
            this_rigibody.velocity = new Vector3(this_rigibody.velocity.x, 20, 0);
            shootingAir = false;
        }
        else
        {
            shootingAir = true;
        }
    }

    public void AirShootingButtonUp()
    {
        shootingAir = false;
    }

    /// <summary>
    /// Same target selection as the L key in HookCheck. With a target set and no hit on either ray,
    /// the hook is not fired.
    /// </summary>
    public void HookButtonDown()
    {
        if (targetEnemy != null)
        {
            if (Vector3.Distance(transform.position, targetEnemy.transform.position) < 30)
            {
                if (targetEnemy.transform.position.x > transform.position.x + 2)
                {
                    hook.flyingTargetPos = targetEnemy.transform.position;
                    hook.this_hookState = Hook.HookState.flying;
                    return;
                }
            }
            RaycastHit hit;
            Physics.Raycast(new Ray(transform.position, new Vector3(1, 0.2f, 0)), out hit, 50, titanLayer);
            if (hit.collider)
            {
                hook.flyingTargetPos = hit.point;
                hook.this_hookState = Hook.HookState.flying;
            }
            else
            {
                RaycastHit hit2;
                Physics.Raycast(new Ray(transform.position + new Vector3(0, 0, 5), new Vector3(1, 0.2f, 0)), out hit2, 50, treeLayer);
                if (hit2.collider)
                {
                    hook.flyingTargetPos = hit2.point;
                    hook.this_hookState = Hook.HookState.flying;
                }
            }
        }
        else
        {
            RaycastHit hit;
            Physics.Raycast(new Ray(transform.position, new Vector3(1, 0.2f, 0)), out hit, 50, titanLayer);
            if (hit.collider)
            {
                hook.flyingTargetPos = hit.point;
                hook.this_hookState = Hook.HookState.flying;
                return;
            }
            else
            {
                RaycastHit hit2;
                Physics.Raycast(new Ray(transform.position + new Vector3(0, 0, 5), new Vector3(1, 0.2f, 0)), out hit2, 50, treeLayer);
                if (hit2.collider)
                {
                    hook.flyingTargetPos = hit2.point;
                    hook.this_hookState = Hook.HookState.flying;
                }
                else
                {
                    hook.flyingTargetPos = transform.position + new Vector3(20, 4);
                    hook.this_hookState = Hook.HookState.flying;
                }
            }
        }
    }

    public void HookButtonUp()
    {

    }
}
