/*
 * Groups inspector references for the main menu's loading overlay, tap-to-start and login
 * controls, its page panels and notification badges under one component. Its Start and Update are
 * empty, so it only holds these references.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


public class MainUI : MonoBehaviour
{
	/// <summary>
	/// Static handle; nothing in this component assigns it.
	/// </summary>
	public static MainUI _current;

	public LoadingControl loadingSceneControl;
	public GameObject loadingOverlay;
	public GameObject txtTapToStart;
	public GameObject imgLoadingTapToStart;
	public GameObject loginBtns;


	[Header ("Pages")]
	public GameObject pnlCharSelect;
	public GameObject pnlTitle;
	public GameObject pnlChar;
	public GameObject pnlSetting;
	public GameObject pnlAchievement;
	public GameObject notifAchievement;
	public GameObject pnlDailyLogin;
	public GameObject notifDailyLogin;
	public GameObject pnlMain;
	public GameObject pnlIdInput;
	public GameObject pnlNama;
	public RectTransform pnlIndicator;
	public GameObject pnlConnecting;
	public GameObject blockEverythingPnl;
	public GameObject pnlLobby;


	void Start ()
	{

	}


	void Update ()
	{
		
	}



}
