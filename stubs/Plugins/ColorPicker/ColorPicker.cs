// Stand-in for the HSV colour picker's ColorPicker component: holds the picked colour.
using UnityEngine;

public class ColorPicker : MonoBehaviour
{
    Color color = Color.white;

    public Color CurrentColor
    {
        get { return color; }
        set { color = value; }
    }
}
