using UnityEngine;

public class AchievementCollectCoinScript : MonoBehaviour
{
    public float moveTime;
    public float totalSpawnTime;
    public float stretchScaleTime;

    public float totalTime
    {
        get { return moveTime + totalSpawnTime + stretchScaleTime; }
    }

    /// <summary>
    /// currency: 0 gold, 1 gem, 2 crystal.
    /// </summary>
    public void MoveCoin(Vector3 screenPos, int count, int currency)
    {
    }
}
