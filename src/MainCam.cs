/*
 * Follows the player with smoothing, keeping the offset captured in Awake, and turns toward a
 * point 3 units ahead of and 2 above the player. CameraShake sets a 0.8 second timer. Each physics
 * step adds random jitter scaled by the remaining time, so the shake dies away as the timer runs
 * out.
 */
using UnityEngine;

public class MainCam : MonoBehaviour
{
    private Player player;
    public Vector3 offset;
    private Vector3 shakeOffset;
    private float shakeTimer;
    public Vector3 lookAtPos;

    private void Awake()
    {
        player = FindObjectOfType<Player>();
        offset = transform.position - player.transform.position;
        lookAtPos = player.transform.position + Vector3.right * 5;
    }

    private void FixedUpdate()
    {
        lookAtPos = player.transform.position + Vector3.right * 3 + Vector3.up * 2;
        Vector3 targetPos = player.transform.position + offset;
        transform.position = Vector3.Lerp(transform.position, targetPos, 0.1f);
        // With the timer full, the jitter reaches up to 0.8 units on each axis (2 × 0.8 × 0.5).
        transform.position += new Vector3(Random.Range(-2f, 2f), Random.Range(-2f, 2f), 0) * shakeTimer * 0.5f;
        transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.LookRotation(lookAtPos - transform.position), 0.1f);
        if (shakeTimer > 0)
        {
            shakeTimer = Mathf.Max(shakeTimer - Time.deltaTime, 0);
        }
    }

    public void CameraShake()
    {
        shakeTimer = 0.8f;
    }
}
