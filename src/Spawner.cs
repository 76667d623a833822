/*
 * Deactivates any collider tagged "Platform" that enters this trigger.
 */
using UnityEngine;

public class Spawner : MonoBehaviour
{
    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Platform")
            other.gameObject.SetActive(false);
    }
}
