/*
 * Moves a ragdoll with physics: every frame each Muscle turns its bone part of the way toward a
 * rest rotation. A and D presses set direction flags that stay set until the Horizontal button is
 * released. While exactly one flag is set and the delay has passed, two step impulses are
 * scheduled one second apart. Step 1 pushes the leading leg along the walk vector and the other
 * back by half; step 2 swaps them.
 */
using UnityEngine;

public class TitanBones : MonoBehaviour
{
    public Muscle[] muscles;

    public bool Right;
    public bool Left;

    public Vector2 walkRightVector;
    public Vector2 walkLeftVector;

    public float MoveDelayPointer;
    public float MoveDelay;

    public Rigidbody leftLeg;
    public Rigidbody rightLeg;

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        foreach (Muscle muscle in muscles)
        {
            muscle.ActiveMuscle();
        }

        // GetKeyDown fires only on the press frame; pressing both keys sets both flags, and then
        // no steps run.
        if (Input.GetKeyDown(KeyCode.D))
        {
            Right = true;
        }
        if (Input.GetKeyDown(KeyCode.A))
        {
            Left = true;
        }
        if (Input.GetButtonUp("Horizontal"))
        {
            Left = false;
            Right = false;
        }

        if (Right == true && Left == false)
        {
            // MoveDelayPointer holds the next allowed start: with MoveDelay 2 at time 10, the next
            // cycle starts after 12; below 1, a new step 1 can come before the last step 2.
            if (Time.time > MoveDelayPointer)
            {
                Invoke("Step1Right", 0);
                Invoke("Step2Right", 1);
                MoveDelayPointer = MoveDelay + Time.time;
            }
        }
        if (Right == false && Left == true)
        {
            if (Time.time > MoveDelayPointer)
            {
                Invoke("Step1Left", 0);
                Invoke("Step2Left", 1);
                MoveDelayPointer = MoveDelay + Time.time;
            }
        }
    }

    public void Step1Right()
    {
        rightLeg.AddForce(walkRightVector, ForceMode.Impulse);
        leftLeg.AddForce(walkRightVector * -0.5f, ForceMode.Impulse);
    }

    public void Step2Right()
    {
        rightLeg.AddForce(walkRightVector * -0.5f, ForceMode.Impulse);
        leftLeg.AddForce(walkRightVector, ForceMode.Impulse);
    }

    public void Step1Left()
    {
        leftLeg.AddForce(walkLeftVector, ForceMode.Impulse);
        rightLeg.AddForce(walkLeftVector * -0.5f, ForceMode.Impulse);
    }

    public void Step2Left()
    {
        leftLeg.AddForce(walkLeftVector * -0.5f, ForceMode.Impulse);
        rightLeg.AddForce(walkLeftVector, ForceMode.Impulse);
    }
}

[System.Serializable]
public class Muscle
{
    public Rigidbody bone;
    public Vector3 restRotation;
    public float force;

    public void ActiveMuscle()
    {
        // Quaternion.Lerp clamps its factor: force 10 at 0.02 s moves the bone 20% of the way each
        // frame.
        bone.MoveRotation(Quaternion.Lerp(bone.rotation, Quaternion.Euler(restRotation), force * Time.deltaTime));
    }
}
