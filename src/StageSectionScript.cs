/*
 * Holds references for one stage section's grid, cell template, title and images, with no
 * behaviour.
 */
using DigIt;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class StageSectionScript : MonoBehaviour {
    public int stage_id;
    public GameObject levelGrid;
    public GameObject levelCellPrefab;
    public Text stageTitle;

    public Image topImage;
    public Image bgImage;

    public List<LevelCellButtonScript> cells;
}
