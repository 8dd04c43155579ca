/*
 * Holds one prefab reference assigned in the editor and has no behaviour of its own.
 */
using UnityEngine;

public class ObjectPool : MonoBehaviour
{
    public GameObject bloodPrefab;
}
