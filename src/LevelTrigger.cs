/*
 * Messages parent objects about the player: ToggleLevel once on entry, CheckLevel on each physics
 * step it stays inside.
 */
using UnityEngine;

public class LevelTrigger : MonoBehaviour
{
	void OnTriggerEnter(Collider other)
	{
		if (other.gameObject.CompareTag("Player"))
		{
			gameObject.SendMessageUpwards("ToggleLevel");
		}
	}
	
	void OnTriggerStay(Collider other)
	{
		if (other.gameObject.CompareTag("Player"))
		{
			gameObject.SendMessageUpwards("CheckLevel");
		}
	}
}
