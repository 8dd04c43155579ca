/*
 * Keeps titans ahead of the player by moving a spawn point right and spawning a random prefab
 * there, turned -90 degrees.
 */
using UnityEngine;

public class TitanManager : MonoBehaviour
{
    public GameObject[] titanPrefabs;
    public Vector3 spawnPos;
    Player player;

    private void Awake()
    {
        player = FindObjectOfType<Player>();
    }

    // Update is called once per frame
    void Update()
    {
        if (spawnPos.x < player.transform.position.x + 30)
        {
            // At most one titan per frame; integer range gives gaps of 25 to 34.
            spawnPos += Vector3.right * Random.Range(25, 35);
            Instantiate(titanPrefabs[Random.Range(0, titanPrefabs.Length)], spawnPos, Quaternion.Euler(0, -90, 0));
        }
    }
}
