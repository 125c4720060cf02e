using UnityEngine;

/// <summary>
/// Holds the recent, nearby and friend tab objects; it has no behaviour of its own.
/// </summary>
public class FriendlistUI : MonoBehaviour {

  public GameObject recentTab;
  public GameObject nearbyTab;
  public GameObject friendTab;

  // Use this for initialization
  void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
