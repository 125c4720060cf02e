/*
 * Floats a health bar over one player, found by playerId in BattleController's player table.
 * InitHPBar binds the id and name label and activates the bar. Each frame LateUpdate then projects
 * the player's position, raised by offset, into canvas space and sets the fill from health. It
 * destroys the bar and its name label once the player leaves the table. When isAnimated, a back
 * fill drains after a loss and the text shows health times the robot's hp. Status and emoji
 * helpers swap the name label for a debuff banner or play a timed emote.
 */
using Facebook.Unity;
using UnityEngine;
using UnityEngine.UI;

public class HPBarControl : MonoBehaviour
{
	public bool isDebug;
	public GameObject playerName; //name

	public float offset;

	public NameControl nameControl;

	public RectTransform fill;
	RectTransform canvas;

	public GameObject emojiHolder;
	int emoji;

	public CanvasGroup canvasGroup;
	public CanvasGroup nameCanvasGroup;
	public string playerId = string.Empty;

	public bool isAnimated;
	public Image backFill;
	public Text[] healthText;

	public GameObject statusDisplayHolder;


	Vector3 cameraPos;
	Vector3 prevPos;
	// Use this for initialization
	void Start ()
	{
		canvas = ((RectTransform)transform.parent).gameObject.GetComponentInParent<Canvas> ().gameObject.GetComponent<RectTransform> ();
		canvasGroup = GetComponent<CanvasGroup> ();

		backFill.fillAmount = fill.GetComponent<Image> ().fillAmount;
		foreach(Text txt in healthText){
			txt.gameObject.SetActive (isAnimated);
			// health is a fraction, so the figure shown is it times the robot's hp, floored; e.g.
			// 0.5 of 300 shows 150.
			txt.text = string.Empty + Mathf.FloorToInt(BattleController._current.players [playerId].health * RoboList.GetRobo(BattleController._current.players[playerId].code).hp);
		}
	}

	public void DestroySelf(){
		Destroy (playerName);
		Destroy (this.gameObject);
	}

	void LateUpdate ()
	{
		// An empty playerId means InitHPBar has not bound a player yet, so nothing is drawn.
		if(playerId == string.Empty){
			return;
		}

		if (!BattleController._current.players.ContainsKey (playerId)) {
			DestroySelf ();
			return;
		}

		cameraPos = GameControl._current.mainCamera.WorldToViewportPoint (BattleController._current.players [playerId].transform.position + new Vector3(0, offset, 0));

		cameraPos.x *= canvas.sizeDelta.x;
		cameraPos.y *= canvas.sizeDelta.y;

		// Subtracting size times pivot moves the origin from the canvas's bottom-left corner to
		// its pivot; e.g. viewport (0.5, 0.5) on a 1000x500 canvas with pivot (0.5, 0.5) yields
		// (0, 0).
		cameraPos.x -= canvas.sizeDelta.x * canvas.pivot.x;
		cameraPos.y -= canvas.sizeDelta.y * canvas.pivot.y;
		cameraPos.z = 0;

		GetComponent<RectTransform> ().anchoredPosition3D = cameraPos;

		fill.GetComponent<Image> ().fillAmount = BattleController._current.players [playerId].health;

		if (isAnimated) {
			// The back fill trails a loss at 0.005 per frame, so a drop from 0.8 to 0.5 takes 60
			// frames, while a gain snaps at once. Text refreshes only while the two differ,
			// showing 0 for negative health.
			if (backFill.fillAmount > fill.GetComponent<Image> ().fillAmount) {
				backFill.fillAmount -= 0.005f;
				foreach(Text txt in healthText) {
					if (BattleController._current.players [playerId].health < 0) {
						txt.text = "0";
					} else {
						txt.text = string.Empty + Mathf.FloorToInt (BattleController._current.players [playerId].health * RoboList.GetRobo (BattleController._current.players [playerId].code).hp);
					}
				}
			} else if (backFill.fillAmount < fill.GetComponent<Image> ().fillAmount) {
				backFill.fillAmount = fill.GetComponent<Image> ().fillAmount;
				foreach(Text txt in healthText) {
					if (BattleController._current.players [playerId].health < 0) {
						txt.text = "0";
					} else {
						txt.text = string.Empty + Mathf.FloorToInt (BattleController._current.players [playerId].health * RoboList.GetRobo (BattleController._current.players [playerId].code).hp);
					}
				}
			}
		}
	}

	public void InitHPBar(string id, string name, GameObject playername, int emoji, bool isMaster = false)
	{
		playerName = playername;

		nameControl = playerName.GetComponent<NameControl>();
		nameCanvasGroup = playerName.GetComponent<CanvasGroup>();

		nameControl.InitName(id, name);

		gameObject.SetActive(true);

		playerId = id;

		// Kept for ShowEmoji, which passes it to the Animator's emote parameter.
		this.emoji = emoji;
	}

	public void SetTeaming(){
		// Team 0 gets a blue fill and any other team red.
		if (BattleController._current.players [playerId].teamIdx == 0) {
			fill.GetComponent<Image> ().color = new Color(0, 146/255f, 223/255f);
		} else {
			fill.GetComponent<Image> ().color = new Color(238/255f, 0, 0);
		}
	}

	public void ShowEmoji(){
		Debug.Log ("PLAY DIS " + emoji);
		// Cancelling first restarts the hide timer, so the emote stays 4 seconds from the latest
		// call.
		LeanTween.cancel (emojiHolder);
		emojiHolder.SetActive (true);
		emojiHolder.GetComponent<Animator> ().SetInteger ("emote", emoji);

		LeanTween.delayedCall (emojiHolder, 4, () => {
			emojiHolder.SetActive(false);
		});
	}

	public void DebuffUI(DebuffType status) {
		string debuffText = string.Empty;
		Color debuffColor = Color.black;

		// Each debuff type maps to a label and tinted banner colour; any other type shows an empty
		// label on black.
		if (status == DebuffType.poison) {
			debuffText = "POISONED!";
			debuffColor = new Color32 (94, 34, 81, 200);
		}
		else if (status == DebuffType.slow) {
            debuffText = "SLOWED!";
            debuffColor = new Color32(61, 70, 53, 200);
        }else if (status == DebuffType.stun) {
			debuffText = "STUNNED!";
			debuffColor = new Color32(141, 40, 52, 200);
        }else if (status == DebuffType.burn) {
			debuffText = "BURNED!";
			debuffColor = new Color32(117, 33, 7, 200);
		}
		ShowStatusDisplay (debuffText, debuffColor);
	}

	void ShowStatusDisplay(string text, Color color) {
		// The banner text lives on the first child's first child and its colour on the first
		// child. The name label hides while the banner shows, and HideStatusDisplay reverses both.
		statusDisplayHolder.transform.GetChild (0).transform.GetChild (0).GetComponent<Text> ().text = text;
		statusDisplayHolder.transform.GetChild (0).GetComponent<Image> ().color = color;
		statusDisplayHolder.SetActive (true);
		nameControl.gameObject.SetActive (false);
	}

	public void HideStatusDisplay() {
		statusDisplayHolder.SetActive (false);
		nameControl.gameObject.SetActive (true);
		statusDisplayHolder.transform.GetChild (0).transform.GetChild (0).GetComponent<Text> ().text = string.Empty;
		statusDisplayHolder.transform.GetChild (0).GetComponent<Image> ().color = Color.black;
	}
}
