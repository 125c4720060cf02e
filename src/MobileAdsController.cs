using UnityEngine;
using Facebook.Unity;

public class MobileAdsController : MonoBehaviour {

	public static MobileAdsController instance;

	bool isInit;
	bool bannerLoaded;

	void Awake() 
	{
		// Only the first instance is kept: a copy from a later load of the scene goes before it
		// initializes the Facebook SDK again or persists.
		if (instance != null)
		{
			Destroy (this);
			return;
		}
		FB.Init ();
		if (instance == null)
		{
			instance = this;
		}
		// The kept instance persists across scenes.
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
