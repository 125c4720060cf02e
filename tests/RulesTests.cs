/*
 * Checks the pure rules without a harness: how Data reads typed fields from separated strings, and
 * how Rank maps a star total to a tier and a star within that tier.
 */
using UnityEngine;
using Xunit;

// The payload and rank rules that every job rests on.
public class RulesTests
{
    [Fact]
    public void DataReadsFieldsBySeparatorAndMissingFieldsAsEmpty()
    {
        // The payload has five comma fields: an int, a string, a float, an empty field, and a
        // field that holds its own list separated by ';'.
        const string payload = "7,Bob,1.5,,x;y";
        Assert.Equal(5, Data.CheckDataLength(payload));
        Assert.Equal(0, Data.CheckDataLength(""));
        Assert.Equal(7, Data.GetInt(payload, 0));
        Assert.Equal("Bob", Data.GetString(payload, 1));
        Assert.Equal(1.5f, Data.GetFloat(payload, 2));
        // An empty field reads as 0 and an index past the end reads as an empty string, but a
        // non-numeric field throws.
        Assert.Equal(0, Data.GetInt(payload, 3));
        Assert.Equal("", Data.GetString(payload, 9));
        Assert.Equal("y", Data.GetString(';', Data.GetString(payload, 4), 1));
        Assert.Equal(12345678901L, Data.GetLong('#', "a#12345678901", 1));
        Assert.Equal(2.25, Data.GetDouble(';', "1;2.25", 1));
        // Field 0 of the ':' split is "1;0.5;0", which is read as red, green and blue.
        Assert.Equal(new Color(1f, 0.5f, 0f), Data.GetColor(':', "1;0.5;0:x", 0));
        Assert.Throws<System.FormatException>(() => Data.GetInt("abc", 0));
    }

    [Fact]
    public void RankCountsStarsAcrossTiers()
    {
        var rank = new Rank(3);
        Assert.Equal(new[] { 0, 3 }, rank.GetCurrentRankTier());
        rank.AddStar();
        // Bronze holds 3 stars, so a fourth star is the first star of tier 1.
        Assert.Equal(new[] { 1, 1 }, rank.GetCurrentRankTier());
        rank.RemoveStar();
        Assert.Equal(new[] { 0, 3 }, rank.GetCurrentRankTier());
        rank.SetTotalStar(12 + 1);  // Bronze 3 + Silver 3*3 = 12, so the first Gold star
        Assert.Equal(new[] { 4, 1 }, rank.GetCurrentRankTier());
        Assert.Equal(5, rank.GetMaxStar(4));
        Assert.Equal(7, rank.GetMaxStar(9));
        // A total beyond the top caps at tier 16, and removing a star at 0 keeps the total at 0.
        rank.SetTotalStar(1000);
        Assert.Equal(16, rank.currentTier);
        rank.SetTotalStar(0);
        rank.RemoveStar();
        Assert.Equal(0, rank.GetTotalStar());
    }
}
