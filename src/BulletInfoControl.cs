/*
 * Draws the local robot's stamina bar each frame and greys out the attack and dash buttons whose
 * cost exceeds current stamina. After ShowRequired, it blinks a required-stamina overlay for
 * requiredShowTime seconds. SetBatesPelor places divider marks that split the bar into equal
 * segments.
 */
using UnityEngine;
using UnityEngine.UI;

public class BulletInfoControl : MonoBehaviour
{
	public float offset;

	public Image requiredFill;

	public RectTransform fillMain;
	public RectTransform attLimiters;
	public GameObject[] pelor2;

	public Text bulletText;

	public float requiredShowTime;
	public float requiredBlinkTime;
	float requiredLastShow;
	float requiredShowExpiration = 0;
	float fillAmt;

	void Start ()
	{
	}

	void LateUpdate ()
	{
		if (GameControl._current == null || BattleController._current.myRobo == null) {
			return;
		}

		fillAmt = BattleController._current.myRobo.currStamina;

		// Each action's cost except skillChar is compared with stamina. The CharAction value
		// doubles as the index into actionButtons and targetingScript, so their orders must match.
		foreach(CharAction action in BattleController._current.myRobo.staminaCost.Keys){
			if (action == CharAction.skillChar) {
				continue;
			}
			if (fillAmt < BattleController._current.myRobo.staminaCost [action]) {
				if (action == CharAction.dash) {
					BattleController._current.battleUI.dashBtn.cooldownImg.color = Color.white * 0.5f;
				} else {
					BattleController._current.battleUI.actionButtons [(int)action].cooldownImg.GetComponent<Image> ().color = Color.white * 0.75f;
				}
			}else {
				if (action == CharAction.dash) {
					BattleController._current.battleUI.dashBtn.cooldownImg.color = Color.clear;
				} else {
					BattleController._current.myRobo.targetingScript [(int)action].lowStamina = false;
					BattleController._current.battleUI.actionButtons [(int)action].cooldownImg.GetComponent<Image> ().color = Color.clear;
				}
			}
		}

		// Converts stamina to a 0..1 fill capped at 1; e.g. 45 of 60 gives 0.75.
		fillAmt = fillAmt >= BattleController._current.myRobo.maxStamina ? 1 : fillAmt / BattleController._current.myRobo.maxStamina;

		fillMain.GetComponent<Image> ().fillAmount = fillAmt;

		if (Time.time < requiredShowExpiration) {
			// While the overlay is live, its alpha toggles between 0 and 0.75 once per
			// requiredBlinkTime seconds; after expiry it is forced to 0.
			if (Time.time - requiredLastShow > requiredBlinkTime) {
				requiredLastShow = Time.time;
				requiredFill.color = new Color (requiredFill.color.r, requiredFill.color.g, requiredFill.color.b,
					requiredFill.color.a == 0 ? 0.75f : 0);
			}
		} else {
			if (requiredFill.color.a > 0) {
				requiredFill.color = new Color (requiredFill.color.r, requiredFill.color.g, requiredFill.color.b, 0);
			}
		}
	}

	public void SetBatesPelor (int maxpelor)
	{
		// Divider i sits at i/maxpelor of the limiter width, shifted left by half the bar width;
		// e.g. maxpelor 4 with both 300 wide gives -75, 0, 75. Missing dividers are cloned from
		// the first child.
		for (int i = 1; i < maxpelor; i++) {
			if (attLimiters.childCount < maxpelor - 1) {
				GameObject pel = Instantiate (attLimiters.GetChild (0).gameObject, attLimiters.transform);
				pel.transform.localEulerAngles = Vector3.zero;
				pel.transform.localScale = Vector3.one;
			}

			float limiterX = attLimiters.GetComponent<RectTransform> ().rect.width / maxpelor * i - fillMain.GetComponent<RectTransform> ().rect.width / 2;
			LeanTween.moveLocalX (attLimiters.GetChild (i - 1).gameObject, limiterX, 0f);
			// A divider hidden by an earlier, smaller count (or cloned from a hidden one) shows again.
			attLimiters.GetChild (i - 1).gameObject.SetActive (true);
		}
			
		// Dividers from index maxpelor - 1 onward are hidden; with maxpelor 1 all are hidden.
		for (int i = maxpelor - 1; i < attLimiters.childCount; i++) {
			attLimiters.GetChild (i).gameObject.SetActive (false);
		}
	}

	public void ShowRequired (float required)
	{
		requiredFill.GetComponent<Image> ().fillAmount = required;
		requiredShowExpiration = Time.time + requiredShowTime;
	}
}
