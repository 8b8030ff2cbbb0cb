/*
 * Defines a ScriptableObject asset that holds a titled list of Theme entries. Each entry bundles
 * the colors, texture and sprites of one visual theme.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class ThemePack : ScriptableObject {
    public string title;
    public List<Theme> themeList;
}

[System.Serializable]
public class Theme {
    public string title;
    public int index;
    public Color sandColor;
    public Color backgroundColor1;
    public Color backgroundColor2;
    public Color lightColor;
    public Texture2D texture;
    public Sprite illustration;
    public Sprite background;
    public Color frameColor;
}
