using UnityEngine;

/// <summary>
/// A power-up on the map: its model holds one child per PowerUpType, in the enum's order.
/// </summary>
public class PUCollision : MonoBehaviour
{
    public PowerUpType type;

    /// <summary>
    /// Shows the child of the current type and hides the others.
    /// </summary>
    public void RefreshPUObj()
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i).gameObject.SetActive(i == (int)type);
        }
    }
}
