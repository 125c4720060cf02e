/*
 * Shows a labelled countdown that drops by one each second through LeanTween delayed calls, then
 * plays child close animations and hides the object. AssignInfoTimer cancels tweens on this object
 * first, so a new call replaces any running countdown.
 */
using UnityEngine;
using UnityEngine.UI;

public class BattleInfoTimer : MonoBehaviour
{
	public Text InfoWordText;
	public Text InfoTimerText;

	public Image Background;

	// Use this for initialization
	void Start ()
	{

	}

	// Update is called once per frame
	void Update ()
	{

	}

	public void AssignInfoTimer (string text, float timer, Color color)
	{
		LeanTween.cancel (this.gameObject);
		if (Background != null) {
			Background.color = color;
		}
		InfoWordText.text = text;
		InfoTimerText.text = timer + string.Empty;
		UpdateInfoTimer (timer);
	}

	public void UpdateInfoTimer (float timer)
	{
		// At 1 or below the countdown ends; e.g. a timer of 3 shows 3, 2, 1 before StopInfoBattle.
		if (timer <= 1) {
			StopInfoBattle ();
		} else {
			LeanTween.delayedCall (this.gameObject, 1, () => {
				timer--;
				InfoTimerText.text = timer + string.Empty;
				UpdateInfoTimer (timer);
			});
		} 
	}

	public void StopInfoBattle ()
	{
		LeanTween.delayedCall (this.gameObject, 0.7f, () => {
			for (int i = 0; i < this.gameObject.transform.childCount ; i++) {
				if (this.gameObject.transform.GetChild (i).GetComponent<ImageCloseAnimation> () != null) {
					this.gameObject.transform.GetChild (i).GetComponent<ImageCloseAnimation> ().CloseAnimation ();
				}
			}
			LeanTween.delayedCall (this.gameObject, 0.3f, () => {
				this.gameObject.SetActive (false);
			});
		});
	}
}
