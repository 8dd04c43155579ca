/*
 * Keeps trees ahead of the player. Whenever the spawn point is less than 20 units ahead, it moves
 * forward a random 20 to 49 units. A tree is then placed there 5 units deep in z, with a random
 * yaw and a scale of 0.8 to 1.5.
 */
using UnityEngine;

public class MainTrees : MonoBehaviour
{
    public GameObject treePrefab;
    public Vector3 spawnPos;
    private Player player;

    private void Awake()
    {
        player = FindObjectOfType<Player>();
    }

    private void Update()
    {
        if (spawnPos.x < player.transform.position.x + 20)
        {
            spawnPos += new Vector3(Random.Range(20, 50), 0, 0);
            GameObject tree = Instantiate(treePrefab, spawnPos + Vector3.forward * 5, Quaternion.Euler(0, Random.Range(-180, 180), 0));
            tree.transform.localScale *= Random.Range(0.8f, 1.5f);
        }
    }
}
