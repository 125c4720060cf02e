using UnityEngine;

public class PUCollision : MonoBehaviour
{
    public PowerUpType type;

    public void RefreshPUObj()
    {
    }
}
