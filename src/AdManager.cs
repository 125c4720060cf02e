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

    void OnAdResult(AdType type, ShowResult result)
    {
        adStatus = false;
    }

    public void DoubleRewardListener(string data)
    {
    }
}
