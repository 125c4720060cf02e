/*
 * Animates the rank badge after a match. Init draws the user's rank one star away from its current
 * state, lays the stars on an arc and after a second calls AddStar or RemoveStar, which call
 * rank.AddStar or rank.RemoveStar as they light or dim a star and hand over to UpdateTierIcon when
 * a tier edge is crossed. UpdateTierIcon shrinks the stars to the centre, fires a badge trigger
 * and has QuickReset lay them out again for the new tier. currtier tracks the shown tier apart
 * from the rank object.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class SummaryRank : MonoBehaviour
{
    public GameObject[] Stars;
    public Animator rankBadgeAnim;

    public Image currentRankIcon;
    public Image nextRankIcon;

    public Text txtTitle;
    private Rank rank;
    private int tierIconIdx;
    private string tierTitle;
    private int titleSeq;
    /// <summary>
    /// Copied from the rank in Init and moved one step by each UpdateTierIcon call.
    /// </summary>
    private int currtier;

    /// <summary>
    /// Radius of the star arc and the degrees between neighbouring stars.
    /// </summary>
    private float starDistance = 100f;
    private float gap = 30f;

    [HideInInspector]
    public List<Vector2> tempvector;
    [HideInInspector]
    public List<Vector3> tempSize;

    public void Init(int addStarCount)
    {
        // A positive count first takes one star off the rank and a negative one puts one back; the
        // delayed call below then applies the change again. A count of 0 changes nothing.
        if (addStarCount > 0)
            GameControl.myUserData.rank.RemoveStar();
        else if (addStarCount < 0)
            GameControl.myUserData.rank.AddStar();

        rank = GameControl.myUserData.rank;
        currtier = rank.currentTier;

        GetTierIndexTitle(currtier);
        currentRankIcon.sprite = ResourceManager._current.rankTierIcons[tierIconIdx];
        txtTitle.text = tierTitle;

        int fullstar = rank.GetMaxStar(rank.currentTier);
        float starx = 0, staryy = 0;
        for (int i = 0; i < Stars.Length; i++)
        {
            // Stars sit on a circle of radius starDistance, gap degrees apart and centred on
            // straight up. Example: with 5 stars, star 0 is at -60°, about (-86.6, 50), and star 2
            // at (0, 100).
            starx = starDistance * Mathf.Sin(Mathf.Deg2Rad * ((-gap * (fullstar - 1) * .5f) + gap * i));
            staryy = starDistance * Mathf.Cos(Mathf.Deg2Rad * ((-gap * (fullstar - 1) * .5f) + gap * i));
            Stars[i].transform.localPosition = new Vector2(starx, staryy);

            if (rank.currentStar > i)
            {
                Stars[i].gameObject.GetComponent<Animator>().SetBool("starUnlocked", true);
            }

            if (i < fullstar)
            {
                Stars[i].SetActive(true);
            }
            else
            {
                Stars[i].SetActive(false);
            }
        }

        LeanTween.delayedCall(1f, () =>
        {
            if (addStarCount > 0)
            {
                // For a gain the argument is the 1-based number of the star to light; for a loss
                // it is the 0-based index of the last earned star to dim.
                AddStar(rank.currentStar + addStarCount);
            }
            else if (addStarCount < 0)
            {
                RemoveStar(rank.currentStar + addStarCount);
            }
        });
    }

    void Start()
    {

    }

    public void AddStar(int currentStar, int gain = 1)
    {
        float delay = 0;
        // Each call handles one star and schedules itself with gain - 1, so with the default gain
        // the follow-up call returns here.
        if (gain < 1)
            return;
        //if current star is 5stars/6stars, tier +1 then currentstar = 1
        if (!(currentStar <= rank.GetMaxStar(rank.currentTier)) && (rank.currentTier < 16))
        {
            delay = 2f;
            UpdateTierIcon(rank.GetTotalStar(), true);
            currentStar = 1;
            rank.AddStar();
        }
        else
        {
            rank.AddStar();
        }



        LeanTween.delayedCall(delay, () =>
        {
            if (currentStar > 0 && currentStar < 8)//max star = 7
            {
                Stars[currentStar - 1].GetComponent<RankStar>().Add();
            }

            currentStar++;

            gain--;
            delay = .5f;
            LeanTween.delayedCall(delay, () =>
            {
                AddStar(currentStar, gain);
            });
        });
    }

    public void RemoveStar(int currentStar, int gain = 1)
    {
        // Below zero on tier 0 there is nothing left to remove.
        if (currentStar < 0 && rank.currentTier == 0)
        {
            return;
        }

        float delay = 0;
        if (gain < 1)
            return;
        // Here currentStar is a 0-based index; dimming it makes the next step wait half a second.
        if (currentStar >= 0 && currentStar < 7)//max star = 7
        {
            Stars[currentStar].GetComponent<RankStar>().Remove();
            delay = .5f;
        }

        currentStar--;
        if (currentStar < 0 && rank.currentTier == 0)
        {//last star, tier == 0
            rank.RemoveStar();
            return;
        }
        else
        {
            rank.RemoveStar();
        }

        // Dropping below zero moves down a tier: the icon updates after 0.65 seconds, the next
        // step waits 2.5 seconds and the index restarts at the new tier's last star.
        if (currentStar < 0 && rank.currentTier >= 0)
        {//change tier, containing 1stars/0star
            delay = 2.5f;
            LeanTween.delayedCall(0.65f, () =>
            {
                UpdateTierIcon(rank.GetTotalStar(), false);
            });
            currentStar = rank.GetMaxStar(rank.currentTier) - 1;
        }

        gain--;

        LeanTween.delayedCall(delay, () =>
        {
            RemoveStar(currentStar, gain);
        });
    }


    //this only call when tiermax/tierzero
    public void UpdateTierIcon(int totalStar, bool upgrade = true)
    {
        rank.GetCurrentRankTier();

        tempvector.Clear();
        tempSize.Clear();

        int changeRank = 0;
        if (upgrade)
        {
            // Only steps across a band edge change the icon: up from tier 0, 3, 8 or 15, down from
            // 1, 4, 9 or 16. Example: 3 to 4 turns Silver 1 into Gold 5, showing icon 1 as current
            // and icon 2 as next.
            if (currtier == 0 || currtier == 3 || currtier == 8 || currtier == 15)
            {
                changeRank = 1;
            }
            currtier++;
        }
        else
        {
            if (currtier == 1 || currtier == 4 || currtier == 9 || currtier == 16)
            {
                changeRank = -1;
            }
            currtier--;
        }

        GetTierIndexTitle(currtier);


        if (changeRank == 1)
        {
            currentRankIcon.sprite = ResourceManager._current.rankTierIcons[tierIconIdx - 1];
            nextRankIcon.sprite = ResourceManager._current.rankTierIcons[tierIconIdx];
        }
        else if (changeRank == -1)
        {
            currentRankIcon.sprite = ResourceManager._current.rankTierIcons[tierIconIdx + 1];
            nextRankIcon.sprite = ResourceManager._current.rankTierIcons[tierIconIdx];
        }

        // The title fades out over 0.4 seconds, takes the new text, then fades back in after a
        // further 0.7 seconds.
        LeanTween.textAlpha(txtTitle.GetComponent<RectTransform>(), 0f, 0.4f).setOnComplete(() =>
        {
            txtTitle.text = tierTitle;
            LeanTween.textAlpha(txtTitle.GetComponent<RectTransform>(), 1f, 0.4f).setDelay(0.7f);
        });

        // Indices 0 to 6 are used, so Stars needs at least seven entries; each scale is saved
        // before the star shrinks to zero at the origin.
        for (int i = 0; i < 7; i++)
        {
            tempSize.Add(Stars[i].GetComponent<RectTransform>().localScale);
            AnimationStarBackgroundMove(new Vector2(0, 0), Vector2.zero, i, 0.4f, true);
        }

        LeanTween.delayedCall(0.4f, () =>
        {
            //rank up/down animation starts
            if (changeRank == 1)
            {
                rankBadgeAnim.SetTrigger("RankUp");
            }
            else if (changeRank == -1)
            {
                rankBadgeAnim.SetTrigger("RankDown");
            }
            else if (changeRank == 0)
            {
                rankBadgeAnim.SetTrigger("TierChange");
            }
        });

        LeanTween.delayedCall(1.5f, () =>
        {
            // QuickReset refills tempvector with the new tier's layout, read by index in the loop
            // below; the Clear at the top keeps indices 0 to 6 aligned with the stars.
            QuickReset();

            if (changeRank == 1)
            {
                currentRankIcon.sprite = ResourceManager._current.rankTierIcons[tierIconIdx];
            }
            else if (changeRank == -1)
            {
                currentRankIcon.sprite = ResourceManager._current.rankTierIcons[tierIconIdx];
            }

            for (int i = 0; i < 7; i++)
            {
                AnimationStarBackgroundMove(tempvector[i], tempSize[i], i, 0.4f);
                // After moving down, the stars still earned on the new tier are marked unlocked
                // again.
                if (!upgrade && rank.currentStar > i)
                {
                    Stars[i].gameObject.GetComponent<Animator>().SetBool("starUnlocked", true);
                }
            }

            if (upgrade)
            {
                LeanTween.delayedCall(0.4f, () =>
                {
                    Stars[0].GetComponent<RankStar>().Add();
                });
            }
        });
    }

    private void QuickReset()
    {
        float starx = 0, staryy = 0;
        // Same arc as Init, computed for every star; stars past the tier's maximum stay hidden.
        int fullstar = rank.GetMaxStar(rank.currentTier);
        for (int i = 0; i < Stars.Length; i++)
        {
            Stars[i].gameObject.SetActive(false);
            starx = starDistance * Mathf.Sin(Mathf.Deg2Rad * ((-gap * (fullstar - 1) * .5f) + gap * i));
            staryy = starDistance * Mathf.Cos(Mathf.Deg2Rad * ((-gap * (fullstar - 1) * .5f) + gap * i));
            tempvector.Add(new Vector2(starx, staryy));

            if (i < fullstar)
            {
                Stars[i].gameObject.SetActive(true);
            }
        }
    }
    private void AnimationStarBackgroundMove(Vector2 endpos, Vector3 endsize, int counterstar, float delay = 0.4f, bool toCenter = false)
    {
        if (!toCenter)
        {
            LeanTween.scale(Stars[counterstar].GetComponent<RectTransform>(), endsize, delay).setEaseOutBack();
            LeanTween.move(Stars[counterstar].GetComponent<RectTransform>(), endpos, delay).setEaseOutBack();
        }
        else
        {
            LeanTween.scale(Stars[counterstar].GetComponent<RectTransform>(), endsize, delay).setEaseInBack();
            LeanTween.move(Stars[counterstar].GetComponent<RectTransform>(), endpos, delay).setEaseInBack();
        }
    }
    #region tier text and image utilities
    void GetTierIndexTitle(int currTier)
    {
        // Tier 0 is Bronze, 1–3 Silver, 4–8 Gold, 9–15 Diamond, 16 and up Ultimate; the number
        // counts down within a band, so tier 4 is "Gold 5", tier 8 "Gold 1" and tier 9 "Diamond
        // 7".
        if (currTier < 1)
        {
            tierIconIdx = 0;
            titleSeq = 1 - currTier;
            tierTitle = "Bronze " + titleSeq;
        }
        else if (currTier < 4)
        {
            tierIconIdx = 1;
            titleSeq = 3 - (currTier - 1);
            tierTitle = "Silver " + titleSeq;
        }
        else if (currTier < 9)
        {
            tierIconIdx = 2;
            titleSeq = 5 - (currTier - 4);
            tierTitle = "Gold " + titleSeq;
        }
        else if (currTier < 16)
        {
            tierIconIdx = 3;
            titleSeq = 7 - (currTier - 9);
            tierTitle = "Diamond " + titleSeq;
        }
        else
        {
            tierIconIdx = 4;
            tierTitle = "Ultimate";
        }
    }
    #endregion
}
