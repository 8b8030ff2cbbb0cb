/*
 * Has no members; it serves only as a component type.
 */
using UnityEngine;

public class ObstacleScript : MonoBehaviour {
}
