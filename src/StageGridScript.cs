/*
 * Holds a prefab reference and a stage index, with no behaviour.
 */
using UnityEngine;
using DigIt;

public class StageGridScript : MonoBehaviour {

    public GameObject prefab;
    public int stageIndex;
}
