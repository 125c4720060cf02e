using UnityEngine;
using UnityEngine.Advertisements;

public class AdManager : MonoBehaviour
{
    public static AdManager _current;

    /// <summary>
    /// True while an ad is on screen, so no interstitial is requested over it.
    /// </summary>
    public bool adStatus;
    public string gameId;

    void Awake()
    {
        if (_current == null)
        {
            _current = this;
        }
        Advertisement.Initialize(gameId);
    }

    public void ShowAd(AdType type)
    {
        adStatus = true;
        ShowOptions options = new ShowOptions();
        options.resultCallback = result => OnAdResult(type, result);
        Advertisement.Show(type.ToString(), options);
    }

    /// <summary>
    /// A reward ad watched to the end asks the server for its reward: the gold of the shop's ad
    /// card while the shop list is open, otherwise the match's doubled reward.
    /// </summary>
    void OnAdResult(AdType type, ShowResult result)
    {
        adStatus = false;
        if (result == ShowResult.Finished && type == AdType.reward)
        {
            GameControl.client.Send(GameControl._current.shopControl.ui.pnlList.activeInHierarchy ? "getgold" : "doublereward", GameControl.myUserData.id);
        }
    }

    /// <summary>
    /// "success" and the gold given again: it arrives in the wallet, the summary's bonus labels
    /// show it doubled and the ad button goes.
    /// </summary>
    public void DoubleRewardListener(string data)
    {
        if (Data.GetString(data, 0) == "success")
        {
            GameControl.myUserData.currency += Data.GetInt(data, 1);
            GameControl._current.RefreshUIUserData(1, 0);
            GameControl._current.matchSummaryControl.DoubleRewardsText();
            GameControl._current.matchSummaryControl.watchAds.SetActive(false);
        }
    }
}
