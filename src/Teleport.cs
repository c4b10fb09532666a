/*
 * Logs a fixed debug message whenever Unity reports a trigger entry on this object.
 */
using UnityEngine;

[System.Serializable]
public class Teleport : MonoBehaviour
{
    public GameObject player;
    public Transform target;
    public Vector3 offset;

    public virtual void OnTriggerEnter()
    {
        Debug.Log("AWAAH");
    }

}
