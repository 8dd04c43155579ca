/*
 * Recycles terrain pieces. Any piece more than 200 units behind the player is moved 500 units
 * forward in x, so a set of pieces spanning 500 units keeps repeating ahead of the player.
 */
using UnityEngine;

public class TerrainsManager : MonoBehaviour
{
    public GameObject[] terrains;
    private Player player;

    private void Awake()
    {
        player = FindObjectOfType<Player>();
    }

    private void Update()
    {
        foreach(GameObject terrain in terrains)
        {
            if (terrain.transform.position.x < player.transform.position.x - 200)
            {
                terrain.transform.position += new Vector3(500, 0, 0);
            }
        }
    }
}
