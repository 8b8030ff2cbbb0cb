/*
 * Holds a Transform named fan that is assigned in the Inspector.
 */
using UnityEngine;

public class TurbineScript : MonoBehaviour {

	public Transform fan;
}
