using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The coin fly: coins from a pool fly one after another from where a reward was given to the
/// counter of their currency, which swells as the last one lands; RefreshUIUserData(1, type) then
/// counts the counter up, after totalTime.
/// </summary>
public class AchievementCollectCoinScript : MonoBehaviour
{
    public float moveTime;
    public float totalSpawnTime;
    public float stretchScaleTime;

    /// <summary>
    /// The coin images of gold, gem and crystal, copied into the pool.
    /// </summary>
    public GameObject goldCoin, gemCoin, crystalCoin;

    private List<GameObject>[] pool = { new List<GameObject>(), new List<GameObject>(), new List<GameObject>() };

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
                coin.SetActive(false);
                if (last)
                {
                    LeanTween.scale(counter, Vector3.one * 1.2f, stretchScaleTime / 2f).setOnComplete(() => {
                        LeanTween.scale(counter, Vector3.one, stretchScaleTime / 2f);
                    });
                }
            });
        }
    }

    private GameObject GetCoin(int currency)
    {
        GameObject coin = pool[currency].Find(c => !c.activeSelf);
        if (coin == null)
        {
            coin = Instantiate(currency == 0 ? goldCoin : currency == 1 ? gemCoin : crystalCoin, transform);
            pool[currency].Add(coin);
        }
        return coin;
    }
}
