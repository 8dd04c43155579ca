/*
 * Moves the grappling hook through four states on each physics step: flying to a target point,
 * resting one unit above the player as its child, flying back to the player, or anchored at the
 * target and pulling. Player sets flyingTargetPos and then switches the state to flying. When the
 * hook gets within one unit of the target, it anchors and fires Player's push trigger. While
 * anchored, it overwrites the player's velocity directly. It lets go once the player is within 2
 * units of it in x, or has passed it, or touches ground.
 */
using UnityEngine;

public class Hook : MonoBehaviour
{
    public enum HookState
    {
        flying,
        playerHolding,
        flyingBack,
        hittingTree
    }
    public HookState this_hookState;

    public Vector3 flyingTargetPos;
    public Player player;
    public float hookLineLength;

    private void Awake()
    {
        player = FindObjectOfType<Player>();
        transform.parent = player.transform;
    }

    private void FixedUpdate()
    {
        switch (this_hookState)
        {
            case HookState.flying:
                transform.parent = null;
                // Unparenting here stops the hook from moving with the player while in flight. It
                // travels at a fixed 80 units per second.
                transform.position += (flyingTargetPos - transform.position).normalized * 80 * Time.deltaTime;
                if (Vector3.Distance(transform.position, flyingTargetPos) < 1)
                {
                    this_hookState = HookState.hittingTree;
                    player.HookHitTreeForce();
                    hookLineLength = Vector3.Distance(transform.position, player.transform.position);
                }
                break;

            case HookState.playerHolding:
                transform.parent = player.transform;
                transform.localPosition = Vector3.zero + Vector3.up;
                break;

            case HookState.flyingBack:
                transform.position += (player.transform.position - transform.position).normalized * 150 * Time.deltaTime;
                if (Vector3.Distance(transform.position, player.transform.position) < 2)
                {
                    this_hookState = HookState.playerHolding;
                }
                break;

            case HookState.hittingTree:
                transform.position = flyingTargetPos;
                // Pull speed is twice (distance + 5), with distance + 5 capped at 15. At 3 units
                // away this gives 16. At 10 units or more it gives 30.
                float power = Vector3.Distance(transform.position, player.transform.position) + 5;
                if (power > 15)
                {
                    power = 15;
                }
                player.this_rigibody.velocity = (transform.position - player.transform.position).normalized * 2 * power;
                if(transform.position.x < player.transform.position.x + 2)
                {
                    this_hookState = HookState.flyingBack;
                }
                if (player.grounded)
                {
                    this_hookState = HookState.flyingBack;
                }
                break;
        }
    }
}
