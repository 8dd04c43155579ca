/*
 * Drives one titan's life: on Awake it looks up the player, object pool, canvas and audio manager,
 * and gives both arm joints a random twist limit. Each frame it destroys itself once 20 units
 * behind the player, hides its neck circle once passed, and otherwise shows the circle and makes
 * its neck the player's target while the neck is close and ahead. Hitted runs its kill sequence
 * once, then re-enables the player and clears its catching flag.
 */
using UnityEngine;

public class Titan : MonoBehaviour
{
    public Transform neckPos;
    public Player player;
    public GameObject neckCircleVisual;
    public bool showNeckCircleVisual;

    public GameObject body;
    public GameObject head;

    ObjectPool objectPool;

    public ParticleSystem[] bloodEffects;
    MainCanvas mainCanvas;

    private void Awake()
    {
        player = FindObjectOfType<Player>();
        objectPool = FindObjectOfType<ObjectPool>();
        mainCanvas = FindObjectOfType<MainCanvas>();
        audioManager = FindObjectOfType<AudioManager>();

        // SoftJointLimit is a struct, so the limit is copied out, changed and written back;
        // Random.Range with ints gives 30 to 149.
        SoftJointLimit joint = rightArm.lowTwistLimit;
        joint.limit = Random.Range(30, 150);
        rightArm.lowTwistLimit = joint;

        SoftJointLimit jointLA = leftArm.lowTwistLimit;
        jointLA.limit = Random.Range(30, 150);
        leftArm.lowTwistLimit = jointLA;
    }

    private void Update()
    {
        // Destroy takes effect at frame end, so this frame continues into the next check, which
        // returns because the titan is behind.
        if (transform.position.x < player.transform.position.x - 20)
            Destroy(gameObject);

        // Titans the player has already passed never take the target, so they cannot steal it back
        // from one ahead, and hide their neck circle.
        if (transform.position.x < player.transform.position.x)
        {
            neckCircleVisual.SetActive(false);
            return;
        }

        // Example: player at (0,0) and neck at (10,5) gives distance about 11.2, a height gap of 5
        // under 12 and a neck ahead, so the circle shows and the neck becomes the target.
        if (Vector3.Distance(player.transform.position, neckPos.position) < 20)
        {
            if (Mathf.Abs(player.transform.position.y - neckPos.position.y) < 12 && neckPos.position.x > player.transform.position.x)
            {
                showNeckCircleVisual = true;
                // Set every frame while in range, so with several titans in range the one whose
                // Update runs last in the frame holds the target.
                player.targetEnemy = neckPos.gameObject;
            }
            else
                showNeckCircleVisual = false;
        }
        else
            showNeckCircleVisual = false;

        neckCircleVisual.SetActive(showNeckCircleVisual);
    }

    private void OnDrawGizmos()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(neckPos.position, 8);
        Gizmos.DrawLine(neckPos.position, neckPos.position + new Vector3(-5, 4));
        Gizmos.DrawLine(neckPos.position, neckPos.position + new Vector3(-5, -4));
    }

    public void Hitted()
    {
        // The flag makes repeated hits no-ops, so kill count, audio and forces apply once per
        // titan.
        if (hitted)
        {
            return;
        }
        if (player.showEffects)
        {
            bloodEffects[0].Play();
            bloodEffects[1].Play();

            // The pooled blood prefab is copied here and removed after 5 seconds.
            Destroy(Instantiate(objectPool.bloodPrefab, neckPos.position, Quaternion.identity), 5f);
        }

        // Freeing constraints, leaving kinematic mode and enabling gravity hand the body to
        // physics before the 3000 push along +x.
        body.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.None;
        body.GetComponent<Rigidbody>().isKinematic = false;
        body.GetComponent<Rigidbody>().useGravity = true;
        body.GetComponent<Rigidbody>().AddForce(Vector3.right * 3000);

        // Removing the neck object's CharacterJoint breaks that link before the head gets its own
        // force.
        Destroy(neckPos.gameObject.GetComponent<CharacterJoint>());

        head.GetComponent<Rigidbody>().AddForce(new Vector3(700, 200, 0));

        Camera.main.GetComponent<MainCam>().CameraShake();

        mainCanvas.RefreshKillNumText();

        hitted = true;
        player.enabled = true;

        audioManager.BloodEffectAudioPlay();
        audioManager.TitanClipPlay();

        player.catching = false;
    }

    public bool hitted;

    AudioManager audioManager;
    public CharacterJoint rightArm, leftArm;
}
