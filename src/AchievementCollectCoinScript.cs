using UnityEngine;

/// <summary>
/// The coin fly: coins from ResourceManager's pool fly one after another from where a reward was
/// given to the counter of their currency, which swells as the last one lands; RefreshUIUserData(1,
/// type) then counts the counter up, after totalTime.
/// </summary>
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
        GameObject counter = currency == 0 ? GameControl._current.GoldPnl : currency == 1 ? GameControl._current.greenCoinPnl : GameControl._current.missionCrystalPnl;
        for (int i = 0; i < count; i++)
        {
            GameObject coin = GetCoin(currency);
            coin.transform.position = screenPos;
            coin.SetActive(true);
            bool last = i == count - 1;
            LeanTween.move(coin, counter.transform.position, moveTime).setDelay(totalSpawnTime * i / count).setEaseInCubic().setOnComplete(() => {
                ResourceManager._current.pooler.PoolObject(coin);
                if (last)
                {
                    LeanTween.scale(counter, Vector3.one * 1.2f, stretchScaleTime / 2f).setOnComplete(() => {
                        LeanTween.scale(counter, Vector3.one, stretchScaleTime / 2f);
                    });
                }
            });
        }
    }

    /// <summary>
    /// A coin image of the currency from ResourceManager's pool, which holds 30 gold, 30 gem and 5
    /// crystal coins and makes more when they are all flying.
    /// </summary>
    private GameObject GetCoin(int currency)
    {
        ResourceManager resources = ResourceManager._current;
        GameObject image = currency == 0 ? resources.coinImage : currency == 1 ? resources.gemImage : resources.crystalImage;
        GameObject coin = resources.pooler.GetObjectForType(image.name, false);
        coin.transform.SetParent(transform, false);
        return coin;
    }
}
