/*
 * Keeps a client-side picture of a multiplayer lobby in step with server socket events and drives
 * the lobby panel from it. AddListeners binds the events to handlers that rebuild or edit the
 * static users list and the parallel userReadyStat list. Entries in those two lists share indices
 * with each other and with the ui.users slots, and owner points at one of the UserData objects.
 * Player actions such as OpenLobby, ButtonReady, CloseLobby and JoinLobby only send requests; the
 * server events they trigger make the state changes. isFinding holds matchmaking state, blocks
 * leaving and switches the button, timer and panel layout, while invitation cards are tracked per
 * sender under invitationParent.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;
using System.Globalization;

public class LobbyController : MonoBehaviour {

	/// <summary>
	/// Static, so the member list is shared by every LobbyController instance and outlives any one
	/// of them.
	/// </summary>
	public static List<UserData> users = new List<UserData>();

    public static LobbyController _current;
    /// <summary>
    /// True only when every entry in userReadyStat is true, for example [true, true] gives true and
    /// [true, false] gives false. A null list gives false, but an empty list gives true because the
    /// loop never runs.
    /// </summary>
    public bool readyStatus
    {
        get
        {
            if (userReadyStat == null)
            {
                return false;
            }
            bool ready = true;
            foreach (bool r in userReadyStat)
            {
                ready = ready && r;
            }
            return ready;
        }
    }
    public string id;
    public UserData owner;
	public LobbyUI ui;
	public List<bool> userReadyStat;
    public TimerUI timer;
    public bool isFinding;

    public Transform invitationParent;
    public GameObject inviteBtn;
    public RectTransform inviteBtnImg;
    public InvitationCard oGInvitationCard;

    /// <summary>
    /// Maps an inviting sender's ID to its card, so a second invitation from the same sender adds
    /// no new card while the first one exists.
    /// </summary>
    Dictionary<string, InvitationCard> invitationDict = new Dictionary<string, InvitationCard>();

    /// <summary>
    /// Starts true to match the expanded state; InvitationBtn flips it and uses it for the arrow
    /// rotation and card visibility.
    /// </summary>
    bool invitationOpen = true;

    private void Awake()
    {
        // Only the first instance to wake becomes _current; later instances keep running but are
        // not reachable through it.
        if (_current == null)
        {
            _current = this;
        }
    }

    /// <summary>
    /// Must run before any lobby traffic, because Start does nothing and these handlers are the
    /// only way the lobby state changes. Both "lobbyuser" and "lobbykick" are routed to OnSelfJoin,
    /// which rebuilds the member list from the payload.
    /// </summary>
    public void AddListeners()
	{
		GameControl.client.On("lobbyuser", OnSelfJoin);
		GameControl.client.On("lobbyowner", OnNewOwner);
		GameControl.client.On("lobbyjoin", OnJoined);
		GameControl.client.On("lobbyleft", OnUserLeft);
		GameControl.client.On("lobbyready", OnUserReady);
		GameControl.client.On("lobbycreated", OnLobbyCreated);
		GameControl.client.On("invitelobby", OnLobbyInvited);
		GameControl.client.On("lobbykick", OnSelfJoin);
        GameControl.client.On("customdone", OnCustomizeDone);
        GameControl.client.On("findingmatch", OnStartFindMatch);
    }
	void Start ()
	{
	
	}
	public void OpenLobby (int gameMode) 
	{
		// Opening a new lobby is skipped while a continuable game exists. Otherwise the server's
		// "lobbycreated" reply leads to OnLobbyCreated.
		if (GameControl._current.ContinueAvailable)
		{
			return;
		}
		GameControl.client.Send("startLobby", gameMode.ToString());
	}

	void OnLobbyOpen ()
	{
		// Tweens the three panels back to their stored x positions over 0.2 seconds, undoing the
		// 250 and 650 unit shifts that OnStartFindMatch applies while searching.
		LeanTween.moveLocalX(ui.playerObjPnl, ui.playerObjPnlPos.x, 0.2f);
		LeanTween.moveLocalX(ui.PlayerInfoPnl, ui.PlayerInfoPnlPos.x, 0.2f);
		LeanTween.moveLocalX(ui.FriendListPnl, ui.FriendListPnlPos.x, 0.2f);

		ui.kickButton.interactable = true;
        timer.gameObject.SetActive (false);
        ui.findingMatchPnl.SetActive (false);
        ui.startButton.gameObject.SetActive (true);
        // If the front panel has a close animation, it is animated away, and the view drops back
        // to the main panel when that front panel is not the main one, before the lobby panel is
        // opened on top.
        if (GameControl._current.activePanels.Count > 0)
        {
            if (GameControl._current.activePanels[0].GetComponent<ImageCloseAnimation>() != null)
            {
                GameControl._current.activePanels[0].GetComponent<ImageCloseAnimation>().CloseAnimation();
                if (GameControl._current.activePanels[0] != GameControl._current.pnlMain)
                {
                    GameControl._current.CloseToMain();
                }
            }
            
        }
		ui.gameObject.SetActive(true);

		GameControl._current.OpenPanel(ui.gameObject);
        
        // Any pending invitation cards are dropped once the player is inside a lobby.
        ClearInvitation();
    }

	public void CloseLobby ()
	{
        // Leaving is refused while a match search is running; the search has to be cancelled
        // through ButtonReady first.
        if (isFinding)
        {
            return;
        }
        // Each lobby member who is in the friend list gets the status UserStatus.inbattle before
        // the leave request is sent. Members with a null id are skipped.
        foreach (UserData user in users)
        {
            if (user.id != null)
            {
               if (GameControl.myUserData.friend.ContainsKey(user.id))
                {
                    GameControl.myUserData.friend[user.id].status = UserStatus.inbattle;
                }
            }
        }
		// An empty payload is sent, so the server has to work out from the connection which lobby
		// to leave.
		GameControl.client.Send("leaveLobby", String.Empty);
        CloseLobbyUI();

    }
	/// <summary>
	/// Does the same friend status update and UI teardown as CloseLobby but sends nothing to the
	/// server.
	/// </summary>
	public void OnKicked (string data)
	{
        foreach (UserData user in users)
        {
            if (user.id != null)
            {
                if (GameControl.myUserData.friend.ContainsKey(user.id))
                {
                    GameControl.myUserData.friend[user.id].status = UserStatus.inbattle;
                }
            }
        }
        CloseLobbyUI();
	}
    public void CloseLobbyUI ()
    {
        GameControl._current.ClosePanel(ui.gameObject);
        GameControl._current.ActivateRecentPanel();
        // Resets the ready list and the owner, so a later lobby event starts from fresh state;
        // users itself is only cleared by OnLobbyCreated and OnSelfJoin.
        userReadyStat = new List<bool>();
        isFinding = false;
        owner = null;
    }

	void OnLobbyCreated (string data)
	{
		
		Debug.Log("lobby created");

		// Field 0 of the payload is the new lobby's id.
		id = Data.GetString(data,0);
		ui.startButton.transform.GetChild(0).GetComponent<Text>().text = "Start";
		users.Clear();
		Debug.Log("jumla user " + users.Count);
		// The creator is the only member and the owner, at index 0, and is marked ready there, so
		// users, userReadyStat and ui.users stay aligned from the start.
		users.Add(GameControl.myUserData);
		owner = users[0];
		userReadyStat =  new List<bool>(){true};
		ui.RefreshUserPreview();
		ui.users[0].SetReady(true);
		ui.customizeBtn.gameObject.SetActive(true);
		OnLobbyOpen();
    }

    public void InviteToLobby(string friendID)
    {
        Debug.Log("invite");
        GameControl.client.Send("InviteLobby", friendID);
    }

    void OnNewOwner (string data)
    {
        Debug.Log("owner baru");
        // The new owner's id must already be in users. The owner is forced ready, because the
        // owner's own ready slot is never toggled by ButtonReady.
        int index = users.FindIndex(x => x.id == Data.GetString(data, 0));
		owner = users[index];
		userReadyStat[index] = true;
		if (owner == GameControl.myUserData) {
			ui.startButton.transform.GetChild(0).GetComponent<Text>().text = "Start";
		}
		ui.RefreshUserPreview();
	}

	/// <summary>
	/// Replaces the whole member list with the payload. Each entry is one user whose sub-fields are
	/// read with ':' as the separator argument: 0 id, 1 character, 2 character skin, 3 pet, 4 pet
	/// skin, 5 weapon, 6 weapon skin, 7 to 9 colours, 10 owner flag, 11 ready flag, 12 username, 13
	/// rank.
	/// </summary>
	void OnSelfJoin (string data)
	{
        Debug.Log("self " + data);
        users.Clear();
		OnLobbyOpen();
		userReadyStat = new List<bool>();
		ui.startButton.transform.GetChild(0).GetComponent<Text>().text = "Cancel";
        ui.customizeBtn.gameObject.SetActive(false);
        for (int i = 0; i < Data.CheckDataLength(data); i++)
		{
			string user = Data.GetString(data,i);
            Debug.Log("self " + i + " " + user);
            if (string.IsNullOrEmpty(user))
            {
                continue;
            }
			// The local user's entry reuses the existing GameControl.myUserData object rather than
			// a copy, so the reference checks against owner elsewhere hold. Its field 1 is read as
			// the ready flag.
			if (Data.GetString(':', user, 0)==GameControl.myUserData.id)
			{
                users.Add(GameControl.myUserData);
				userReadyStat.Add(Data.GetInt(':', user, 1) == 1);
				// A ready flag of 1 shows "Cancel" on the button; any other value shows "Ready".
				ui.startButton.transform.GetChild(0).GetComponent<Text>().text = Data.GetInt(':', user, 1) != 1 ? "Ready" : "Cancel";
			}
			else 
			{
                UserData newUser = new UserData ();
                    newUser.id = Data.GetString(':', user, 0);
                    newUser.equippedCharacter = Data.GetInt(':', user, 1);
                    newUser.equippedPet = Data.GetInt(':', user, 3);
                    newUser.equippedWeapon = Data.GetInt(':', user, 5);
                    newUser.username = Data.GetString(':', user, 12);
                    newUser.rank = new Rank(Data.GetInt(':', user, 13));
                    newUser.robos[newUser.equippedCharacter].equippedSkin = Data.GetInt(':', user, 2);
                    
                    // A negative pet index is treated as no pet, so no pet skin is applied.
                    if (newUser.equippedPet >= 0)
                    {
                        newUser.pets[newUser.equippedPet].equippedSkin = Data.GetInt(':', user, 4);
                    }
                   

                    newUser.weapons[newUser.equippedWeapon].equippedSkin = Data.GetInt(':', user, 6);

                string colorField;
                string[] cols;
                colorField = Data.GetString(':', user, 7);
                // A colour field is either "default", which leaves the skin colour unchanged, or
                // three ';'-separated floats parsed with the invariant culture. For example
                // "0.5;1;0" gives Color(0.5, 1, 0), with alpha 1.
                if (colorField != "default")
                { 
                    cols = colorField.Split(new char[] { ';' });
                    newUser.robos[newUser.equippedCharacter].skins[newUser.robos[newUser.equippedCharacter].equippedSkin].color1 = new Color(float.Parse(cols[0], CultureInfo.InvariantCulture), float.Parse(cols[1], CultureInfo.InvariantCulture), float.Parse(cols[2], CultureInfo.InvariantCulture));
                }
                colorField = Data.GetString(':', user, 8);
                if (colorField != "default")
                {
                    cols = colorField.Split(new char[] { ';' });
                    newUser.robos[newUser.equippedCharacter].skins[newUser.robos[newUser.equippedCharacter].equippedSkin].color2 = new Color(float.Parse(cols[0], CultureInfo.InvariantCulture), float.Parse(cols[1], CultureInfo.InvariantCulture), float.Parse(cols[2], CultureInfo.InvariantCulture));
                }
                colorField = Data.GetString(':', user, 9);
                if (colorField != "default")
                {
                    cols = colorField.Split(new char[] { ';' });
                    newUser.robos[newUser.equippedCharacter].skins[newUser.robos[newUser.equippedCharacter].equippedSkin].color3 = new Color(float.Parse(cols[0], CultureInfo.InvariantCulture), float.Parse(cols[1], CultureInfo.InvariantCulture), float.Parse(cols[2], CultureInfo.InvariantCulture));
                }
                users.Add(newUser);
                // Friends found in the lobby get the status UserStatus.teaming, and their friend
                // card is refreshed further down.
                if (GameControl.myUserData.friend.ContainsKey(newUser.id))
                {
                    GameControl.myUserData.friend[newUser.id].status = UserStatus.teaming;
                }
               
                // Only the owner assignment depends on this flag. The ready flag is added on the
                // next line for every other member, which keeps userReadyStat aligned with users.
                if (Data.GetInt(':', user, 10) == 1)
				owner = newUser;
				userReadyStat.Add(Data.GetInt(':', user, 11) == 1);

                if (GameControl.myUserData.friend.ContainsKey(newUser.id))
                {
                    GameControl._current.friendControl.RefreshLobbyFriendCard(GameControl.myUserData.friend[newUser.id]);
                }

            }
        }
		// An empty payload means there is no lobby to show, so the back action of the first active
		// panel runs instead of refreshing the preview.
		if (data == String.Empty){
			GameControl._current.activePanels[0].GetComponent<BackOperation>().actions.Invoke();
		}else{
            ui.RefreshUserPreview();
		}
	}

	/// <summary>
	/// Builds a joining member from a flat payload. Fields 0 to 9 match OnSelfJoin's layout, but
	/// there is no owner flag, so the ready flag is at 10, the username at 11 and the rank at 12.
	/// </summary>
	void OnJoined (string data)
	{
		Debug.Log("ada yg join"+ data);
		UserData newUser = new UserData ();
        newUser.id = Data.GetString(data, 0);
        newUser.equippedCharacter = Data.GetInt(data, 1);
        newUser.equippedPet = Data.GetInt(data, 3);
        newUser.equippedWeapon = Data.GetInt(data, 5);
        newUser.username = Data.GetString(data, 11);
        newUser.rank = new Rank(Data.GetInt(data, 12));
        newUser.robos[newUser.equippedCharacter].equippedSkin = Data.GetInt(data, 2);
        
        if (newUser.equippedPet >= 0)
        {
            newUser.pets[newUser.equippedPet].equippedSkin = Data.GetInt(data, 4);
        }
       

        newUser.weapons[newUser.equippedWeapon].equippedSkin = Data.GetInt(data, 6);
        string colorField;
        string[] cols;
        colorField = Data.GetString(data , 7);
        if (colorField != "default")
        {
            cols = colorField.Split(new char[] { ';' });
            newUser.robos[newUser.equippedCharacter].skins[newUser.robos[newUser.equippedCharacter].equippedSkin].color1 = new Color(float.Parse(cols[0], CultureInfo.InvariantCulture), float.Parse(cols[1], CultureInfo.InvariantCulture), float.Parse(cols[2], CultureInfo.InvariantCulture));
        }
        colorField = Data.GetString(data, 8);
        if (colorField != "default")
        {
            cols = colorField.Split(new char[] { ';' });
            newUser.robos[newUser.equippedCharacter].skins[newUser.robos[newUser.equippedCharacter].equippedSkin].color2 = new Color(float.Parse(cols[0], CultureInfo.InvariantCulture), float.Parse(cols[1], CultureInfo.InvariantCulture), float.Parse(cols[2], CultureInfo.InvariantCulture));
        }
        colorField = Data.GetString(data, 9);
        if (colorField != "default")
        {
            cols = colorField.Split(new char[] { ';' });
            newUser.robos[newUser.equippedCharacter].skins[newUser.robos[newUser.equippedCharacter].equippedSkin].color3 = new Color(float.Parse(cols[0], CultureInfo.InvariantCulture), float.Parse(cols[1], CultureInfo.InvariantCulture), float.Parse(cols[2], CultureInfo.InvariantCulture));
        }
        // The member and their ready flag are appended together so both lists keep the same index
        // for them.
        users.Add(newUser);
		userReadyStat.Add(Data.GetInt(data, 10) == 1);
		ui.RefreshUserPreview();
	}
    /// <summary>
    /// Updates an existing member in place with the same field layout for 0 to 9 as OnJoined.
    /// Username, rank and ready state are left as they were, and the member's id must already be in
    /// users.
    /// </summary>
    void OnCustomizeDone(string data)
    {
        Debug.Log("customize");
        string userId = Data.GetString(data, 0);
        UserData newUser = users.Find(x => x.id == userId);
        newUser.equippedCharacter = Data.GetInt(data, 1);
        newUser.equippedPet = Data.GetInt(data, 3);
        newUser.equippedWeapon = Data.GetInt(data, 5);
        newUser.robos[newUser.equippedCharacter].equippedSkin = Data.GetInt(data, 2);
        
        if (newUser.equippedPet >= 0)
        {
            newUser.pets[newUser.equippedPet].equippedSkin = Data.GetInt(data, 4);
        }
       

        newUser.weapons[newUser.equippedWeapon].equippedSkin = Data.GetInt(data, 6);
        string colorField;
        string[] cols;
        colorField = Data.GetString(data, 7);
        if (colorField != "default")
        {
            cols = colorField.Split(new char[] { ';' });
            newUser.robos[newUser.equippedCharacter].skins[newUser.robos[newUser.equippedCharacter].equippedSkin].color1 = new Color(float.Parse(cols[0], CultureInfo.InvariantCulture), float.Parse(cols[1], CultureInfo.InvariantCulture), float.Parse(cols[2], CultureInfo.InvariantCulture));
        }
        colorField = Data.GetString(data, 8);
        if (colorField != "default")
        {
            cols = colorField.Split(new char[] { ';' });
            newUser.robos[newUser.equippedCharacter].skins[newUser.robos[newUser.equippedCharacter].equippedSkin].color2 = new Color(float.Parse(cols[0], CultureInfo.InvariantCulture), float.Parse(cols[1], CultureInfo.InvariantCulture), float.Parse(cols[2], CultureInfo.InvariantCulture));
        }
        colorField = Data.GetString(data, 9);
        if (colorField != "default")
        {
            cols = colorField.Split(new char[] { ';' });
            newUser.robos[newUser.equippedCharacter].skins[newUser.robos[newUser.equippedCharacter].equippedSkin].color3 = new Color(float.Parse(cols[0], CultureInfo.InvariantCulture), float.Parse(cols[1], CultureInfo.InvariantCulture), float.Parse(cols[2], CultureInfo.InvariantCulture));
        }
        ui.RefreshUserPreview();
       
    }

    void OnUserLeft (string data)
	{
        Debug.Log("janco ada yg levae");
        // Removes the same index from both parallel lists, so every later member shifts down by
        // one in each. The member detail panel is hidden because it may show the member who left.
        int index = users.FindIndex(x=>x.id==Data.GetString(data,0));
        users.RemoveAt(index);
		userReadyStat.RemoveAt(index);
		ui.viewDetailButton.transform.parent.gameObject.SetActive(false);
            ui.RefreshUserPreview();
        
	}

	void OnUserReady (string data)
	{
		// Field 1 equal to 1 means ready. The change is written to the list and to the UI slot at
		// the same index.
		string id = Data.GetString(data,0);
		bool isReady = Data.GetInt(data,1) == 1;
		int index = users.FindIndex(x=>x.id == id);
		userReadyStat[index] = isReady;
		ui.users[index].SetReady(isReady);
		// Only the owner's start button depends on readyStatus, so it becomes clickable once every
		// member is ready.
		if (owner == GameControl.myUserData)
		{
			ui.startButton.interactable = readyStatus;
		}
	}
	public UserData GetUserData(int index)
	{
		return users[index];
	}
	/// <summary>
	/// For the owner, the button toggles matchmaking. It sends "0" while a search is running and
	/// "1" otherwise, and isFinding only changes when the server answers with "findingmatch". A
	/// non-owner flips their own ready flag locally, updates the button text and sends the new
	/// state.
	/// </summary>
	public void ButtonReady ()
	{
        Debug.Log("User Count " + users.Count + ". MyUserData: " + GameControl.myUserData.id);
		int index = users.IndexOf(GameControl.myUserData);
		if (owner == GameControl.myUserData)
		{
			GameControl.client.Send("LobbyReady", isFinding?"0":"1");
        }
		else if (index != -1)
		{
			userReadyStat[index] = !userReadyStat[index];
			ui.startButton.transform.GetChild(0).GetComponent<Text>().text = !userReadyStat[index] ? "Ready" : "Cancel";
			GameControl.client.Send("LobbyReady", userReadyStat[index]? "1":"0");
		}
        // The owner sees the customize button while not searching. A member sees it only while not
        // ready, so equipment cannot change after readying.
        ui.customizeBtn.gameObject.SetActive(owner == GameControl.myUserData?!isFinding:!userReadyStat[index]);
        Debug.Log("User ready " + userReadyStat[index]);
    }

    public void OnStartFindMatch(string data)
    {
        // Field 0 equal to 0 means the search stopped; any other value means it started.
        if (Data.GetInt(data, 0) == 0)
        {
            ui.kickButton.interactable = true;
            isFinding = false;
            // When the search stops, a non-owner whose start button is visible has it hidden, and
            // in every other case the button is shown.
            if ((owner != GameControl.myUserData) && ui.startButton.gameObject.activeSelf)
            {
                ui.startButton.gameObject.SetActive(false);
            }else
            {
                ui.startButton.gameObject.SetActive(true);
            }
            ui.findingMatchPnl.GetComponent<ImageCloseAnimation>().CloseAnimation();
            LeanTween.moveLocalX(ui.playerObjPnl, ui.playerObjPnlPos.x, 0.2f);
            LeanTween.moveLocalX(ui.PlayerInfoPnl, ui.PlayerInfoPnlPos.x, 0.2f);
            LeanTween.moveLocalX(ui.FriendListPnl, ui.FriendListPnlPos.x, 0.2f);
            timer.gameObject.SetActive(false);
        }else{
            isFinding= true;
            ui.kickButton.interactable = false;
            Debug.Log("Start euy");
            if ((owner != GameControl.myUserData) && ui.startButton.gameObject.activeSelf)
            {
                ui.startButton.gameObject.SetActive(false);
            }else
            {
                ui.startButton.gameObject.SetActive(false);
            }
            ui.findingMatchPnl.SetActive(true);
            // While searching, the player and info panels move 250 units right and the friend list
            // moves 650 units right. OnLobbyOpen and the stop branch above move them back.
            LeanTween.moveLocalX(ui.playerObjPnl, ui.playerObjPnlPos.x + 250f, 0.2f);
            LeanTween.moveLocalX(ui.PlayerInfoPnl, ui.PlayerInfoPnlPos.x + 250f, 0.2f);
            LeanTween.moveLocalX(ui.FriendListPnl, ui.FriendListPnlPos.x + 650f, 0.2f);
            timer.gameObject.SetActive(true);
            timer.Init(false, -1f, false, null, StopwatchType.localTime);
        }
        ui.customizeBtn.gameObject.SetActive(!isFinding);
    }

    public void OnMatchFound()
    {
        timer.Stop();
    }

    void OnLobbyInvited(string data)
    {
        string senderID = Data.GetString(data, 0);
        // A sender who already has a card is ignored until RemoveCard or ClearInvitation takes
        // that card out of invitationDict.
        if (!invitationDict.ContainsKey(senderID))
        {
            InvitationCard invitation = Instantiate(oGInvitationCard.gameObject).GetComponent<InvitationCard>();
            // SetParent keeps the world transform by default, so scale, position and rotation are
            // reset afterwards to place the card in the parent's local layout.
            invitation.transform.SetParent(invitationParent);
            // Field 4 and the integers at fields 2 and 3 of the payload are passed to the card's
            // Init; field 0 is the sender id used as the dictionary key.
            invitation.Init(senderID, Data.GetString(data, 4), Data.GetInt(data, 2), Data.GetInt(data, 3));
            invitation.gameObject.SetActive(true);
            invitation.transform.localScale = Vector3.one;
            invitation.transform.localPosition = invitation.transform.localEulerAngles = Vector3.zero;
            invitationDict.Add(senderID, invitation);
            InvitationRefresh();
        }
        
    }
    public void JoinLobby(string id)
    {
        Debug.Log("tryjoinlobby " + id);
        GameControl.client.Send("JoinLobby", id);
    }

   
    public void InvitationRefresh()
    {
        Debug.Log("inv refres");
        int activeCount = 0;
        // Children from index 2 on are invitation cards; the first two children are not counted.
        // The invite button is shown only while at least one card is active.
        for (int i = 2; i < invitationParent.childCount; i++)
        {
            if (invitationParent.GetChild(i).gameObject.activeSelf)
            {
                activeCount++;
            }
        }
        Debug.Log("invit refres " + (activeCount > 0));
        inviteBtn.SetActive(activeCount > 0);
    }
    public void InvitationBtn()
    {
        invitationOpen = !invitationOpen;
        // The arrow image points at 90 degrees when the list is expanded and at -90 when it is
        // collapsed.
        inviteBtnImg.localEulerAngles = new Vector3(0, 0, invitationOpen ? 90 : -90);
        for (int i = 2; i < invitationParent.childCount; i++)
        {
            invitationParent.GetChild(i).gameObject.SetActive(invitationOpen);
        }
    }

    public void ClearInvitation()
    {
        for (int i = 2; i < invitationParent.childCount; i++)
        {
            // Each card is deactivated before Destroy, because Destroy only takes effect at the
            // end of the frame. That way InvitationRefresh, called straight after, already counts
            // the cards as gone.
            invitationParent.GetChild(i).gameObject.SetActive(false);
            Destroy(invitationParent.GetChild(i).gameObject);
        }
        invitationDict.Clear();
        InvitationRefresh();
    }

    public void RemoveCard(InvitationCard card)
    {
        // The dictionary entry is removed by the card's lobbyId, so a new invitation from that key
        // can create a fresh card.
        invitationDict.Remove(card.lobbyId);
        card.gameObject.SetActive(false);
        Destroy(card.gameObject);
        InvitationRefresh();
    }
}
