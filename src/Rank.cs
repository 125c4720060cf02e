/// <summary>
/// A player's rank, kept as a total of stars. Tiers 0 to 16: 0 Bronze 1, 1-3 Silver 3..1,
/// 4-8 Gold 5..1, 9-15 Diamond 7..1, 16 Ultimate (see RankBadgeControl). Bronze and Silver
/// tiers hold 3 stars, Gold 5, Diamond and Ultimate 7. Tier 0 counts 0 to 3 stars; every
/// higher tier counts 1 to its maximum, so the star after a full tier is star 1 of the next
/// one, and losing star 1 drops to a full lower tier. Ultimate keeps every star above.
/// </summary>
public class Rank
{
    const int topTier = 16;

    public int currentTier;
    public int currentStar;
    int totalStar;

    public Rank(int totalStars)
    {
        SetTotalStar(totalStars);
    }

    public int GetMaxStar(int tier)
    {
        if (tier < 4)
            return 3;
        if (tier < 9)
            return 5;
        return 7;
    }

    public int GetTotalStar()
    {
        return totalStar;
    }

    public void SetTotalStar(int total)
    {
        totalStar = total < 0 ? 0 : total;
        currentTier = 0;
        currentStar = totalStar;
        while (currentTier < topTier && currentStar > GetMaxStar(currentTier))
        {
            currentStar -= GetMaxStar(currentTier);
            currentTier++;
        }
    }

    /// <summary>
    /// [0] tier, [1] star in that tier.
    /// </summary>
    public int[] GetCurrentRankTier()
    {
        return new int[] { currentTier, currentStar };
    }

    public void AddStar()
    {
        SetTotalStar(totalStar + 1);
    }

    public void RemoveStar()
    {
        SetTotalStar(totalStar - 1);
    }
}
