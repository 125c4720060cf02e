using UnityEngine;

/// <summary>
/// A player's state of one fighter skin: owned, and its three colours.
/// </summary>
public class Skin
{
    public bool unlocked;
    public Color color1;
    public Color color2;
    public Color color3;
}
