/*
 * Recycles wall segments that fall more than 100 units behind the player by moving them 500 units
 * forward, and lets a cloud follow the player.
 */
using UnityEngine;

public class Walls : MonoBehaviour
{
    Player player;

    public Transform[] walls;

    public GameObject cloud;
    Vector3 cloudOffset;

    private void Awake()
    {
        player = FindObjectOfType<Player>();
        // Offset taken once, so the cloud keeps its starting place relative to the player.
        cloudOffset = cloud.transform.position - player.transform.position;
    }

    void Update()
    {
        foreach (Transform wall in walls)
        {
            if (wall.position.x < player.transform.position.x - 100)
                wall.position += Vector3.right * 500;
        }

        // A fixed 0.2 factor closes a fifth of the gap each frame, so it follows faster at higher
        // frame rates.
        cloud.transform.position = Vector3.Lerp(cloud.transform.position, player.transform.position + cloudOffset, 0.2f);
    }
}
