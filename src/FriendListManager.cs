/*
 * Manages the social panel: server events registered in AddListener update local lists, and the
 * Refresh methods draw them as cards. SetFriendList copies friends and blocked players from
 * GameControl.myUserData, and RefreshList then redraws the lobby list plus whichever tab tabIdx
 * selects. Each tab refresh exits unless its tab is open, hides every row in the shared content,
 * then shows or creates one card per entry in a 155-unit column. The request badge compares
 * requestPlayers with the copy kept in SaveData. Messages are read by position with Data.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

/// <summary>
/// Keeps the friend, blocked, request and search lists plus one card cache per list; cards are
/// reused by user id and only hidden, never destroyed, when a list is redrawn, except in
/// RemoveFriend, BlockPlayer and UnblockUser.
/// </summary>
public class FriendListManager : MonoBehaviour {

	[Header("Friends in Lobby")]
	public FriendCard lobbyFriendCard;
	public ScrollRect lobbyFriendRect;
	public Text txtFriendListTitle;

	[Header("FriendList Page")]
	private int tabIdx = 0;
	/// <summary>
	/// Indexed by tab number; the second child of btnTabs[2] is the request badge.
	/// </summary>
	public GameObject[] btnTabs;
	public GameObject txtSearch;
	public GameObject pnlFriendList;
	public FriendCard standardFriendCard;
	public ScrollRect friendListRect;
	public GameObject txtNoData;

	// Database
	private List<Friend> friends = new List<Friend>();
	private List<Friend> blockedPlayers = new List<Friend> ();
	private List<Friend> searchedPlayers = new List<Friend>();
	private List<Friend> requestPlayers = new List<Friend> ();
	/// <summary>
	/// Ids from the pendingreqcb reply; each non-empty reply replaces the whole list.
	/// </summary>
	public List<string> pendingRequests = new List<string> ();

	// Caches
	Dictionary<string, FriendCard> lobbyFriendCards = new Dictionary<string, FriendCard>();
	Dictionary<string, FriendCard> standardFriendCards = new Dictionary<string, FriendCard>();
	Dictionary<string, FriendCard> searchPlayerCards = new Dictionary<string, FriendCard>();
	Dictionary<string, FriendCard> requestPlayerCards = new Dictionary<string, FriendCard>();
	Dictionary<string, FriendCard> blockedFriendCards = new Dictionary<string, FriendCard>();

	/// <summary>
	/// Each handler gets the raw message string for its event name.
	/// </summary>
	public void AddListener(){
		GameControl.client.On ("autoremovefriend", AutoRemoveFriend);
		GameControl.client.On ("confirmfriendcb", ConfirmFriendCallback);
		GameControl.client.On ("searchplayercb", SearchPlayerCallback);
		GameControl.client.On ("friendreqcb", GetFriendRequestCallback);
		GameControl.client.On ("pendingreqcb", GetPendingRequestCallback);
		GameControl.client.On ("friendreq", OnNewFriendRequest);
	}

	//------------------------------------

	public void RemoveFriend(string userid){
		Debug.Log ("remove " + userid);
		GameControl.client.Send ("removefriend", userid);

		if (GameControl.myUserData.friend.ContainsKey (userid)) {
			GameControl.myUserData.friend.Remove (userid);
        }

		if (lobbyFriendCards.ContainsKey (userid)) {
			Destroy (lobbyFriendCards [userid].gameObject);
			lobbyFriendCards.Remove (userid);
		}

    // Rebuilding from myUserData drops the removed id before both lists are redrawn.
    SetFriendList();
	}

	/// <summary>
	/// Sends the same message as RemoveFriend, then clears the local blocked entry and destroys its
	/// card.
	/// </summary>
	public void UnblockUser(string userid)
	{
		Debug.Log ("remove " + userid);
		GameControl.client.Send ("removefriend", userid);

		if (GameControl.myUserData.blockedPlayer.ContainsKey (userid)) {
			GameControl.myUserData.blockedPlayer.Remove (userid);
		}

		if (blockedFriendCards.ContainsKey (userid)) {
			Destroy (blockedFriendCards [userid].gameObject);
			blockedFriendCards.Remove (userid);
		}
    SetFriendList();
	}

	/// <summary>
	/// Local state changes only when the player is currently a friend; blockedPlayer is not updated
	/// here.
	/// </summary>
	public void BlockPlayer(string userid)
	{
		Debug.Log ("blok " + userid);
		GameControl.client.Send ("blockplayer", userid);

		if (GameControl.myUserData.friend.ContainsKey (userid)) {
			GameControl.myUserData.friend.Remove (userid);
			// The card goes as in RemoveFriend, and the lists are rebuilt without the player.
			if (lobbyFriendCards.ContainsKey (userid)) {
				Destroy (lobbyFriendCards [userid].gameObject);
				lobbyFriendCards.Remove (userid);
			}
			SetFriendList ();
		} 
	}

	public void AddFriend(string userid)
	{
		GameControl.client.Send ("addfriend", userid);
	}

	/// <summary>
	/// The request is removed locally at once; the friends dictionary is not touched here.
	/// </summary>
	public void ConfirmFriend(string userid)
	{
		GameControl.client.Send ("confirmfriend", userid);
		RemoveRequest (userid);
	}

	/// <summary>
	/// The reply is only logged.
	/// </summary>
	public void ConfirmFriendCallback(string data)
	{
		Debug.Log ("confirm gagal");
	}

	/// <summary>
	/// List order follows the enumeration order of the myUserData dictionaries.
	/// </summary>
	public void SetFriendList(){
		friends.Clear ();
		friends.AddRange (GameControl.myUserData.friend.Values);
		blockedPlayers.Clear ();
		blockedPlayers.AddRange (GameControl.myUserData.blockedPlayer.Values);
		Debug.Log ("friend found= " + friends.Count);
		RefreshList ();
	}

	/// <summary>
	/// Each reply replaces the previous results; they are drawn only while tab 3 is open.
	/// </summary>
	public void SearchPlayerCallback(string data){
		searchedPlayers.Clear ();
		// Field 0 holds players split by '#', each with six ';' fields: id, name, status, star,
		// avatar, level. Empty pieces from a leading or trailing '#' are skipped.
		string[] playerEntries = Data.GetString (data, 0).Split (new char[]{ '#' }, System.StringSplitOptions.RemoveEmptyEntries);
		foreach (string t in playerEntries) {
			string id = Data.GetString (';', t, 0);
			string name = Data.GetString (';',t, 1);
			UserStatus stat = (UserStatus)Data.GetInt (';', t, 2);   
			int star = Data.GetInt (';', t, 3);
			int avatar = Data.GetInt(';',t,4);
			int level = Data.GetInt (';',t, 5);   
			searchedPlayers.Add (new Friend (id, name, stat, star, avatar, level));
		}
		Debug.Log ("FLM search count= " + searchedPlayers.Count);
		RefreshSearchList ();
	}

	public void GetPendingRequestCallback(string data){
		Debug.Log (data);
		// Field 0 is a status code, and only 0 goes on. An empty field 1 returns early and keeps
		// the earlier pendingRequests.
		if (Data.GetInt (data, 0) != 0) {
			return;
		}
		if(string.IsNullOrEmpty(Data.GetString(data,1))){
			return;
		}

		// Ids are ';'-separated with empty pieces dropped, so "a;b;" gives two ids.
		string[] requestIds = Data.GetString (data, 1).Split (new char[]{ ';' }, System.StringSplitOptions.RemoveEmptyEntries);
		pendingRequests.Clear ();
		pendingRequests = new List<string> (requestIds);

		Debug.Log (pendingRequests.Count);
	}

	public void GetFriendRequestCallback(string data){
		Debug.Log (data);
		// Same checks as the pending reply; an empty id field returns early and leaves the current
		// requestPlayers as they are.
		if (Data.GetInt (data, 0) != 0) {
			return;
		}
		if(string.IsNullOrEmpty(Data.GetString(data,1))){
			return;
		}

		// Each entry has the same six ';' fields as a search result.
		string[] playerEntries = Data.GetString(data,1).Split (new char[]{ '#' }, System.StringSplitOptions.RemoveEmptyEntries);
		requestPlayers.Clear ();
		foreach (string t in playerEntries) {
			string id = Data.GetString (';', t, 0);
			string name = Data.GetString (';',t, 1);
			UserStatus stat = (UserStatus)Data.GetInt (';', t, 2);
			int star = Data.GetInt (';', t, 3);
			int avatar = Data.GetInt(';',t,4);
			int level = Data.GetInt (';',t, 5);
			requestPlayers.Add (new Friend (id, name, stat, star, avatar, level));
		}
		Debug.Log (requestPlayers.Count);

		// The list is redrawn first, then the badge compares it with the saved copy.
		RefreshRequestList ();
		CheckFriendRequestNotification ();
	}

	/// <summary>
	/// A single request sends its six fields at top-level positions 0 to 5. A request whose id is
	/// already listed is ignored.
	/// </summary>
	public void OnNewFriendRequest(string data){
		string id = Data.GetString (data, 0);

		if (requestPlayers.FindIndex (x => x.id == id) != -1)
			return;
		
		string name = Data.GetString (data, 1);
		UserStatus stat = (UserStatus)Data.GetInt (data, 2);   
		int star = Data.GetInt (data, 3);
		int avatar = Data.GetInt(data,4);   
		int level = Data.GetInt (data, 5);
		requestPlayers.Add (new Friend (id, name, stat, star, avatar, level));
		RefreshRequestList ();
		CheckFriendRequestNotification ();
	}

	/// <summary>
	/// Field 0 is a user id, checked in turn as a friend, an incoming request and a pending
	/// outgoing request; only the first match is handled.
	/// </summary>
	void AutoRemoveFriend(string data){
	  Debug.Log ("bye fren " + data);

	  if(GameControl.myUserData.friend.ContainsKey(Data.GetString(data,0))){
		  RemoveFriend (Data.GetString (data, 0));
	  }
	  else if(requestPlayers.Find(item => item.id == Data.GetString(data,0)) != null){
			requestPlayers.Remove(requestPlayers.Find(item => item.id == Data.GetString(data,0)));
			RemoveRequest (Data.GetString (data, 0));
	  }
	  else if(pendingRequests.Contains(Data.GetString(data,0))){
			pendingRequests.Remove(Data.GetString(data,0));
	  }

	  // The lobby list and the open tab are redrawn on every path, including when no list matched.
	  RefreshList ();
	}

	//------------------------------------

	public void RefreshList(){
		InitLobbyFriendList ();

		switch(tabIdx){
		case 0:
			RefreshFriendList();
			break;
		case 1:
			RefreshBlockedList();
			break;
		case 2:
			RefreshRequestList();
			break;
		case 3:
			RefreshSearchList();
			break;
		}

		// Runs after InitLobbyFriendList so every friend already has a lobby card.
		RefreshAllLobbyFriendCard ();
	}
		
	/// <summary>
	/// The badge lights when the current requests differ from the saved copy, and the copy is then
	/// updated. For example, a new request turns the badge on; the next check with the same list
	/// finds a match and turns it off.
	/// </summary>
	public void CheckFriendRequestNotification(){
		if (!SaveData._current.CompareFriendRequest (requestPlayers)) {
			SaveData._current.CopyFriendRequest (requestPlayers);
			btnTabs[2].transform.GetChild (1).gameObject.SetActive(true);

			GameControl._current.notifFriend.SetActive (true);
		} else {
			GameControl._current.notifFriend.SetActive (false);
			btnTabs[2].transform.GetChild (1).gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Any status other than offline counts as online; for example, two online friends out of five
	/// give "Friend List (2 online)".
	/// </summary>
	public void RefreshAllLobbyFriendCard(){
		int onlineFriend = 0;

		for (int i = 0; i < friends.Count; i++) {
			lobbyFriendCards [friends [i].id].Set (friends [i]);
			if (friends [i].status != UserStatus.offline) {
				onlineFriend++;
			}
		}

		txtFriendListTitle.text = "Friend List (" + onlineFriend + " online)";
	}

	/// <summary>
	/// Only creates cards for ids missing from the cache; existing cards are just moved.
	/// </summary>
	public void InitLobbyFriendList(){
		for (int i = 0; i < friends.Count; i++) {
			if (!lobbyFriendCards.ContainsKey(friends[i].id)) {
				GameObject newFriendCard = Instantiate (lobbyFriendCard.gameObject);
				newFriendCard.SetActive (true);
				newFriendCard.transform.SetParent (lobbyFriendCard.transform.parent);
				newFriendCard.transform.localScale = Vector3.one;

				FriendCard fc = newFriendCard.GetComponent<FriendCard> ();
				lobbyFriendCards.Add (friends [i].id, fc);
				fc.Set (friends [i]);
			}

			// Cards are 155 units apart with a 15 top margin: friend 2 sits at y = -15 - 310 =
			// -325. The position is set on each pass, so a kept card moves up into the slot of a
			// friend removed before it.
			lobbyFriendCards [friends [i].id].GetComponent<RectTransform> ().anchoredPosition3D = new Vector3 (0, -15 - (155 * i), 0);
		}

		// The content height fits every card plus the margin; three friends give 3 × 155 + 15 =
		// 480.
		lobbyFriendCard.transform.parent.GetComponent<RectTransform> ().sizeDelta = new Vector2 (lobbyFriendCard.transform.parent.GetComponent<RectTransform> ().sizeDelta.x, (friends.Count * 155) + 15);

		// The occlusion component is set up again only when it exists and at least one friend is
		// listed.
		if (lobbyFriendRect.GetComponent<UI_ScrollRectOcclusion> () != null && friends.Count > 0) {
			lobbyFriendRect.GetComponent<UI_ScrollRectOcclusion> ().Init ();
			lobbyFriendRect.GetComponent<UI_ScrollRectOcclusion> ().OnScroll (Vector2.zero);
		}
	}

	/// <summary>
	/// Throws KeyNotFoundException if the friend has no lobby card yet.
	/// </summary>
	public void RefreshLobbyFriendCard(Friend friend){
		lobbyFriendCards [friend.id].Set (friend);
	}

	public void RefreshFriendList(){
		if (tabIdx != 0) {
			return;
		}

		// EmptyList shows the no-data text, and the first card drawn hides it again, so it stays
		// only for an empty list.
		EmptyList ();
		foreach (FriendCard fc in standardFriendCards.Values) {
			fc.gameObject.SetActive (false);
		}

		for (int i = 0; i < friends.Count; i++) {
			GameObject newFriendCard;

			if (!standardFriendCards.ContainsKey (friends [i].id)) {
				newFriendCard = Instantiate (standardFriendCard.gameObject);
				newFriendCard.transform.SetParent (standardFriendCard.transform.parent);
				newFriendCard.transform.localScale = Vector3.one;

				FriendCard fc = newFriendCard.GetComponent<FriendCard> ();
				standardFriendCards.Add (friends [i].id, fc);
				fc.Set (friends [i]);
			} else {
				newFriendCard = standardFriendCards [friends [i].id].gameObject;
				standardFriendCards [friends [i].id].Set (friends [i]);
			}

			// Same 155-unit spacing as the lobby, set on each redraw so a reused card takes its
			// new slot.
			newFriendCard.GetComponent<RectTransform> ().anchoredPosition3D = new Vector3 (0, -15 - (155 * i), 0);
			// Sibling order follows list order, starting after the parent's first child.
			newFriendCard.transform.SetSiblingIndex (i + 1);
			newFriendCard.SetActive (true);
			txtNoData.SetActive (false);
		}
	}

	/// <summary>
	/// Reused cards are shown as they are; only new cards get SetBlockedCard.
	/// </summary>
	public void RefreshBlockedList(){
		if (tabIdx != 1) {
			return;
		}

		EmptyList ();
		foreach (FriendCard fc in blockedFriendCards.Values) {
			fc.gameObject.SetActive (false);
		}

		for (int i = 0; i < blockedPlayers.Count; i++) {
			GameObject newFriendCard;

			if (!blockedFriendCards.ContainsKey (blockedPlayers[i].id)) {
				newFriendCard = Instantiate (standardFriendCard.gameObject);
				newFriendCard.transform.SetParent (standardFriendCard.transform.parent);
				newFriendCard.transform.localScale = Vector3.one;

				FriendCard fc = newFriendCard.GetComponent<FriendCard> ();
				blockedFriendCards.Add (blockedPlayers[i].id, fc);
				fc.SetBlockedCard (blockedPlayers[i]);
			} else {
				newFriendCard = blockedFriendCards[blockedPlayers[i].id].gameObject;
			}

			newFriendCard.GetComponent<RectTransform> ().anchoredPosition3D = new Vector3 (0, -15 - (155 * i), 0);
			newFriendCard.transform.SetSiblingIndex (i + 1);
			newFriendCard.SetActive (true);
			txtNoData.SetActive (false);
		}
	}

	public void SearchPlayer(string keyword){
		// The keyword is sent with ",1" appended.
		GameControl.client.Send ("searchplayer", keyword+",1");
	}

	public void RefreshSearchList(){
		if (tabIdx != 3) {
			return;
		}

		EmptyList ();
		foreach (FriendCard fc in searchPlayerCards.Values) {
			fc.gameObject.SetActive (false);
		}

		for (int i = 0; i < searchedPlayers.Count; i++) {
			GameObject newSearchPlayerCard;

			if (!searchPlayerCards.ContainsKey (searchedPlayers[i].id)) {
				newSearchPlayerCard = Instantiate (standardFriendCard.gameObject);
				newSearchPlayerCard.transform.SetParent (standardFriendCard.transform.parent);
				newSearchPlayerCard.transform.localScale = Vector3.one;

				FriendCard fc = newSearchPlayerCard.GetComponent<FriendCard> ();
				searchPlayerCards.Add (searchedPlayers[i].id, fc);
				fc.SetSearchCard (searchedPlayers[i]);
			} else {
				newSearchPlayerCard = searchPlayerCards[searchedPlayers[i].id].gameObject;
				FriendCard fc = newSearchPlayerCard.GetComponent<FriendCard> ();
				fc.SetSearchCard (searchedPlayers [i]);
			}

			newSearchPlayerCard.GetComponent<RectTransform> ().anchoredPosition3D = new Vector3 (0, -15 - (155 * i), 0);
			newSearchPlayerCard.transform.SetSiblingIndex (i + 1);
			newSearchPlayerCard.SetActive (true);
			txtNoData.SetActive (false);
		}
	}

    /// <summary>
    /// Only the data and badge change; the request cards are redrawn on the next
    /// RefreshRequestList.
    /// </summary>
    public void RemoveRequest(string userid){
		if (requestPlayers.FindIndex (x => x.id == userid) != -1) {
			requestPlayers.Remove (requestPlayers.Find (x => x.id == userid));
		}

		CheckFriendRequestNotification ();
	}

	public void RefreshRequestList(){
		if (tabIdx != 2) {
			return;
		}

		EmptyList ();
		foreach (FriendCard fc in requestPlayerCards.Values) {
			fc.gameObject.SetActive (false);
		}

		for (int i = 0; i < requestPlayers.Count; i++) {
			GameObject newFriendCard;

			if (!requestPlayerCards.ContainsKey (requestPlayers[i].id)) {
				newFriendCard = Instantiate (standardFriendCard.gameObject);
				newFriendCard.transform.SetParent (standardFriendCard.transform.parent);
				newFriendCard.transform.localScale = Vector3.one;
				FriendCard fc = newFriendCard.GetComponent<FriendCard> ();
				requestPlayerCards.Add (requestPlayers[i].id, fc);
				fc.SetFriendRequestCard (requestPlayers[i]);
			} else {
				newFriendCard = requestPlayerCards[requestPlayers[i].id].gameObject;
			}

			newFriendCard.GetComponent<RectTransform> ().anchoredPosition3D = new Vector3 (0, -15 - (155 * i), 0);
			newFriendCard.transform.SetSiblingIndex (i + 1);
			newFriendCard.SetActive (true);
			txtNoData.SetActive (false);
		}
	}

    /// <summary>
    /// Hides every child of the scroll rect's first child, whichever list it belongs to.
    /// </summary>
    void EmptyList() {
        txtNoData.SetActive(true);
        for(int i=0;i< friendListRect.transform.GetChild(0).childCount; i++) {
            friendListRect.transform.GetChild(0).GetChild(i).gameObject.SetActive(false);
        }
    }

	//------------------------------------------------------------

	public void OpenFriendList(){
		BlurImageEffectScript._current.OpenPopUp(false);
		BlurImageEffectScript._current.BringToFront(pnlFriendList);
		// The panel goes to the front of activePanels.
		GameControl._current.activePanels.Insert (0, pnlFriendList);

		pnlFriendList.SetActive(true);

		// The badge is checked again only when the request tab is the one open.
		if (tabIdx == 2) {
			CheckFriendRequestNotification ();
		}
	}

	public void CloseFriendList(){
		// ClosePopUp gets the panel's close-animation time.
		BlurImageEffectScript._current.ClosePopUp (pnlFriendList, pnlFriendList.GetComponent<ImageCloseAnimation> ().animationTime);
		pnlFriendList.GetComponent<ImageCloseAnimation> ().CloseAnimation ();

		GameControl._current.ClosePanel (pnlFriendList);
	}

	public void ChangeTab(int idx){
		// tabIdx must change before the refresh calls, because each one returns unless its tab
		// matches. idx must be a valid index into btnTabs.
		tabIdx = idx;

		for (int i = 0; i < btnTabs.Length; i++) {
			btnTabs [i].GetComponent<TabButton> ().ToggleActive (false);
		}
		
		btnTabs [idx].GetComponent<TabButton> ().ToggleActive (true);
        RectTransform rt = friendListRect.GetComponent<RectTransform> ();
    
        switch (tabIdx) {
		case 0:
			SetFriendList ();
			RefreshFriendList ();
			rt.offsetMax = new Vector2 (rt.offsetMax.x, -255);
			txtSearch.SetActive (false);
			break;
		case 1:
			RefreshBlockedList ();
			rt.offsetMax = new Vector2 (rt.offsetMax.x, -255);
			txtSearch.SetActive (false);
			break;
		case 2:
			CheckFriendRequestNotification ();
			RefreshRequestList ();
			rt.offsetMax = new Vector2 (rt.offsetMax.x, -255);
			txtSearch.SetActive (false);
			break;
		case 3:
			// Old results are dropped, so the search tab opens empty until the next search reply;
			// cached search cards stay hidden.
			searchedPlayers = new List<Friend> ();
			txtSearch.SetActive (true);
			// The search tab moves the list top down by 115 units more than the other tabs (-370
			// against -255), making room for txtSearch.
			rt.offsetMax = new Vector2 (rt.offsetMax.x, -370);
			RefreshSearchList ();
			break;
		}
	}

	/// <summary>
	/// Returns null when no request has that id.
	/// </summary>
	public Friend FindFriendRequest(string id){
		return requestPlayers.Find (item => item.id == id);
	}

	public Friend FindFriend(string id){
		return friends.Find (item => item.id == id);
	}


}
