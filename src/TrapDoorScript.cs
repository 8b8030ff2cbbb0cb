/*
 * An obstacle with a door object and a float named lastRotation.
 */
using UnityEngine;

public class TrapDoorScript : ObstacleScript {

    public GameObject door;
    public float lastRotation;
}
