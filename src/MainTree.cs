/*
 * Destroys its tree once it is more than 20 units behind the player along x.
 */
using UnityEngine;

public class MainTree : MonoBehaviour
{
    private Player player;

    private void Awake()
    {
        player = FindObjectOfType<Player>();
    }

    private void Update()
    {
        if (transform.position.x < player.transform.position.x - 20)
        {
            Destroy(gameObject);
        }
    }
}
