/*
 * Drives the menu scene: it keeps tunable static match settings, connects to the game server,
 * turns comma-delimited server messages into the static user data and UI state, and manages a
 * stack of open panels. Awake either creates the network client or reuses the static one and sets
 * _current, and Start registers one handler per message name before the delayed connect call, so
 * every reply already has a receiver. CheckSaveData then either resumes a saved account or shows
 * the login buttons, and it rebuilds myUserData. Handlers read positional fields through Data and
 * push them into myUserData and other controllers. activePanels is shared by the Escape key, the
 * back button and the Open/Close methods, with index 0 as the topmost panel.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using Xft;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using Com.LuisPedroFonseca.ProCamera2D;
using System.Linq;

public class GameControl : MonoBehaviour
{
	/// <summary>
	/// Static, so it keeps its value across scene reloads. Awake uses it to show or hide the title
	/// canvas, and ShowConnecting uses it to choose between the title spinner and the connecting
	/// panel.
	/// </summary>
	public static bool isTitleScreen = true;
	public static bool isLoggedIn = false;

	public static float movementSpd = 0.75f;
	public static float projectileSpd = 1;

	/// <summary>
	/// Half-extents of the arena on X and Z. SetVariable overwrites them together with the grid
	/// values below.
	/// </summary>
	public static float maxBorderX = 156f;
	public static float maxBorderZ = 72f;
	public static float gridSize = 6;
	/// <summary>
	/// Derived cell counts, which SetVariable recomputes after new borders arrive. With the
	/// defaults, 156*2/6 gives 52 cells on X and 72*2/6 gives 24 on Z. The int cast truncates, so
	/// 100*2/6 would give 33.
	/// </summary>
	public static int gridLengthX = (int)((maxBorderX * 2) / gridSize);
	public static int gridLengthZ = (int)((maxBorderZ * 2) / gridSize);
	/// <summary>
	/// Half a cell. It is 3 with the default size of 6.
	/// </summary>
	public static float gridHalfSize = gridSize / 2;

	public static float dashDuration = 0.15f;
	public static float defaultDashDistance = 30;
	public static readonly float staminaRegenTime = 0.2f;

	/// <summary>
	/// This and the two multipliers below are server-tunable; SetVariable fills them from payload
	/// fields 0 to 2.
	/// </summary>
	public static int stepReq = 10;

	public static float speedPUMultiplier = 3f;
	public static float speedNormalMultiplier = 2f;

	public static bool dcToReload = false;

	#region MENU RELATED
	/// <summary>
	/// Backing field for State, which is the only code here that assigns it.
	/// </summary>
	private GameState state;

	/// <summary>
	/// The live instance, assigned in Awake. Other code reaches this controller through it,
	/// including code in this class.
	/// </summary>
	public static GameControl _current;
	/// <summary>
	/// Static, so it outlives scene reloads. Awake instantiates networkPrefab only while this is
	/// still null, and Start fills it from GameClient.Instance.
	/// </summary>
	public static GameClient client;
	public GameClient networkPrefab;

	/// <summary>
	/// Lets OnKick tell the first same-version kick after startup from later ones. Only the later
	/// ones show the reconnect alert.
	/// </summary>
	[HideInInspector] public bool freshGame = true;

	int lastScoreRecord;
	Dictionary<string, int> skorPlayer, killCountList;

	[Header("Kamera")]
	public Camera mainCamera;
	public Camera hideBushCamView, menuCamera;

	[Header("Menu UIs")]
	public LoadingControl loadingSceneControl;
	public GameObject loadingOverlay;
	public GameObject pnlCharSelect;
	public GameObject pnlTitle;
	public GameObject txtTapToStart;
	public GameObject 
		imgLoadingTapToStart,
		loginBtns, 
		pnlMain,
		pnlChar, 
		pnlSetting, 
		pnlAchievement,
		notifAchievement,
		pnlDailyLogin,
		notifDailyLogin,
		notifMail,
		notifFriend,
		pnlIdInput, 
		pnlNama;
	public RectTransform pnlIndicator;
	public GameObject pnlConnecting;
	public Text RoomIDTxt, fpsCounter;
	/// <summary>
	/// Full-screen input blocker that its AutoDisable component switches off after a set time.
	/// Update ignores Escape while it is active.
	/// </summary>
	public GameObject blockEverythingPnl;
	public GameObject pnlLobby;

	[Header("Top panels (back button, stat pnl, profile)")]
	public GameObject backPanel;
	public GameObject statPanel;
	public GameObject ProfilePnl;
	/// <summary>
	/// Each panel's child 1 holds the Text whose number RefreshUIUserData parses and rewrites, so
	/// that text must stay a plain integer.
	/// </summary>
	public GameObject GoldPnl, greenCoinPnl, missionCrystalPnl;
	public GameObject wifiIcon;
	public Image BatteryLevel;

	/// <summary>
	/// Stack of open panels with index 0 as the topmost. Escape runs the BackOperation of entry 0.
	/// OpenPanel, ShowAlert, ShowInputName and the popup openers insert at 0, and ClosePanel
	/// removes index 0 whatever panel it is given.
	/// </summary>
	public List<GameObject> activePanels;
	#endregion

	#region GOLD SHOP
	[Header("GoldShop")]
	public GameObject pnlGoldShop;
	public GameObject goldShopListContainer;
	public GameObject goldShopBtnAdd, freeGoldBtn;
	public Sprite[] imgGoldShopIcons;
	#endregion

	#region NINJA SHOP
	[Header("Ninja Shop")]
	public GameObject pnlNinjaShop;
	#endregion

	#region ROOM RELATED
	[Header("ScriptRefs")]
	public NoticeControl noticePnl;
	public UsernameDialogControl usernamePnl;
	#endregion

	#region Lain2
	[Header("Lain2")]
	public GameObject petPlaceholder;
	public Material sephiaEffect, grayscaleEffect;
	public Material[] weaponProjectileHeadMaterials;
	public ParallaxBackgroundUI BG;
	#endregion

	#region path strings + stage prefabs
	[Header("path strings + stage prefabs")]
	private TextAsset path;
	#endregion

	/// <summary>
	/// Static player record. InitializeGame replaces it with a new UserData, and the Set*Data
	/// handlers fill it from server payloads.
	/// </summary>
	public static UserData myUserData;

	public Sprite coinsBigImg;

	/// <summary>
	/// Set by OnDailyLogin and consumed once by TitleScreenTapToStartEnd, which clears it before
	/// opening the daily login panel.
	/// </summary>
	public bool isDaily = false;

	int playerDeadCount;

	public AchievementCollectCoinScript coinAnim;

	public LobbyController lobbyControl;
	public ShopControl shopControl;
	public AudioControl audioControl;
	public FriendListManager friendControl;
	public ChatControl chatControl;
	public ProfileScreenControl profileControl;
	public SelectAvatarControl avatarSelectControl;
	public MatchSummaryControl matchSummaryControl;
	public MissionControl missionControl;
	public NewsControl newsControl;

	[HideInInspector] public bool isPlaying = false;

	bool saveLoaded;

	/// <summary>
	/// Assigning the current value again returns early, so the music does not restart. MAINMENU and
	/// BATTLE switch the background music before the value is stored, and any other state is only
	/// stored.
	/// </summary>
	public GameState State {
		get{return state;}
		set
		{
			if (state == value)
			{
				return;
			}

			if (value == GameState.MAINMENU)
			{
				audioControl.ChangeBGM(audioControl.menuBGM, true);
			}

			if (value == GameState.BATTLE)
			{
				audioControl.ChangeBGM(audioControl.battleBGM, true);
			}

			state = value;
		}
	}


	/// <summary>
	/// Runs before Start. On the first load no client exists, so the network prefab is spawned, and
	/// Start later reads GameClient.Instance into client. On a reload the static client is kept and
	/// ClearHandlers is called on it before Start registers this instance's handlers again.
	/// </summary>
	void Awake()
	{
		if (client == null)
		{
			Instantiate(networkPrefab);
		}
		else
		{
			client.ClearHandlers();
		}

		// Caps rendering at 30 frames per second for the whole app.
		Application.targetFrameRate = 30;

		_current = this;
		ShowConnecting(true);

		// The title canvas is both visible and clickable only on the title screen. Otherwise it is
		// fully transparent and lets raycasts through to the menu.
		if (isTitleScreen)
		{
			pnlTitle.GetComponent<CanvasGroup>().alpha = 1;
			pnlTitle.GetComponent<CanvasGroup>().blocksRaycasts = true;
			pnlTitle.GetComponent<CanvasGroup>().interactable = true;
		}
		else
		{
			pnlTitle.GetComponent<CanvasGroup>().alpha = 0;
			pnlTitle.GetComponent<CanvasGroup>().blocksRaycasts = false;
			pnlTitle.GetComponent<CanvasGroup>().interactable = false;
		}
	}

	/// <summary>
	/// Called from elsewhere after startup. A save with a user id resumes that account: if a social
	/// id is also stored it starts a silent sign-in, whose failure only logs, and then it calls
	/// FirstContactToServer without waiting for the sign-in result. Without a saved user id it
	/// shows the login buttons instead of "tap to start". In both cases the game data is
	/// initialized and connection polling begins.
	/// </summary>
	public void CheckSaveData()
	{
		Debug.Log("cek save");
		saveLoaded = SaveLoad.IsSaveDataExist();
		if (saveLoaded)
		{
			SaveLoad.Load();
		}

		if (saveLoaded && !string.IsNullOrEmpty(SaveData._current.userId))
		{
			if (!string.IsNullOrEmpty(SaveData._current.socialId))
			{
				Social.Active.localUser.Authenticate((bool success) => {
					if (!success)
					{
						Debug.Log("auth error");
					}
				});
			}
			FirstContactToServer();
		}
		else
		{
			loginBtns.SetActive(true);
			txtTapToStart.SetActive(false);
		}

		InitializeGame();
		CheckConnection();
	}

	/// <summary>
	/// The order matters: myUserData is replaced before GetGemItems sends its id, and before the
	/// character select and lobby UIs initialize against it.
	/// </summary>
	void InitializeGame()
	{
		audioControl.ChangeBGM(audioControl.menuBGM, true);
		audioControl.RefreshBGM();
		BattleController._current.Init();
		myUserData = new UserData();
		GetGemItems();
		CharacterSelectControl._current.Init();
		LobbyController._current.ui.Init();
	}

	/// <summary>
	/// Polls once per second until GameClient.isConnected is true. Each failed check schedules
	/// exactly one more check, and there is no retry limit. Once connected it hides the title
	/// spinner and shows the parent of the login buttons.
	/// </summary>
	void CheckConnection()
	{
		if (GameClient.isConnected)
		{
			imgLoadingTapToStart.SetActive(false);
			loginBtns.transform.parent.gameObject.SetActive(true);
		}
		else
		{
			imgLoadingTapToStart.SetActive(true);
			loginBtns.transform.parent.gameObject.SetActive(false);
			LeanTween.delayedCall(1f, ()=>{
				CheckConnection();
			});
		}
	}

	/// <summary>
	/// Activates Google Play Games with a default configuration, then wires every server message
	/// name to its handler. The connect call is delayed by 1 s through LeanTween, while
	/// ResourceManager.Init runs immediately, so resources start loading before the connection is
	/// opened.
	/// </summary>
	void Start()
	{
		#region GPG AUTH
		client = GameClient.Instance;
		Debug.Log("client " + (client == null));
		PlayGamesClientConfiguration config = new PlayGamesClientConfiguration
		.Builder()
		.Build()
		;
		PlayGamesPlatform.InitializeInstance(config);
		PlayGamesPlatform.Activate();
		Debug.Log("GPG activated");
		#endregion

		coinAnim = GetComponent<AchievementCollectCoinScript>();

		Debug.Log ("regis on");
		client.On("open", OnConnected);
		client.On("kick", OnKick);
		client.On("forcekick", OnForceKick);
		client.On("forcekick2", OnForceKickSilent);

		client.On("continue", OnShowContinue);
		client.On("gameEnded", OnGameEnded);

		client.On ("update", ServerUpdate);
		client.On ("setvar", SetVariable);

		client.On ("setplayerdata", SetPlayerData);
		client.On ("setchardata", SetCharacterData);
		client.On ("setfrienddata", SetFriendData);
		client.On ("setblockeddata", SetBlockedData);
		client.On ("updfrienddata", UpdateFriendData);
		client.On ("profilecb", GetPlayerProfileCallback);
		client.On ("ceknamecb", CheckNameCallback);
		client.On ("msRp", RequestPacketReceived);
		client.On("msSd", SyncDoneAlert);
		client.On("msRd", ResetDoneAlert);
		client.On ("setachievementdata", SetAchievementData);
		client.On ("setweapondata", SetWeaponData);
		client.On ("setpetdata", SetPetData);
		client.On ("setavatardata", SetAvatarData);
		client.On ("setemojidata", SetEmojiData);
		client.On ("setalluserdatasuccess", SetAllUserDataSuccess);
		client.On ("collectachievementlistener", CollectAchievementListener);
		client.On ("dailylogin", OnDailyLogin);
		client.On ("logincb", OnLoginCallback);
		client.On ("maintenance", MaintenanceNotice);
		client.On ("getshopcb", GetShopItemsCallback);
		client.On ("getgemitemscb", GetGemItemsCallback);
		client.On ("getmissioncb", GetMissionCallBack);
		client.On ("getmissionshopcb", GetMissionShopCallback);
		client.On ("claimmissioncb", ClaimMissionCallback);
        client.On("getmailcb", GetMailCallback);
        client.On("claimmailcb", ClaimMailCallback);
		// These two messages go straight to handlers on the shop UI and on AdManager rather than
		// to methods of this class.
		client.On ("specialcountdowncb", shopControl.ui.GetSpecialShopCountdownListener);
		client.On ("doublerewardcb", AdManager._current.DoubleRewardListener);
		client.On ("getnewscb", GetNewsCallback);
		client.On ("confirmunlockskincb", ConfirmUnlockSkinCb);


		client.On("createnewobject", CreateNewObjectCommand);
		client.On("debugdrawline", DrawLineCommand);

		// Sub-controllers register their own message handlers on the same client at this point,
		// before the connect call runs.
		lobbyControl.AddListeners();
        chatControl.AddListener();
        profileControl.AddListener();
        avatarSelectControl.AddListener();
        friendControl.AddListener();

		Debug.Log ("start connect");
		LeanTween.delayedCall(1.0f,()=>{
			client.StartConnecting();
		});

		ResourceManager._current.Init();
	}

	public void DisableMainMenu()
	{
		pnlMain.SetActive(false);
		pnlCharSelect.SetActive(false);
		pnlIdInput.SetActive(false);
		pnlLobby.SetActive(false);
	}

	/// <summary>
	/// Payload layout: 0 stepReq, 1 and 2 the speed multipliers, 3 and 4 the border half-extents, 5
	/// gridSize, 6 movement speed, 7 projectile speed. The grid values are recomputed from the new
	/// borders. For example, X 120 and size 8 give gridLengthX 30 and gridHalfSize 4.
	/// </summary>
	void SetVariable(string e)
	{
			stepReq = Data.GetInt (e, 0);
			speedPUMultiplier = Data.GetFloat (e, 1);
			speedNormalMultiplier = Data.GetFloat (e, 2);
			maxBorderX = Data.GetFloat (e, 3);
			maxBorderZ = Data.GetFloat (e, 4);
			gridSize = Data.GetFloat (e, 5);
			gridLengthX = (int)((maxBorderX * 2) / gridSize);
			gridLengthZ = (int)((maxBorderZ * 2) / gridSize);
			gridHalfSize = gridSize / 2f;
			movementSpd = Data.GetFloat (e, 6);
			projectileSpd = Data.GetFloat (e, 7);
	}


	/// <summary>
	/// Smoothed frame time used by the fps counter in Update.
	/// </summary>
	float deltaTime = 0.0f;
	public bool ContinueAvailable = false;

	/// <summary>
	/// Time of the last accepted Escape press, used to debounce the key.
	/// </summary>
	float lastEscape;
	int clearcount;
	/// <summary>
	/// Escape is ignored within 0.3 s of the previous accepted press, within 0.3 s of the blur
	/// popup closing, and while the input blocker is up. Otherwise it runs the back action of the
	/// top panel. The fps readout keeps an exponential average with weight 0.1: from 0.05 with a
	/// 0.04 s frame it becomes 0.049, and 1/0.049 shows as "fps:20".
	/// </summary>
	void Update()
	{
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			Debug.Log(Time.time - lastEscape);

			if(Time.time - lastEscape < 0.3f || Time.time - BlurImageEffectScript._current.lastClose < 0.3f || blockEverythingPnl.activeSelf)
				return;

			lastEscape = Time.time;

			activePanels[0].GetComponent<BackOperation>().actions.Invoke();
		}

		if(fpsCounter != null)
		{
			deltaTime += (Time.unscaledDeltaTime - deltaTime) * 0.1f;
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			sb.Append("fps:");
			sb.Append((1.0f / deltaTime).ToString("00"));
			fpsCounter.text = sb.ToString();
		}

	}

	void ServerUpdate(string e)
	{

	}

	#region ON RECEIVE DATA 

	void OnConnected(string e)
	{
		Debug.Log ("Connected");
	}

	/// <summary>
	/// Opens the game's store listing through Application.OpenURL.
	/// </summary>
	public static void GoToAppPage()
	{
		Application.OpenURL("https://play.google.com/store/apps/details?id=com.SolteLix.Ninja.IO");
	}

	/// <summary>
	/// Opens the store page, then after 0.5 s shows an update alert whose OK button calls this
	/// method again. Each dismissal reopens the page and the alert, so the player cannot leave the
	/// notice.
	/// </summary>
	public void VersionUpdateNotice()
	{
		GoToAppPage();

		LeanTween.delayedCall(0.5f, ()=> {
			ShowAlert(0, "NEW VERSION IS AVAILABLE!", string.Empty, true);
			noticePnl.okBtn.GetComponent<Button>().onClick.AddListener(()=> {
				VersionUpdateNotice();
			});
		});
	}

	/// <summary>
	/// Payload field 2 equal to 1 means maintenance. Otherwise field 1 is compared with
	/// Application.version, and a mismatch starts the update-notice loop. When the versions match,
	/// the local save is written first. A player who is no longer freshGame gets a reconnect alert
	/// that reloads scene 0. Either way freshGame becomes false and the connecting indicator is
	/// hidden.
	/// </summary>
	void OnKick(string e)
	{
		Debug.Log("wod " + e);
		if(Data.GetInt(e,2) == 1) //maintenance
		{
			MaintenanceNotice(string.Empty);

		}
		else
		{
			Debug.Log("waw2");
			if(Application.version != Data.GetString(e,1))
			{
				ShowAlert(0, "NEW VERSION IS AVAILABLE!", string.Empty, true);
				noticePnl.okBtn.GetComponent<Button>().onClick.AddListener(()=> {
					VersionUpdateNotice();
				});
			}
			else
			{
				SaveLoad.Save();
				Debug.Log("waw1");
				if(!freshGame) 
				{
					ShowAlert(0, "Something Went Wrong, Please reconnect", string.Empty, true);
					noticePnl.okBtn.GetComponent<Button>().onClick.AddListener(()=> {
						SceneManager.LoadScene(0);
					});
				}
				freshGame = false;
				Debug.Log("waw");
				ShowConnecting(false);
			}
		}
	}

	/// <summary>
	/// The movement-sync handlers below forward to the local robot's moveSystem, so they need
	/// BattleController to hold myRobo when the message arrives.
	/// </summary>
	void ResetDoneAlert(string data)
	{
		BattleController._current.myRobo.moveSystem.AlertResetDone();
	}

	void SyncDoneAlert(string data)
	{

		// Fields 0 and 1 form the 2D position, and field 2 equal to 1 becomes the boolean
		// argument.
		BattleController._current.myRobo.moveSystem.AlertSyncDone(new Vector2(Data.GetFloat(data,0),Data.GetFloat(data,1)),Data.GetInt(data,2)==1);
	} 

	void RequestPacketReceived(string data)
	{
		BattleController._current.myRobo.moveSystem.RequestPacket(new int[]{Data.GetInt(data,0)});
	}
	 
	/// <summary>
	/// On OK it runs the same steps as the silent kick.
	/// </summary>
	void OnForceKick(string e)
	{
		ShowAlert(0, "UH OH! SOMETHING WENT WRONG", string.Empty, true);
		noticePnl.okBtn.GetComponent<Button>().onClick.AddListener(()=> {
			OnForceKickSilent(e);
		});
	}

	/// <summary>
	/// Leaves the current battle and sends the version request again, which restarts the server
	/// handshake.
	/// </summary>
	void OnForceKickSilent(string e)
	{
		BattleController._current.ExitGame(false);
		GetVersion();

	}

	/// <summary>
	/// The flag is read on the next tap-to-start, which then offers to continue the session.
	/// </summary>
	void OnShowContinue(string e)
	{
		Debug.Log("continue coeg");
		ContinueAvailable = true;
	}

	/// <summary>
	/// Two 0.25 s delays, one here and one inside ShowAlert, put the alert about half a second
	/// after the message.
	/// </summary>
	void OnGameEnded(string e)
	{
		Debug.Log("wadefak");
		LeanTween.delayedCall(0.25f,()=>{
			ShowAlert(0, "GAME HAS ENDED", "GAME HAS ENDED", true, 0.25f);
		});
	}

	#endregion

	/// <summary>
	/// Puts the notice panel on top of activePanels unless it is already there, then clears both
	/// button listeners at once. Only the text and visibility wait for the delay, so a caller can
	/// add listeners right after this returns. For example, ShowAlert(0, "X") shows "X" with the
	/// title "ERROR" and a single button. Passing string.Empty as the title leaves it blank.
	/// </summary>
	public void ShowAlert(int errorcode = 0, string alertTxt = null, string titleTxt = "ERROR", bool singlebtn = true, float delay = 0)
	{

		if(activePanels.Count > 0)
		{
			if(activePanels[0]!=noticePnl.gameObject)
				activePanels.Insert(0, noticePnl.gameObject);
		}
		else
		{
			activePanels.Insert(0, noticePnl.gameObject);
		}
		
		noticePnl.okBtn.GetComponent<Button>().onClick.RemoveAllListeners();
		noticePnl.noBtn.GetComponent<Button>().onClick.RemoveAllListeners();

		LeanTween.delayedCall(delay, ()=>{
			noticePnl.ShowButton(singlebtn);
			noticePnl.gameObject.SetActive(true);

			noticePnl.noticeTitleTxt.text = titleTxt;
			noticePnl.noticeTxt.text = alertTxt;
		});


	}

	/// <summary>
	/// Pushes the username panel, clears its OK listeners and blocks input for 1 s. The panel
	/// appears only when that 1 s has passed. Callers attach their own OK listener after this call.
	/// </summary>
	public void ShowInputName()
	{
		activePanels.Insert(0, usernamePnl.gameObject);
		usernamePnl.okBtn.GetComponent<Button>().onClick.RemoveAllListeners();

		blockEverythingPnl.GetComponent<AutoDisable>().EnableCustomTime(1f);
		LeanTween.delayedCall (1f, ()=> {
			usernamePnl.gameObject.SetActive(true);

			usernamePnl.noticeTxt.text = "Enter your Name";
		});

	}

	/// <summary>
	/// Returns the local time in brackets, such as "[14:05:09]".
	/// </summary>
	public static string GetTime()
	{
		return string.Format("[" + System.DateTime.Now.ToString("HH:mm:ss") + "]");
	}


	#region DEBUG STRESS TEST
	public Slider slider;
	public Text sliderValue;
	int sendCount = 0;
	/// <summary>
	/// Debug helper. It spawns as many pooled hit effects of index 9 as the slider value and
	/// parents them to this object. A null from the pool is skipped.
	/// </summary>
	public void StressSend()
	{
		for(int i=0;i<slider.value;i++)
		{
			GameObject hfx = ResourceManager._current.GetHitEffect(9);
			if(hfx!=null)
			{
				hfx.transform.parent = gameObject.transform;
				hfx.transform.position = transform.position;
				hfx.SetActive(true);
			}
			
		}
	}


	public void SliderValueChanged()
	{
		sliderValue.text = slider.value.ToString();
	}

	#endregion

	#region DEBUG

	/// <summary>
	/// Editor gizmo of the arena grid. It draws gridLengthX+1 lines across Z and gridLengthZ+1
	/// lines across X, stepping gridSize from the negative border. The defaults give 53 and 25
	/// lines.
	/// </summary>
	public void OnDrawGizmos() {
		Gizmos.color = new Color (1, 1, 1, 0.25f);

		for (float x = 0; x <= gridLengthX; ++x) {
			Gizmos.DrawLine (new Vector3 ((x * gridSize) - maxBorderX, 0, -maxBorderZ), new Vector3 ((x * gridSize) - maxBorderX, 0, maxBorderZ));
		}

		for (float z = 0; z <= gridLengthZ; ++z) {
			Gizmos.DrawLine (new Vector3 (-maxBorderX, 0, (z * gridSize) - maxBorderZ), new Vector3 (maxBorderX, 0, (z * gridSize) - maxBorderZ));
		}
	}
	#endregion


	/// <summary>
	/// Plays a named ProCamera2D shake preset.
	/// </summary>
	public void CameraShake(string presetName)
	{
		ProCamera2DShake.Instance.Shake (presetName);
	}

	#region INTERACTION

	/// <summary>
	/// Taps in the first second after the level loads are ignored. Turning pnlMain off and on
	/// re-runs its enable callbacks. The main menu opens only while connected, but "entermenu" is
	/// sent either way.
	/// </summary>
	public void TitleScreenTapToStart()
	{
		if(Time.timeSinceLevelLoad<=1)
			return;

		pnlMain.SetActive(false);
		pnlMain.SetActive(true);

		if(GameClient.isConnected)
		{
			OpenPanel(pnlMain);
			pnlTitle.GetComponent<CanvasGroup>().interactable = false;
			pnlTitle.GetComponent<CanvasGroup>().blocksRaycasts = false;
			TitleScreenTapToStartEnd();
		}
		client.Send ("entermenu", string.Empty);

	}

	/// <summary>
	/// Fades out the title and blocks input for 0.2 s. A pending continue prompt takes priority
	/// over the daily login panel. OK on the prompt calls TryContinue, and No sends "continue" with
	/// "0," and the saved user id. News is requested in both cases.
	/// </summary>
	void TitleScreenTapToStartEnd()
	{
		pnlTitle.GetComponent<CanvasGroup>().alpha = 0;
		EnableBlockEverything(0.2f);

		if(!ContinueAvailable)
		{
			if (isDaily)
			{
				isDaily = false;
				LeanTween.delayedCall (0.2f, () => {
					OpenDailyLogin ();
				});
			}
		}

		if(ContinueAvailable)
		{
			Debug.Log("defak");
			isContinue = false;
			ContinueAvailable = false;
			ShowAlert(0, "CONTINUE SESSION?", "CONTINUE SESSION?", false, 0.2f);
			noticePnl.okBtn.GetComponent<Button>().onClick.AddListener(()=> {
				TryContinue();
			});
			noticePnl.noBtn.GetComponent<Button>().onClick.AddListener(()=> {
				client.Send("continue", "0," + SaveData._current.userId);
			});
		}
		GetNews();
	}

	/// <summary>
	/// Reset each time the continue prompt is shown, so repeated OK taps send only one "continue"
	/// request per prompt.
	/// </summary>
	bool isContinue = false;
	void TryContinue()
	{
		if(isContinue)
			return;
		isContinue = true;
		client.Send("continue", "1");
	}

	/// <summary>
	/// With true on the title screen it swaps "tap to start" for the spinner, and elsewhere it
	/// shows the connecting panel. With false it hides both indicators and shows "tap to start".
	/// </summary>
	public void ShowConnecting(bool isActive)
	{
		Debug.Log("show conn" + isActive + " " + isTitleScreen);
		if (isActive)
		{
			if(isTitleScreen)
			{
				Debug.Log("wakwaw");
				imgLoadingTapToStart.SetActive(true);
				txtTapToStart.SetActive(false);
			}
			else	
				pnlConnecting.SetActive(isActive);
		}
		else
		{
			pnlConnecting.SetActive(false);
			imgLoadingTapToStart.SetActive(false);
			txtTapToStart.SetActive(true);
		}
	}

	/// <summary>
	/// Shows the spinner in place of the login buttons while a username check is pending.
	/// </summary>
	void ShowTitleLoading()
	{
		imgLoadingTapToStart.SetActive(true);
		loginBtns.transform.parent.gameObject.SetActive(false);
	}

	/// <summary>
	/// Sends "verget" with six comma-separated fields: app version, saved user id, social id (empty
	/// when not signed in), a fourth field that both branches of its conditional leave empty, the
	/// device type, and the typed username.
	/// </summary>
	void GetVersion()
	{
		Debug.Log("send get version " + usernamePnl.textInput.text);
		client.Send ("verget", Application.version 
			+ "," + SaveData._current.userId 
			+ "," + (Social.Active.localUser.authenticated? Social.Active.localUser.id : "")
			+ "," + (Facebook.Unity.FB.IsLoggedIn? string.Empty : string.Empty)
			+ "," + UserData.GetDeviceType()
			+ "," + usernamePnl.textInput.text);
	}

	/// <summary>
	/// FirstContactToServer sends the version request only when this is true.
	/// </summary>
	public bool firstContact;

	/// <summary>
	/// Every login path goes through this gate before the version request that starts the
	/// handshake.
	/// </summary>
	public void FirstContactToServer()
	{
		Debug.Log("first kontak");
		if(firstContact)
		{
			GetVersion();
		}
	}

	/// <summary>
	/// Raises the input blocker for the given number of seconds.
	/// </summary>
	public void EnableBlockEverything(float time)
	{
		blockEverythingPnl.GetComponent<AutoDisable>().EnableCustomTime(time);
	}

	public void TestButton()
	{
		SceneManager.LoadScene(0);
	}

	/// <summary>
	/// Also used directly as the "maintenance" handler. The payload is ignored, and OK reloads
	/// scene 0.
	/// </summary>
	public void MaintenanceNotice(string data)
	{
		ShowAlert(0, "<size=50>The server is currently under maintenance. We are sorry that you cannot play right now. Please check on <color=blue>https://www.facebook.com/example.game.page/</color> for updates.</size>", string.Empty, true);
		noticePnl.okBtn.GetComponent<Button>().onClick.AddListener(()=> {
			SceneManager.LoadScene(0);
		});
	}

	/// <summary>
	/// The back button is child 0 of backPanel. OpenPanel clears its listeners through this before
	/// binding the new panel's back action.
	/// </summary>
	public void ClearBackButtonListener()
	{
		backPanel.transform.GetChild(0).GetComponent<Button>().onClick.RemoveAllListeners();
	}

	/// <summary>
	/// Clearing the back button first stops it from running the previous panel's back action while
	/// the prompt is open. Only OK gets a listener, and it quits the application.
	/// </summary>
	public void ExitGameConfirmation()
	{
		ClearBackButtonListener();
		ShowAlert(0, "YOU WON'T BE ABLE TO FIGHT THE EVIL!", "QUIT THIS GAME?", false, 0.0f);
		noticePnl.okBtn.GetComponent<Button>().onClick.AddListener(()=> {
			Application.Quit();
		});
	}

	public void ExitToMenuConfirmation()
	{
	}

	/// <summary>
	/// With two buttons shown it invokes No, so a confirmation shortcut cancels a yes/no prompt. A
	/// single-button notice invokes OK.
	/// </summary>
	public void NoticeConfirmation()
	{
		if(noticePnl.noBtn.gameObject.activeSelf)
		{
			noticePnl.noBtn.GetComponent<Button>().onClick.Invoke();
		}
		else
		{
			noticePnl.okBtn.GetComponent<Button>().onClick.Invoke();
		}
	}

	#endregion

	#region UI RELATED

	/// <summary>
	/// Tweens the background scroll speed from 0 to 0.5 (or -0.5 unless the destination is left)
	/// over 0.5 s, with an ease-out. It then ping-pongs back once to 0.
	/// </summary>
	public void MoveBg(GameObject obj)
	{
		var imgAnim = obj.GetComponent<ImageAnimation>();

		float targetX = (imgAnim.movementDest == MovementDest.left)?0.5f:-0.5f;

		LeanTween.value(0, targetX, 0.5f).setOnUpdate((float val)=>{
			BG.moveSpeed = val;
		}).setLoopPingPong(1).setEaseOutQuad();
	}

	/// <summary>
	/// Blocks input for the panel's activation delay plus its animation time and pushes the panel
	/// unless it is already listed. A panel that is already listed is not moved to the top. The
	/// top-bar state is then derived from activePanels[0], while the back binding and background
	/// target use newPanel. Background screens are 0 lobby, 1 character detail, 2 character, 3 main
	/// and 4 ninja shop.
	/// </summary>
	public void OpenPanel(GameObject newPanel)
	{
		float delay = newPanel.GetComponent<ImageAnimation>().activationDelay;
		float time = newPanel.GetComponent<ImageAnimation>().animationTime;
		blockEverythingPnl.GetComponent<AutoDisable>().EnableCustomTime(delay + time);

		if(!activePanels.Contains(newPanel))
		{
			activePanels.Insert (0, newPanel);
		}


		// The back button is hidden on the main menu and during a match. The profile shows only on
		// main, and the chat bar only on main or the lobby panel.
		backPanel.SetActive(activePanels[0] != pnlMain && !BattleController._current.inGame);
		statPanel.SetActive(true);
		ProfilePnl.SetActive(activePanels[0] == pnlMain);
		chatControl.chatBottom.SetActive(activePanels[0] == pnlMain || activePanels[0] == pnlLobby);
		if(activePanels[0] == LobbyController._current.ui.gameObject)
		{
			// The chat bar sits 80 units lower while the lobby UI is on top and returns to its
			// default height otherwise.
			LeanTween.moveLocalY(chatControl.chatBottom, chatControl.chatBottomDefaultPos.y-80, 0.2f);
		}
		else
		{
			LeanTween.moveLocalY(chatControl.chatBottom, chatControl.chatBottomDefaultPos.y, 0.2f);
		}
		lobbyControl.invitationParent.gameObject.SetActive(true);
		if(activePanels[0] == pnlNinjaShop || activePanels[0] == LobbyController._current.ui.gameObject)
		{
			lobbyControl.invitationParent.gameObject.SetActive(false);
		}
		

		ClearBackButtonListener();
		backPanel.transform.GetChild(0).GetComponent<Button>().onClick.AddListener(()=>{
			newPanel.GetComponent<BackOperation>().actions.Invoke();
		});

		float bgDelay = 0.5f;

		if(newPanel == pnlMain)
		{
			BG.MoveToScreenX(bgDelay,3);
			chatControl.ChangeTab(0);
			chatControl.chatSelectionButtons[1].gameObject.SetActive(false);
		}

		if(newPanel == pnlChar)
		{
			BG.MoveToScreenX(bgDelay,2);
		}

		if(newPanel == CharacterSelectControl._current.characterDetailPanel)
		{
			BG.MoveToScreenX(bgDelay,1);
		}

		if(newPanel == (lobbyControl.ui).gameObject)
		{
			BG.MoveToScreenX(bgDelay,0);
			chatControl.chatSelectionButtons[1].gameObject.SetActive(true);
		}

		if(newPanel == pnlNinjaShop)
		{
			BG.MoveToScreenX(bgDelay,4);
		}
	}

	/// <summary>
	/// Reopens whatever is on top of the stack and does nothing when the stack is empty.
	/// </summary>
	public void ActivateRecentPanel()
	{
		if(activePanels.Count <= 0)
		{
			return;
		}

		activePanels[0].SetActive(true);
		OpenPanel(activePanels[0]);
	}

	/// <summary>
	/// Pops index 0 without checking that it is the given panel, so callers must close only the
	/// topmost panel. Input stays blocked for the close animation's delay plus its duration.
	/// </summary>
	public void ClosePanel(GameObject panel)
	{
		float delay = panel.GetComponent<ImageCloseAnimation>().activationDelay;
		float time = panel.GetComponent<ImageCloseAnimation>().animationTime;
		blockEverythingPnl.GetComponent<AutoDisable>().EnableCustomTime(delay + time);
		panel.GetComponent<ImageCloseAnimation>().CloseAnimation();
		activePanels.RemoveAt(0);
	}

	/// <summary>
	/// Runs back actions on the top panel until pnlMain is on top. Each action must remove its
	/// panel from activePanels for the loop to advance. Input is blocked for 2 s meanwhile.
	/// </summary>
	public void CloseToMain()
	{
		blockEverythingPnl.GetComponent<AutoDisable>().EnableCustomTime(2);
		while(activePanels[0] != pnlMain)
		{
			activePanels[0].GetComponent<BackOperation>().actions.Invoke();
		}

	}

	/// <summary>
	/// The key is the character code, with "_" and the skin code added unless the skin code is "0".
	/// For example, ("R1","0") gives "R1" and ("R1","2") gives "R1_2". An unknown key returns false
	/// and changes nothing. Child 0 is the body renderer and child 1 the head, on both the target
	/// and the skin prefab.
	/// </summary>
	public bool ChangeSkin(GameObject o, string charCode, string skinCode)
	{
		GameObject skinGO = null;

		string key = charCode + ((skinCode=="0")? string.Empty : "_"+skinCode);

		if(ResourceManager._current.roboSkin.ContainsKey(key))
		{
			skinGO = ResourceManager._current.roboSkin[key];
		}
		if (skinGO == null)
			return false;

		SkinnedMeshRenderer oldBody = o.transform.GetChild(0).GetComponent<SkinnedMeshRenderer>();
		SkinnedMeshRenderer oldHead = o.transform.GetChild(1).GetComponent<SkinnedMeshRenderer>();
		SkinnedMeshRenderer bodySource = skinGO.transform.GetChild(0).GetComponent<SkinnedMeshRenderer>();
		SkinnedMeshRenderer headSource = skinGO.transform.GetChild(1).GetComponent<SkinnedMeshRenderer>();

		Transform[] bodyAllBones = oldBody.rootBone.GetComponentsInChildren<Transform>();
		Transform[] headAllBones = oldHead.rootBone.GetComponentsInChildren<Transform>();
		Mesh bodyNewMesh = bodySource.sharedMesh;
		Mesh headNewMesh = headSource.sharedMesh;

		// Normals are recalculated on the prefab's shared mesh, so the change applies to every
		// renderer using that mesh.
		bodyNewMesh.RecalculateNormals();
		headNewMesh.RecalculateNormals();


		Transform[] bodyNewBones = new Transform[bodySource.bones.Length];
		Transform[] headNewBones = new Transform[headSource.bones.Length];
		// Each source bone is matched by name among the transforms under the target's root bone.
		// SingleOrDefault yields null when no name matches and throws when two transforms share
		// the name.
		for (int i = 0; i < bodyNewBones.Length; ++i)
		{
			bodyNewBones[i] = bodyAllBones.Where(x=>x.name==bodySource.bones[i].name).SingleOrDefault();
		}
		for (int i = 0; i < headNewBones.Length; ++i)
		{
			headNewBones[i] = headAllBones.Where(x=>x.name==headSource.bones[i].name).SingleOrDefault();
		}

		oldBody.bones = bodyNewBones;
		oldHead.bones = headNewBones;

		// The mesh is swapped only after the bone array matches its order, so skinning follows the
		// new mesh's bone indices.
		oldBody.sharedMesh = bodyNewMesh;
		oldHead.sharedMesh = headNewMesh;

		oldBody.materials = bodySource.sharedMaterials.ToArray();
		oldHead.materials = headSource.sharedMaterials.ToArray();

        if (o.GetComponent<DummyControl>() != null)
        {
            o.GetComponent<DummyControl>().RefreshDefaultColor();
            var overrider = o.GetComponent<DummyControl>().baseAnimator;
        }

		return true;
	}

	/// <summary>
	/// Hides every preview dummy, then shows the one keyed like ChangeSkin and makes it the
	/// character-select dummy before refreshing its default colors.
	/// </summary>
	public bool ChangeCharacterSkin(string code, string skinCode)
	{
		foreach (GameObject go in ResourceManager._current.roboDummy.Values)
		{
			go.SetActive(false);
		}
		
		GameObject target = ResourceManager._current.roboDummy[code + ((skinCode=="0")? string.Empty : "_"+skinCode)];
		target.SetActive(true);
		CharacterSelectControl._current.dummy = target;

		if (target.GetComponent<DummyControl>() != null)
		{
			target.GetComponent<DummyControl>().RefreshDefaultColor();
		}

		return true;
	}

	/// <summary>
	/// Removes whatever accessory is on a DummyControl or RoboObjectControl first. It then attaches
	/// the named accessory only when the name is non-null and known, so null or an unknown name
	/// leaves the object bare. Every path returns true.
	/// </summary>
	public bool ChangeAcc(GameObject o, string accname)
	{
		GameObject accGo = null;


		if (o.GetComponent<DummyControl>() != null && o.GetComponent<DummyControl>().acc != null)
		{
			o.GetComponent<DummyControl>().acc.RemoveAcc(o.transform);
		}

		if (o.GetComponent<RoboObjectControl>() != null && o.GetComponent<RoboObjectControl>().Acc != null)
		{
			o.GetComponent<RoboObjectControl>().Acc.RemoveAcc(o.transform);
		}

		if (accname != null && ResourceManager._current.charAcc.ContainsKey(accname))
		{
			accGo = ResourceManager._current.charAcc[accname];
		
			accGo.GetComponent<AccessoryControl>().InitAcc(o.transform);
		}

		return true;
	}

	/// <summary>
	/// Hides all weapon previews, then shows the one keyed by code and skin in the same way as
	/// ChangeSkin.
	/// </summary>
	public bool ChangeWeaponSkinS(string code, string skinCode)
	{
		foreach (GameObject go in ResourceManager._current.weaponPreviewPrefabs.Values)
		{
			go.SetActive(false);
		}
		
		ResourceManager._current.weaponPreviewPrefabs[code + ((skinCode=="0")? string.Empty : "_"+skinCode)].SetActive(true);

		return true;
	}

	/// <summary>
	/// Deactivates every entry in petPreviewPrefabs, then activates the keyed entry of petPrefabs
	/// and stores that same object as selectedPet.
	/// </summary>
	public bool ChangePetSkin(string code, string skinCode)
	{
		foreach (GameObject go in ResourceManager._current.petPreviewPrefabs)
		{
			go.SetActive(false);
		}
		
		ResourceManager._current.petPrefabs[code + ((skinCode=="0")? string.Empty : "_"+skinCode)].SetActive(true);
		CharacterSelectControl._current.selectedPet = ResourceManager._current.petPrefabs[code + ((skinCode=="0")? string.Empty : "_"+skinCode)];

		return true;
	}


	#endregion

	/// <summary>
	/// type selects the counter: 0 gold, 1 gem, 2 crystal, -1 all three. With tween 1 the count
	/// starts after the coin animation's move, spawn and stretch times, and with -1 it starts at
	/// once. Any other tween sets all three texts directly. A count runs from the number shown to
	/// the stored value over totalSpawnTime, so 100 shown and 120 stored counts 100 to 120.
	/// </summary>
	public void RefreshUIUserData(int tween = 0, int type = -1)
	{
		ProfilePnl.GetComponent<TopProfilePanelControl>().RefreshProfileDetail();

		if(tween == -1 || tween == 1)//semua
		{
			LeanTween.delayedCall((tween == 1)? coinAnim.moveTime + coinAnim.totalSpawnTime + coinAnim.stretchScaleTime : 0f,()=>{
				if(type == 0 || type == -1)//goldcoinya
				{
					LeanTween.value(int.Parse(GoldPnl.transform.GetChild(1).GetComponent<Text>().text), myUserData.currency, coinAnim.totalSpawnTime).setOnUpdate((float val)=>{
						GoldPnl.transform.GetChild(1).GetComponent<Text>().text = ((int)val).ToString();
					});
				}

				if(type == 1 || type == -1)//hijaju
				{
					LeanTween.value(int.Parse(greenCoinPnl.transform.GetChild(1).GetComponent<Text>().text), myUserData.gem, coinAnim.totalSpawnTime).setOnUpdate((float val)=>{
						greenCoinPnl.transform.GetChild(1).GetComponent<Text>().text = ((int)val).ToString();
					});
				}

				if(type == 2 || type == -1)//kristal
				{
					LeanTween.value(int.Parse(missionCrystalPnl.transform.GetChild(1).GetComponent<Text>().text), myUserData.crystal, coinAnim.totalSpawnTime).setOnUpdate((float val)=>{
						missionCrystalPnl.transform.GetChild(1).GetComponent<Text>().text = ((int)val).ToString();
					});
				}
			});
		}
		else
		{
			GoldPnl.transform.GetChild (1).GetComponent<Text> ().text = myUserData.currency.ToString();
			greenCoinPnl.transform.GetChild (1).GetComponent<Text> ().text = myUserData.gem.ToString ();
			missionCrystalPnl.transform.GetChild (1).GetComponent<Text> ().text = myUserData.crystal.ToString ();
		}
	}

	#region USER DATA STUFF
	/// <summary>
	/// Fields: 0 id, 1 username, 2 to 6 play stats, 7 gold, 8 gem, 9 crystal, 10 to 14 equipped
	/// character, weapon, pet, avatar and emoji, 15 daily login day, 16 to 18 social ids, 19 rank
	/// stars, 20 experience. The id is saved to disk at once, before anything else is parsed.
	/// </summary>
	public void SetPlayerData(string data)
	{

		myUserData.id = Data.GetString(data, 0);
		SaveData._current.userId = myUserData.id;
		SaveLoad.Save();

		myUserData.username = Data.GetString(data, 1);
		myUserData.playCount = Data.GetInt(data, 2);
		myUserData.highscore = Data.GetInt(data, 3);
		myUserData.highestKill = Data.GetInt(data, 4);
		myUserData.lastScore = Data.GetInt(data, 5);
		myUserData.lastKill = Data.GetInt(data, 6);
		myUserData.currency = Data.GetInt(data, 7);
		myUserData.gem = Data.GetInt(data, 8);
		myUserData.crystal = Data.GetInt(data, 9);
		myUserData.equippedCharacter = Data.GetInt(data, 10);
		myUserData.equippedWeapon = Data.GetInt(data, 11);
		myUserData.equippedPet = Data.GetInt(data, 12);
		myUserData.equippedAvatar = Data.GetInt(data, 13);
		myUserData.equippedEmoji = Data.GetInt(data, 14);

		pnlDailyLogin.GetComponent<DailyloginControl>().SetTodayLogin(Data.GetInt(data, 15));
		myUserData.GoogleId = Data.GetString(data, 16);
		myUserData.GamecenterId = Data.GetString(data, 17);
		myUserData.FacebookId = Data.GetString(data, 18);
		myUserData.rank.SetTotalStar(Data.GetInt(data, 19));
		myUserData.experience = Data.GetInt(data, 20);
		// Device type 0 stores the Google id as the social id, and any other type stores the Game
		// Center id. The save is then written a second time.
		if(UserData.GetDeviceType() == 0)
			SaveData._current.socialId = myUserData.GoogleId;
		else
			SaveData._current.socialId = myUserData.GamecenterId;

        SaveLoad.Save();

		
		RefreshUIUserData ();
	}

	/// <summary>
	/// Field 0 is the character index and field 1 the unlock flag. Fields 2 to 7 are stats and
	/// field 9 the equipped skin. Field 8 lists owned skins separated by ";;", each as
	/// "id:c1:c2:c3" with the colour parts optional. A payload shorter than one field changes
	/// nothing.
	/// </summary>
	public void SetCharacterData(string data)
	{
		Debug.Log(data);
		if(Data.CheckDataLength(data) >= 1)
		{
			int charid = Data.GetInt(data, 0);

			myUserData.robos[charid].isUnlocked = Data.GetInt(data, 1)==1;
			myUserData.robos[charid].shardCount = Data.GetInt(data, 2);
			myUserData.robos[charid].playCount = Data.GetInt(data, 3);
			myUserData.robos[charid].highscore= Data.GetInt(data, 4);
			myUserData.robos[charid].highestKill= Data.GetInt(data, 5);
			myUserData.robos[charid].lastScore= Data.GetInt(data, 6);
			myUserData.robos[charid].lastKill= Data.GetInt(data, 7);
			myUserData.robos[charid].equippedSkin= Data.GetInt(data, 9);
			if(!string.IsNullOrEmpty(Data.GetString(data, 8)))
			{
				Debug.Log("skin " + Data.GetString(data, 8));
				string[] skindatas = Data.GetString(data, 8).Split(new string[]{";;"}, System.StringSplitOptions.None);
				Debug.Log("skin leng " + skindatas.Length);
				foreach(string skinData in skindatas)
				{
					if(string.IsNullOrEmpty(skinData))
							continue;
					Debug.Log(skinData);
					string[] skinsplit = skinData.Split(':');

					int id = int.Parse(skinsplit[0]);

					// Each listed skin is unlocked and first reset to its dummy's default colours.
					// The dummy key uses the catalogue skin's id field, not the raw index.
					myUserData.robos[charid].skins[id].unlocked = true;

					Robo robo = RoboList.roboData.robos[charid];
					RoboSkin skin = robo.roboSkins[id];
					string key = robo.code + ((skin.id=="0")? string.Empty : "_"+skin.id);
					myUserData.robos[charid].skins[id].color1 = ResourceManager._current.roboDummy[key].GetComponent<DummyControl>().defaultColor1;
					myUserData.robos[charid].skins[id].color2 = ResourceManager._current.roboDummy[key].GetComponent<DummyControl>().defaultColor2;
					myUserData.robos[charid].skins[id].color3 = ResourceManager._current.roboDummy[key].GetComponent<DummyControl>().defaultColor3;

					Debug.Log("skin data " + skinsplit.Length);

					// Missing colour parts keep the defaults, and "default" also keeps one. For
					// example, "3:a" sets only color1 from "a", and "3:default:b" sets only
					// color2.
					if(skinsplit.Length < 2)
							continue;

					string col = skinsplit[1];
					if(!col.Equals("default"))
					{
						myUserData.robos[charid].skins[id].color1 = Data.GetColor(':', col, 0);
					}

					if(skinsplit.Length < 3)
							continue;

					 col = skinsplit[2];
					if(!col.Equals("default"))
					{
						myUserData.robos[charid].skins[id].color2 = Data.GetColor(':', col, 0);
					}

					if(skinsplit.Length < 4)
							continue;

					 col = skinsplit[3];
					if(!col.Equals("default"))
					{
						myUserData.robos[charid].skins[id].color3 = Data.GetColor(':', col, 0);
					}

				}
			}

			for(int i=0;i<myUserData.robos[charid].skins.Count;i++)
			{
				Debug.Log(myUserData.robos[charid].skins[i].color1);
				Debug.Log(myUserData.robos[charid].skins[i].color2);
				Debug.Log(myUserData.robos[charid].skins[i].color3);
			}

		}

	}

	/// <summary>
	/// Fields: 0 id, 1 name, 2 status, 3 avatar, 4 stars, 5 level. A friend entry for an id that
	/// had a pending request removes it from the pending list before the list is rebuilt.
	/// </summary>
	public void SetFriendData(string data)
	{
		string friendid = Data.GetString(data, 0);
		string friendname = Data.GetString(data, 1);
		UserStatus stat = (UserStatus)Data.GetInt(data, 2);
		int friendavatar = Data.GetInt(data, 3);

		int friendstar = Data.GetInt(data, 4);
		int friendlevel = Data.GetInt(data, 5);

		// A known friend has only avatar and status refreshed. Name, stars and level keep their first
		// values.
		if(!myUserData.friend.ContainsKey(friendid))
		{
			myUserData.friend.Add(friendid, new Friend(friendid, friendname, stat, friendstar, friendavatar, friendlevel));
		}
		else
		{
			myUserData.friend[friendid].avatarid = friendavatar;
			myUserData.friend[friendid].status = stat;
		}

		if(friendControl.pendingRequests.Contains(friendid))
		{
			friendControl.pendingRequests.Remove(friendid);
		}

		friendControl.SetFriendList();
	}

	/// <summary>
	/// Same field layout as friend data, stored in blockedPlayer. As with friends, a known id only
	/// gets its avatar and status updated. The profile screen is refreshed only while it is open.
	/// </summary>
	public void SetBlockedData(string data)
	{
		string friendid = Data.GetString(data, 0);
		string friendname = Data.GetString(data, 1);
		UserStatus stat = (UserStatus)Data.GetInt(data, 2);
		int friendavatar = Data.GetInt(data, 3);

		int friendstar = Data.GetInt(data, 4);
		int friendlevel = Data.GetInt(data, 5);

		if(!myUserData.blockedPlayer.ContainsKey(friendid))
		{
			myUserData.blockedPlayer.Add(friendid, new Friend(friendid, friendname, stat, friendstar, friendavatar, friendlevel));
		}
		else
		{
			myUserData.blockedPlayer[friendid].avatarid = friendavatar;
			myUserData.blockedPlayer[friendid].status = stat;
		}

		friendControl.SetFriendList();

		friendControl.RefreshList();


		if(profileControl.pnlProfile.activeSelf)
			profileControl.RefreshUI();
	}

	/// <summary>
	/// Fields: 0 friend id, 1 status. Ids not in the friend list are ignored.
	/// </summary>
	public void UpdateFriendData(string data)
	{
		string friendid = Data.GetString(data, 0);
		int stat = Data.GetInt(data, 1);

		if(myUserData.friend.ContainsKey(friendid))
		{
			myUserData.friend[friendid].status = (UserStatus)stat;
			friendControl.RefreshList();
		}
	}

	/// <summary>
	/// Fields: 0 achievement index, 1 progress, 2 completed flag, 3 collected flag. The
	/// completed-achievement check runs even when the payload is empty.
	/// </summary>
	public void SetAchievementData(string data)
	{
		if(Data.CheckDataLength(data) >= 1)
		{
			int id = Data.GetInt(data, 0);
			
			myUserData.achievements[id].progress = Data.GetInt (data, 1);
			myUserData.achievements[id].completed = Data.GetInt(data, 2) == 1;
			myUserData.achievements[id].collected = Data.GetInt(data, 3) == 1;
		}

		pnlAchievement.GetComponent<AchievementControl> ().CheckForCompletedAchievement ();
	}

	/// <summary>
	/// Field 3 lists unlocked skin indices separated by ";", with empty entries skipped. For
	/// example, "0;2;" unlocks skins 0 and 2. Skins not listed are left as they were rather than
	/// locked.
	/// </summary>
	public void SetWeaponData(string data)
	{
		int weaponId = Data.GetInt(data, 0);
		myUserData.weapons[weaponId].isUnlocked = Data.GetInt(data, 1) == 1;
		myUserData.weapons[weaponId].shardCount = Data.GetInt(data, 2);

		if(!string.IsNullOrEmpty(Data.GetString(data, 3)))
		{
			string[] split = Data.GetString(data, 3).Split(';');
			foreach(string s in split)
			{
				if(s != string.Empty)
				{
					myUserData.weapons[weaponId].skins[int.Parse(s)] = true;
				}
			}
		}

		myUserData.weapons[weaponId].equippedSkin = Data.GetInt(data, 4);
	}

	/// <summary>
	/// Same layout and skin-list rule as weapon data.
	/// </summary>
	public void SetPetData(string data)
	{
		Debug.Log("setPet " + data);

		int id = Data.GetInt(data, 0);
		myUserData.pets[id].isUnlocked = Data.GetInt(data, 1) == 1;
		myUserData.pets[id].shardCount = Data.GetInt(data, 2);

		if(!string.IsNullOrEmpty(Data.GetString(data, 3)))
		{
			string[] split = Data.GetString(data, 3).Split(';');
			foreach(string s in split)
			{
				if(s != string.Empty)
				{
					myUserData.pets[id].skins[int.Parse(s)] = true;
				}
			}
		}

		myUserData.pets[id].equippedSkin = Data.GetInt(data, 4);
	}

	/// <summary>
	/// Only unlocks. No message here locks an avatar or emoji again.
	/// </summary>
	public void SetAvatarData(string data)
	{
		int id = Data.GetInt(data, 0);
		myUserData.avatars[id].isUnlocked = true;
	}

	public void SetEmojiData(string data)
	{
		int id = Data.GetInt(data, 0);
		myUserData.emojis[id].isUnlocked = true;
	}

	/// <summary>
	/// Ends the login data batch. It hides the connecting indicator, restores the last character,
	/// weapon and pet, and on the title screen replaces the login buttons with "tap to start"
	/// before dismissing the loading screen.
	/// </summary>
	public void SetAllUserDataSuccess(string data)
	{
		ShowConnecting(false);

		CharacterSelectControl._current.LoadLastCharacter();
		CharacterSelectControl._current.LoadLastWeapon();
		CharacterSelectControl._current.LoadLastPet();

		if(isTitleScreen)
		{
			loginBtns.transform.parent.gameObject.SetActive(true);
			loginBtns.SetActive(false);
			txtTapToStart.SetActive(true);
		}

		isLoggedIn = true;
		friendControl.SetFriendList();
		loadingSceneControl.DismissLoading(null);

	}

	/// <summary>
	/// The trailing ",0" is sent as a second field with every search.
	/// </summary>
	public void GetPlayerProfile(string userid)
	{
		client.Send("searchplayer", userid + ",0");
	}

	/// <summary>
	/// A first field of "-1" shows nothing. Otherwise the first "#" segment is split on ";" into a
	/// new UserData. Fields 5 to 7 are skipped. The pet skin is read only when the equipped pet
	/// index is not negative.
	/// </summary>
	public void GetPlayerProfileCallback(string data)
	{
		if(Data.GetString(data,0) == "-1")
		{
			return;
		}

		string parsedData = Data.GetString('#', data, 0);
		UserData user = new UserData();
		user.id = Data.GetString(';', parsedData, 0);
		user.username = Data.GetString(';', parsedData, 1);
		user.equippedAvatar = Data.GetInt(';', parsedData, 2);
		user.experience = Data.GetInt(';', parsedData, 3);
		user.rank = new Rank(Data.GetInt(';', parsedData, 4));
		user.playCount = Data.GetInt(';', parsedData, 8);
		user.equippedCharacter = Data.GetInt(';', parsedData, 9);
		user.robos[user.equippedCharacter].equippedSkin = Data.GetInt(';', parsedData, 10);
		user.equippedWeapon = Data.GetInt(';', parsedData, 11);
		user.weapons[user.equippedWeapon].equippedSkin = Data.GetInt(';', parsedData, 12);
		user.equippedPet = Data.GetInt(';', parsedData, 13);
		if(user.equippedPet >= 0)
			user.pets[user.equippedPet].equippedSkin = Data.GetInt(';', parsedData, 14);

		profileControl.OpenProfile(user);
	}

	/// <summary>
	/// "-1" keeps the current missions. Otherwise exactly four missions are read from fields 1 to
	/// 4, each as "no;missionId;progress;status;expiry". isComplete becomes true when any status is
	/// 1. SetExpiredCD is called once per mission.
	/// </summary>
	public void GetMissionCallBack(string data)
	{
		Debug.Log("getmissioncb " + data);

		if(Data.GetString(data, 0) == "-1")
		{
			return;
		}

		myUserData.missions.Clear();
		MissionControl.isComplete = false;
		for(int i = 0; i<4; i++)
		{
			string parsedData = Data.GetString(data, i+1);

			Debug.Log(parsedData);
			
			Mission mission = new Mission();
			mission.no = Data.GetInt(';', parsedData, 0);
			mission.missionId = Data.GetInt(';', parsedData, 1);
			mission.progress = Data.GetInt(';', parsedData, 2);
			mission.status = Data.GetInt(';', parsedData, 3);
			if(mission.status == 1)
				MissionControl.isComplete = true;
			MissionControl.SetExpiredCD(Data.GetDouble(';', parsedData, 4));
			
			myUserData.missions.Add(mission);

		}
	}

	/// <summary>
	/// Only the second comma field is read. Items are separated by "|", empty entries are dropped,
	/// and each item is parsed by the ShopItem constructor.
	/// </summary>
	public void GetMissionShopCallback(string data)
	{
		Debug.Log(data);
		missionControl.missionShopItems = new List<ShopControl.ShopItem>();
		string[] spliteditem = data.Split(',')[1].Split(new char[]{'|'}, System.StringSplitOptions.RemoveEmptyEntries);
		foreach(string item in spliteditem)
		{
			missionControl.missionShopItems.Add(new ShopControl.ShopItem(item));
		}
	}

	/// <summary>
	/// The loading overlay stays up until ClaimMissionCallback hides it.
	/// </summary>
	public void ClaimMission(int missionNo)
	{
		loadingOverlay.SetActive(true);
		client.Send("claimmission", myUserData.id + "," + missionNo);
	}

	/// <summary>
	/// Result 0 marks the mission as status 2 and adds one crystal locally. Coins fly from the icon
	/// at child path 0/0/2 of that mission's card, and the crystal counter updates after the coins
	/// arrive. missionNo indexes the missions list in received order. The overlay is hidden for
	/// every result.
	/// </summary>
	public void ClaimMissionCallback(string data)
	{
		if(Data.GetInt(data,0) == 0)
		{
			int missionNo = Data.GetInt(data, 1);
			myUserData.missions[missionNo].status = 2;
			missionControl.RefreshUI();

			myUserData.crystal += 1;
			coinAnim.MoveCoin(RectTransformUtility.WorldToScreenPoint(GameControl._current.menuCamera, missionControl.missionCards[missionNo].transform.GetChild(0).GetChild(0).GetChild(2).GetComponent<RectTransform>().position), 1, 2);
			RefreshUIUserData(1, 2);

			Debug.Log((Screen.height - Mathf.Abs(missionControl.missionCards[missionNo].GetComponent<RectTransform>().anchoredPosition3D.y + missionControl.missionCards[missionNo].transform.parent.GetComponent<RectTransform>().anchoredPosition3D.y))/Screen.height);
		}
		
		loadingOverlay.SetActive(false);
	}
	
	/// <summary>
	/// "-1" leaves the current mails untouched. Otherwise the list is rebuilt from every comma
	/// field after the first, each holding seven "#"-separated values. Empty fields are dropped by
	/// RemoveEmptyEntries. The fetch time is recorded in unscaled time.
	/// </summary>
	public void GetMailCallback(string data)
	{
		if(Data.GetInt(data, 0) == -1)
		{
			return;
		}

		string[] splitedData = data.Split(new char[]{','}, System.StringSplitOptions.RemoveEmptyEntries);

		MailControl._current.mails = new List<MailControl.Mail>();
		for(int i = 1; i < splitedData.Length; i++)
		{
			MailControl.Mail mail = new MailControl.Mail();
			mail.id = Data.GetInt('#', splitedData[i], 0);
			mail.sender = Data.GetString('#', splitedData[i], 1);
			mail.title = Data.GetString('#', splitedData[i], 2);
			mail.message = Data.GetString('#', splitedData[i], 3);
			mail.content = Data.GetString('#', splitedData[i], 4);
			mail.status = Data.GetInt('#', splitedData[i], 5);
			mail.expired = Data.GetLong('#', splitedData[i], 6);
			MailControl._current.mails.Add(mail);
		}
		MailControl.fetchTime = Time.unscaledTime;

		MailControl._current.CheckforNotif();
	}

    public void ReadMail(int id)
    {
		client.Send("readmail", myUserData.id + "," + id);
	}

	public void ClaimMail(int id)
	{
		client.Send("claimmail", myUserData.id + "," + id);
	}

	/// <summary>
	/// Content items are separated by "|", each "code;amount". AV codes unlock the avatar with that
	/// code, codes starting with "c" are skipped, and gold or gem add the amount. Other codes are
	/// ignored. For example, "gold;100|gem;5" adds 100 gold and 5 gems.
	/// </summary>
	public void ClaimMailCallback(string data)
	{
		MailControl.Mail mail = MailControl._current.mails.Find(x => x.id == Data.GetInt(data, 1));
		mail.status = 2;

		string[] items = mail.content.Split(new char[]{'|'});
		foreach(string itemString in items)
		{
			string[] itemsplited = itemString.Split(new char[]{';'});
			if(itemsplited[0].StartsWith("AV"))
			{
				myUserData.avatars[AvatarList.avatarData.avatars.FindIndex(av => av.code == itemsplited[0])].isUnlocked = true;
			}
			else if(itemsplited[0].StartsWith("c"))
			{
				continue;
			}
			else if(itemsplited[0].Equals("gold"))
			{
				myUserData.currency += int.Parse(itemsplited[1]);
			}
			else if(itemsplited[0].Equals("gem"))
			{
				myUserData.gem += int.Parse(itemsplited[1]);
			}
		}
		RefreshUIUserData();
		MailControl._current.RefreshUI();
	}

	#region ID ROOM MINI GAME

	public void OpenIDRoomInput()
	{
		BlurImageEffectScript._current.OpenPopUp(false);
		pnlIdInput.SetActive(true);
		activePanels.Insert(0, pnlIdInput);
	}

	/// <summary>
	/// Clears the typed room id and closes the input panel, which ClosePanel expects to be on top
	/// of the stack.
	/// </summary>
	public void CloseIDRoomInput()
	{
		CharacterSelectControl._current.roomInput.GetComponent<InputField>().text = string.Empty;
		BlurImageEffectScript._current.ClosePopUp(pnlIdInput, pnlIdInput.GetComponent<ImageCloseAnimation>().animationTime);
		ClosePanel(pnlIdInput);
	}

	#endregion

	#region ACHIEVEMENT
	/// <summary>
	/// The gold panel is brought in front of the blur, and its add button is disabled until
	/// CloseAchievement enables it again.
	/// </summary>
	public void OpenAchievement()
	{
		BlurImageEffectScript._current.OpenPopUp(false);
		BlurImageEffectScript._current.BringToFront(GoldPnl);
		activePanels.Insert(0, pnlAchievement);
		goldShopBtnAdd.GetComponent<Button>().interactable = false;
		pnlAchievement.SetActive(true);
	}

	public void ShowAchievement()
	{
		Social.ShowAchievementsUI();
	}

	public void CloseAchievement()
	{
		BlurImageEffectScript._current.ClosePopUp(pnlAchievement, pnlAchievement.GetComponent<ImageCloseAnimation>().animationTime);
		goldShopBtnAdd.GetComponent<Button>().interactable = true;
		ClosePanel(pnlAchievement);
	}

	/// <summary>
	/// The overlay stays up until CollectAchievementListener runs.
	/// </summary>
	public void CollectAchievement(int idx)
	{
		loadingOverlay.SetActive(true);
		Debug.Log("collectachievement " + idx);
		client.Send ("collectachievement", SaveData._current.userId + "," + idx);
	}

	/// <summary>
	/// Runs 0.3 s after the reply. On result 0 the achievement in field 1 is marked collected and
	/// 20 coins fly from the clicked prize icon. Its item amount is added locally, and the gold
	/// counter updates after the coins land. On failure the alert's OK brings the achievement panel
	/// back in front.
	/// </summary>
	void CollectAchievementListener(string data)
	{
		Debug.Log(data);

		LeanTween.delayedCall(0.3f, ()=>{
			loadingOverlay.SetActive(false);
			if(Data.GetInt(data, 0) == 0)
			{
				BlurImageEffectScript._current.BringToFront(pnlAchievement);
				myUserData.achievements[Data.GetInt(data, 1)].collected = true;

				Vector3 pos = RectTransformUtility.WorldToScreenPoint (null, pnlAchievement.GetComponent<AchievementControl>().clicked.prizeIcon.GetComponent<RectTransform>().position);
				coinAnim.MoveCoin(pos, 20, 0);
				pnlAchievement.GetComponent<AchievementControl>().CloseAchievementList();
				pnlAchievement.GetComponent<AchievementControl> ().PopulateAchievementPool ();
				myUserData.currency += AchievementList.achievementData.achievements[Data.GetInt(data, 1)].itemAmount;

				RefreshUIUserData(1, 0);
				BlurImageEffectScript._current.BringToFront(pnlAchievement);
			}
			else//kalo eror
			{
				ShowAlert(0, "Failed!\n\nSomething went wrong", "Collect Achievement");

				noticePnl.okBtn.GetComponent<Button>().onClick.AddListener(()=> {
					BlurImageEffectScript._current.BringToFront(pnlAchievement);
				});
			}
		});
	}

	/// <summary>
	/// Must run while BattleController still holds the local robot, because pickup counts 2 and 1
	/// are read from it.
	/// </summary>
	public void UpdateAchievement(UserMatchData myMatchData)
	{
		myUserData.UpdateAchievement(0, 1, false);			//matches played
		myUserData.UpdateAchievement(1, 0, false);			//total matches played
		myUserData.UpdateAchievement(2, myMatchData.killCount, false);		//total kill
		myUserData.UpdateAchievement(5, BattleController._current.myRobo.PUPickCount[2], false);		//get ult count
		myUserData.UpdateAchievement(6, BattleController._current.myRobo.PUPickCount[1], false);		//speed pickup count
		myUserData.UpdateAchievement(7, myMatchData.deathCount, false);	//death count
	}
	#endregion

	#region LOGIN
	/// <summary>
	/// After a successful sign-in the name prompt opens, and FirstContactToServer runs right away
	/// without waiting for a name. Its OK checks the name and shows the spinner. On failure the
	/// alert's OK restarts connection polling.
	/// </summary>
	public void LoginGooglePlay()
	{
		Social.Active.localUser.Authenticate(
			(bool success) => {
			if(success)
			{
				ShowInputName();
				usernamePnl.okBtn.GetComponent<Button>().onClick.RemoveAllListeners();
				usernamePnl.okBtn.GetComponent<Button>().onClick.AddListener(()=>{
					Debug.Log("oke");
					SendCheckName();
					ShowTitleLoading();
				});
				FirstContactToServer();
			}
			else
			{
				ShowAlert(0, "CANNOT LOGIN TO GOOGLE PLAY", "ERROR");
				noticePnl.okBtn.GetComponent<Button>().onClick.AddListener(()=>{
					CheckConnection();
				});
			}
		});
	}

	/// <summary>
	/// Empty input is rejected locally, and no request is sent.
	/// </summary>
	public void SendCheckName()
	{
		if(!string.IsNullOrEmpty(usernamePnl.textInput.text))
		{
			client.Send("cekname", usernamePnl.textInput.text);
		}
		else
		{
			GameControl._current.ShowAlert(0, "USERNAME CANNOT BE EMPTY!");
		}
	}

	/// <summary>
	/// On 0 the name is stored and FirstContactToServer sends it inside the version request. Result
	/// 4 shows a notice, then 3 s later a reconnect alert whose OK reloads scene 0. Any result not
	/// handled here does nothing.
	/// </summary>
	private void CheckNameCallback(string data)
	{
		switch(Data.GetInt(data, 0))
		{
			case -1://exist
			{
				ShowAlert(0, "TRY DIFFERENT USERNAME!");
				break;
			}

			case 0://available
			{
				Debug.Log(usernamePnl.textInput.text);
				usernamePnl.StartClosePanel();
				myUserData.username = usernamePnl.textInput.text;
				FirstContactToServer();
				break;
			}

			case 1://sara
			{
				ShowAlert(0, "USERNAME CONTAINS FORBIDDEN WORD!");
				break;
			}

			case 2://empy
			{
				ShowAlert(0, "USERNAME CANNOT BE EMPTY!");
				break;
			}

			case 4://panjang bet
			{
				ShowAlert(0, "USERNAME CONTAINS FORBIDDEN WORD!");
				LeanTween.delayedCall(3, ()=>{
					ShowAlert(0, "Something Went Wrong, Please reconnect", string.Empty, true);
					noticePnl.okBtn.GetComponent<Button>().onClick.AddListener(()=> {
						SceneManager.LoadScene(0);
					});
				});
				break;
			}
		}
	}

	/// <summary>
	/// OK opens the same name prompt as the Google login, but no first contact is made here. It
	/// waits for an accepted name in CheckNameCallback.
	/// </summary>
	public void LoginGuest()
	{
		ShowAlert(0, "YOU MIGHT LOST YOUR DATA WHEN PLAYING AS GUEST, WE RECOMMEND TO BIND YOUR DATA TO YOUR SOCIAL ACCOUNT, DO YOU STILL WANT TO CONTINUE AS A GUEST?", "ARE YOU SURE?", false);

		Debug.Log("add listener");
		noticePnl.okBtn.GetComponent<Button>().onClick.AddListener(()=> {
			ShowInputName();
			usernamePnl.okBtn.GetComponent<Button>().onClick.RemoveAllListeners();
			usernamePnl.okBtn.GetComponent<Button>().onClick.AddListener(()=>{
				Debug.Log("oke");
				SendCheckName();
				ShowTitleLoading();
			});
		});


	}

	#endregion
	private void CreateNewObjectCommand(string e)
	{
	}

	/// <summary>
	/// Fields: 0 duration, 1 to 3 start, 4 to 6 end, 7 to 9 RGB. A duration of zero or less draws
	/// the line for a single frame.
	/// </summary>
	void DrawLineCommand(string e) {
		float duration = Data.GetFloat(e, 0);
		Vector3 start = new Vector3 (Data.GetFloat(e, 1), Data.GetFloat(e, 2), Data.GetFloat(e, 3));
		Vector3 end = new Vector3 (Data.GetFloat(e, 4), Data.GetFloat(e, 5), Data.GetFloat(e, 6));
		Color color = new Color (Data.GetFloat(e, 7), Data.GetFloat(e, 8), Data.GetFloat(e, 9));
		if(duration <= 0) {
			Debug.DrawLine (start, end, color);
		} else {
			Debug.DrawLine (start, end, color, duration);
		}
	}
	#endregion

	#region DAILY LOGIN
	/// <summary>
	/// Field 0 is today's login day. The panel itself opens on the next tap-to-start through
	/// isDaily, and the notification badge shows now.
	/// </summary>
	void OnDailyLogin(string data)
	{
		DailyloginControl daily = pnlDailyLogin.GetComponent<DailyloginControl>();
		daily.SetTodayLogin (Data.GetInt (data, 0));

		isDaily = true;
		DailyloginControl.collected = false;
		notifDailyLogin.SetActive(true);
	}
	#endregion

	#region LINK LOAD ACCOUNT

	/// <summary>
	/// The settings panel goes behind before any alert, and each alert appears after 1 s. Codes 0,
	/// 6 and 3 sign out of Google Play on OK. Codes 1 and 5 store the current social id. Codes 2
	/// and 4 offer an existing account with field 2 gold, and OK swaps the save to user id field 1
	/// and reloads scene 0.
	/// </summary>
	void OnLoginCallback(string data)
	{
		BlurImageEffectScript._current.BringToBack(pnlSetting, false);
		switch(Data.GetInt(data, 0))
		{
			case 0:
			case 6:
			{
				ShowAlert(0, "LOGIN FAILED", "ERROR", true, 1f);
				noticePnl.okBtn.GetComponent<Button>().onClick.AddListener(()=>{
					GooglePlayGames.PlayGamesPlatform.Instance.SignOut();
					BlurImageEffectScript._current.BringToFront(pnlSetting);
				});
				break;
			}

			case 1:
			{
				SaveData._current.socialId = Social.Active.localUser.id;
				SaveLoad.Save();

				ShowAlert(0, "LOGIN SUCCESS", string.Empty, true, 1f);
				noticePnl.okBtn.GetComponent<Button>().onClick.AddListener(()=>{
					BlurImageEffectScript._current.BringToFront(pnlSetting);
				});
				break;
			}

			case 2:
			case 4:
			{
				ShowAlert(0, "AN ACCOUNT FOUND, DO YOU WANT TO LOAD THIS ACCOUNT WITH <color=red>" + Data.GetInt(data, 2) + "</color> GOLD?", string.Empty, false, 1f);
				noticePnl.okBtn.GetComponent<Button>().onClick.AddListener(()=>{
					SaveData._current.ReplaceSaveData();
					SaveData._current.userId = Data.GetString(data, 1);
					SaveData._current.socialId = Social.Active.localUser.id;
					SaveLoad.Save();
					SceneManager.LoadScene(0);
				});
				noticePnl.noBtn.GetComponent<Button>().onClick.AddListener(()=>{
					GooglePlayGames.PlayGamesPlatform.Instance.SignOut();
					BlurImageEffectScript._current.BringToFront(pnlSetting);
				});
				break;
			}
			
			case 5:
			{
				SaveData._current.socialId = Social.Active.localUser.id;
				SaveLoad.Save();

				ShowAlert(0, "ACCOUNT BIND SUCCESS", "SUCCESS", true, 1f);
				noticePnl.okBtn.GetComponent<Button>().onClick.AddListener(()=>{
					BlurImageEffectScript._current.BringToFront(pnlSetting);
				});
				break;
			}
			
			case 3:
			{
                ShowAlert(0, "NO DATA FOUND ON THAT ID", "ERROR", true, 1f);
                noticePnl.okBtn.GetComponent<Button>().onClick.AddListener(()=>{
					GooglePlayGames.PlayGamesPlatform.Instance.SignOut();
					BlurImageEffectScript._current.BringToFront(pnlSetting);
                });
                break;
			}
		}
	}
	#endregion

	#region DAILY LOGIN

	/// <summary>
	/// Pushes the daily login panel onto the stack and disables the add-gold button until
	/// CloseDailyLogin enables it again.
	/// </summary>
	public void OpenDailyLogin()
	{
		BlurImageEffectScript._current.OpenPopUp(true);
		BlurImageEffectScript._current.BringToFront(GoldPnl);
		goldShopBtnAdd.GetComponent<Button>().interactable = false;
		pnlDailyLogin.SetActive(true);
		activePanels.Insert (0, pnlDailyLogin);
	}

	public void CloseDailyLogin()
	{
		BlurImageEffectScript._current.ClosePopUp(pnlDailyLogin, pnlDailyLogin.GetComponent<ImageCloseAnimation>().animationTime);
		goldShopBtnAdd.GetComponent<Button>().interactable = true;
		ClosePanel(pnlDailyLogin);
	}

	/// <summary>
	/// Prefix R gives type 0 (robot), W type 1 (weapon), P type 2 (pet) and EM type 3 (emoji).
	/// Robots and emojis match on code, weapons and pets on id. A failed Find passes null to
	/// IndexOf, which gives -1 unless the list holds a null. Any other prefix sets both outputs to
	/// -1.
	/// </summary>
	public void GetItemTypeAndIdx(string code, out int type, out int idx)
	{
		if(code.StartsWith("R"))
		{
			type = 0;
			idx = RoboList.roboData.robos.IndexOf(RoboList.roboData.robos.Find(item => item.code == code));
		}
		else if(code.StartsWith("W"))
		{
			type = 1;
			idx = WeaponList.weaponData.weapons.IndexOf(WeaponList.weaponData.weapons.Find(item => item.id == code));
		}
		else if(code.StartsWith("P"))
		{
			type = 2;
			idx = PetList.petData.pets.IndexOf(PetList.petData.pets.Find(item => item.id == code));
		}
		else if(code.StartsWith("EM"))
		{
			type = 3;
			idx = EmojiList.emojiData.emojis.IndexOf(EmojiList.emojiData.emojis.Find(item => item.code == code));
		}
		else
		{
			type = idx = -1;
		}
	}

	/// <summary>
	/// The type-switched helpers below use the numbering of GetItemTypeAndIdx. An unmatched type
	/// returns -1, an empty string, false, 0 or null.
	/// </summary>
	public int GetItemCollectionCount(int type)
	{
		switch(type)
		{
			case 0:
				return myUserData.robos.Count;
			case 1:
				return myUserData.weapons.Count;
			case 2:
				return myUserData.pets.Count;
			case 3:
				return myUserData.emojis.Count;
		}
		return -1;
	}

	public string GetItemName(int type, int index)
	{
		switch(type)
		{
			case 0:
				return RoboList.roboData.robos[index].name;
			case 1:
				return WeaponList.weaponData.weapons[index].nama;
			case 2:
				return PetList.petData.pets[index].nama;
			case 3:
				return EmojiList.emojiData.emojis[index].nama;
		}
		return string.Empty;
	}

	public bool GetItemOwnedStatus(int type, int index)
	{
		switch(type)
		{
			case 0:
				return myUserData.robos[index].isUnlocked;
			case 1:
				return myUserData.weapons[index].isUnlocked;
			case 2:
				return myUserData.pets[index].isUnlocked;
			case 3:
				return myUserData.emojis[index].isUnlocked;
		}
		return false;
	}

	/// <summary>
	/// Emojis have no shards, so type 3 returns 0.
	/// </summary>
	public int GetItemShardCount(int type, int index)
	{
		switch(type)
		{
			case 0:
				return myUserData.robos[index].shardCount;
			case 1:
				return myUserData.weapons[index].shardCount;
			case 2:
				return myUserData.pets[index].shardCount;
			case 3:
				return 0;
		}
		return 0;
	}

	/// <summary>
	/// Only robots, weapons and pets have a price. Emojis get an empty string.
	/// </summary>
	public string GetItemPrice(int type, int index)
	{
		switch(type)
		{
			case 0:
				return RoboList.roboData.robos[index].price.ToString();
			case 1:
				return WeaponList.weaponData.weapons[index].price.ToString();
			case 2:
				return PetList.petData.pets[index].price.ToString();
		}

		return string.Empty;
	}

	public int GetItemEquipped(int type)
	{
		switch(type)
		{
			case 0:
				return myUserData.equippedCharacter;
			case 1:
				return myUserData.equippedWeapon;
			case 2:
				return myUserData.equippedPet;
			case 3:
				return myUserData.equippedEmoji;
		}
		return -1;
	}

	public void SetItemEquipped(int type, int index)
	{
		switch(type)
		{
			case 0:
				myUserData.equippedCharacter = index;
				break;
			case 1:
				myUserData.equippedWeapon = index;
				break;
			case 2:
				myUserData.equippedPet = index;
				break;
			case 3:
				myUserData.equippedEmoji = index;
				break;
		}
	}

	public Item GetItemData(int type, int index)
	{
		switch(type)
		{
			case 0:
				return myUserData.robos[index];
			case 1:
				return myUserData.weapons[index];
			case 2:
				return myUserData.pets[index];
			case 3:
				return myUserData.emojis[index];
		}

		return null;
	}

	public void GetShopItems()
	{

		client.Send("getshop", myUserData.id);
	}

	/// <summary>
	/// Field 0 is ignored. Fields 1 to 4 hold the gold, gem, gacha and special items, each list
	/// separated by "|". Special items are "code;flag", numbered from 1 in order: "A;1|B;0" gives
	/// (1,A,true) and (2,B,false).
	/// </summary>
	public void GetShopItemsCallback(string data)
	{
		string[] spliteddata = data.Split(',');
		Debug.Log(data);
		shopControl.goldShopItems = new List<ShopControl.ShopItem>();
		string[] spliteditem = spliteddata[1].Split(new char[]{'|'}, System.StringSplitOptions.RemoveEmptyEntries);
		foreach(string item in spliteditem)
		{
			shopControl.goldShopItems.Add(new ShopControl.ShopItem(item));
		}

		shopControl.gemShopItems = new List<ShopControl.ShopItem>();
		spliteditem = spliteddata[2].Split(new char[]{'|'}, System.StringSplitOptions.RemoveEmptyEntries);
		foreach(string item in spliteditem)
		{
			shopControl.gemShopItems.Add(new ShopControl.ShopItem(item));
		}

		shopControl.gachaShopItems = new List<ShopControl.ShopItem>();
		spliteditem = spliteddata[3].Split(new char[]{'|'}, System.StringSplitOptions.RemoveEmptyEntries);
		foreach(string item in spliteditem)
		{
			shopControl.gachaShopItems.Add(new ShopControl.ShopItem(item));
		}

		shopControl.specialShopItems = new List<ShopControl.ShopItem>();
		spliteditem = spliteddata[4].Split(new char[]{'|'}, System.StringSplitOptions.RemoveEmptyEntries);
		for(int i = 0; i < spliteditem.Length; i++)
		{
			shopControl.specialShopItems.Add(new ShopControl.ShopItem(i+1, spliteditem[i].Split(new char[]{';'})[0], spliteditem[i].Split(new char[]{';'})[1].Equals("1")));
		}
	}

	public void BuyShopItem(string code)
	{
		client.Send("buyshop", myUserData.id + "," + code);
	}

	public void GetGemItems()
	{
		client.Send("getgemitems", myUserData.id);
	}

	/// <summary>
	/// Replaces only the gem list and then redraws the shop.
	/// </summary>
	public void GetGemItemsCallback(string data)
	{
		shopControl.gemShopItems = new List<ShopControl.ShopItem>();
		string[] spliteditem = data.Split(',')[1].Split(new char[]{'|'}, System.StringSplitOptions.RemoveEmptyEntries);
		foreach(string item in spliteditem)
		{
			shopControl.gemShopItems.Add(new ShopControl.ShopItem(item));
		}

		shopControl.RefreshShop();
	}

	void GetNews()
	{
		client.Send ("getnews", myUserData.id);
	}

	/// <summary>
	/// "-1" adds nothing. Each later comma field is split on "||" into id, image link and target
	/// link. Each entry is appended to newsControl.news before Init runs.
	/// </summary>
	void GetNewsCallback(string data)
	{
		Debug.Log(data);

		if(Data.GetInt(data, 0) == -1)
		{
			return;
		}

		string[] splitedData = data.Split(new char[]{','}, System.StringSplitOptions.RemoveEmptyEntries);

		for(int i = 1; i < splitedData.Length; i++)
		{
			News news = new News();

			news.id = int.Parse(splitedData[i].Split(new string[]{"||"}, System.StringSplitOptions.RemoveEmptyEntries)[0]);
			news.imglink = splitedData[i].Split(new string[]{"||"}, System.StringSplitOptions.RemoveEmptyEntries)[1];
			news.urllink = splitedData[i].Split(new string[]{"||"}, System.StringSplitOptions.RemoveEmptyEntries)[2];
			newsControl.news.Add(news);
		}
		newsControl.Init();
	}
	
	public void ConfirmUnlockSkin(int type, int idx, int skinIdx)
	{
		Debug.Log("getskin " + type + idx + skinIdx);
		client.Send ("skinunlock", myUserData.id + "," + type + "," + idx + "," + skinIdx);
	}

	/// <summary>
	/// Fields: 1 result, 2 type, 3 item index, 4 skin index. Result 1 unlocks the skin and
	/// subtracts its catalogue price from the shards. After 1 s a result of -1 reports missing
	/// shards and any other result reports success. The detail reopens on tab 0 for robots and on
	/// tab type+1 otherwise, so weapons use tab 2 and pets tab 3.
	/// </summary>
	public void ConfirmUnlockSkinCb(string e)
	{

		string id = Data.GetString (e, 0);
		int result = Data.GetInt (e, 1);
		int tipe = Data.GetInt (e, 2);
		int index = Data.GetInt (e, 3);
		int idx = Data.GetInt (e, 4);

		if(result == 1)
		{
			if(tipe == 0)
			{
				myUserData.robos[index].skins[idx].unlocked = true;
				myUserData.robos[index].shardCount -= (int)RoboList.roboData.robos[index].roboSkins[idx].price;
			}

			if(tipe == 1)
			{
				myUserData.weapons[index].skins[idx] = true;
				myUserData.weapons[index].shardCount -= WeaponList.weaponData.weapons[index].weaponSkins[idx].price;
			}

			if(tipe == 2)
			{
				myUserData.pets[index].skins[idx] = true;
				myUserData.pets[index].shardCount -= PetList.petData.pets[index].petSkins[idx].price;
			}
		}

		LeanTween.delayedCall(1f, ()=>{
			if(result == -1)
			{
				ShowAlert(0, "Not enough shards!", "Error");
			}
			else
			{
				ShowAlert(0, "Skin Unlocked!", "Success");
			}
			
			CharacterSelectControl._current.detailPnl.OpenDetail(CharacterSelectControl._current.tabButtons[(tipe != 0) ? tipe + 1 : tipe].contentList[index]);
		});

	}

	/// <summary>
	/// Opens the profile screen with the local player's own data instead of a searched user.
	/// </summary>
	public void OpenMyProfile()
	{

		profileControl.GetComponent<ProfileScreenControl>().OpenProfile(myUserData);
	}

	public void OpenAvatarSelect()
	{
		avatarSelectControl.OpenAvatarSelect();
	}

	public void OpenFriendPanel()
	{
		friendControl.OpenFriendList();
	}
	#endregion
}
