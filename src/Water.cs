/*
 * Deactivates any collider tagged "Splash" that enters this trigger.
 */
using UnityEngine;

public class Water : MonoBehaviour
{	
	void OnTriggerEnter(Collider other)
	{
		if (other.tag == "Splash")
			other.gameObject.SetActive(false);
	}
}
