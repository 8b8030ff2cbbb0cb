/*
 * Deactivates its own GameObject as soon as it starts.
 */
using UnityEngine;

public class TriggerCohortMenu : MonoBehaviour {

	void Start () {
		gameObject.SetActive(false);
	}
}
