/*
 * Draws a rank badge. RefreshBadge maps the tier to an icon and a titled subtier. It then rotates
 * and shows up to seven stars, filling those below the current star count.
 */
using UnityEngine;
using UnityEngine.UI;

public class RankBadgeControl : MonoBehaviour
{
    public Image imgIcon;
    public GameObject starParent;
    public GameObject[] stars;
    public Text txtTitle;

    void Start()
    {
        
    }

    void Update()
    {
        
    }

    public void RefreshBadge(Rank rank)
    {
        // Subtiers count down as the tier rises. Tier 0 is Bronze 1, and tiers 1 to 3 run Silver 3
        // to Silver 1. Tiers 4 to 8 run Gold 5 to Gold 1, and tiers 9 to 15 run Diamond 7 to
        // Diamond 1. Tier 16 or more is Ultimate, with no number.
        int iconIdx = 0;
        string title;
        int subtier = 0;

        //bronze
        if (rank.currentTier < 1)
        {
            iconIdx = 0;
            subtier = 1 - rank.currentTier;
            title = "Bronze " + subtier;
        }
        //silver
        else if (rank.currentTier < 4)
        {
            iconIdx = 1;
            subtier = 3 - (rank.currentTier - 1);
            title = "Silver " + subtier;
        }
        //gold
        else if (rank.currentTier < 9)
        {
            iconIdx = 2;
            subtier = 5 - (rank.currentTier - 4);
            title = "Gold " + subtier;
        }
        //diamond
        else if (rank.currentTier < 16)
        {
            iconIdx = 3;
            subtier = 7 - (rank.currentTier - 9);
            title = "Diamond " + subtier;
        }
        //ultimate
        else
        {
            iconIdx = 4;
            title = "Ultimate";
        }

        imgIcon.sprite = ResourceManager._current.rankTierIcons[iconIdx];
        txtTitle.text = title;

        int maxStar = rank.GetMaxStar(rank.currentTier);

        // The star row's parent turns -60 degrees for three stars, -30 for five and 0 otherwise.
        // Each star turns 105, 75 or 45 to match.
        stars[0].transform.parent.localEulerAngles = Vector3.forward * (maxStar == 3 ? (-60) : maxStar == 5 ? (-30) : 0);

        for (int i = 0; i < 7; i++)
        {
            if (i < maxStar)
            {
                stars[i].SetActive(true);
                stars[i].transform.localEulerAngles = Vector3.forward * (maxStar == 3 ? 105 : maxStar == 5 ? 75 : 45);
                // Child 0 is the fill. With three stars and currentStar 2, stars 0 and 1 are
                // filled, star 2 is empty and stars 3 to 6 are hidden.
                stars[i].transform.GetChild(0).gameObject.SetActive((i < rank.currentStar));

            }
            else
            {
                stars[i].SetActive(false);
            }

        }
    }

}
