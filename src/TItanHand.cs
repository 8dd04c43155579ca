/*
 * Grabs the player when the Player enters this trigger, unless the parent Titan's hitted flag is
 * set or the player is attacking. A grab sets the player's catching state with a one-second timer
 * and stores this hand on the player. It also points the player's target at the titan's neckPos.
 * While catching, the player is pinned to the hand every frame.
 */
using UnityEngine;

public class TItanHand : MonoBehaviour
{
    public bool catchPlayer;
    private Player player;

    private void Awake()
    {
        player = FindObjectOfType<Player>();
    }

    private void Update()
    {
        if (catchPlayer)
        {
            if (player.catching)
            {
                player.transform.position = transform.position;
            }
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.GetComponent<Player>())
        {
            if (GetComponentInParent<Titan>().hitted)
            {
                return;
            }
            if (!player.attacking)
            {
                catchPlayer = true;
                player.catching = true;
                player.catchingTimer = 1;
                player.titanHand = gameObject.GetComponent<TItanHand>();
                player.targetEnemy = GetComponentInParent<Titan>().neckPos.gameObject;
            }
        }
    }
}
