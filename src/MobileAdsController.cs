using UnityEngine;
using Facebook.Unity;

public class MobileAdsController : MonoBehaviour {

	public static MobileAdsController instance;

	bool isInit;
	bool bannerLoaded;

	void Awake() 
	{
		// Initializes the Facebook SDK on every Awake, even for instances that are not kept as the
		// singleton.
		FB.Init ();
		if (instance == null)
		{
			instance = this;
		}
		// Every instance persists across scenes, not only the one stored in instance.
		DontDestroyOnLoad (this);
		string placementId = "YOUR_PLACEMENT_ID"; 
	}


	public void CreateBanner()
	{

	}

	public void CreateInterstitial()
	{
		// Leaves early when the ad status flag is set or the controller is not initialised.
		if (AdManager._current.adStatus) 
		{
			return;
		}
		if (!isInit)
			return;
		RequestInterstitial ();
	}

	public void ReloadBanner(float delay)
	{

	}

	public void CheckDestroyBanner() 
	{

	}

	public void ShowInterstitial()
	{

	}

	private void RequestBanner()
	{
		string adUnitId = "YOUR_BANNER_PLACEMENT_ID";
	}

	private void RequestInterstitial()
	{
		string adUnitId = "YOUR_INTERSTITIAL_PLACEMENT_ID";
	}
}
