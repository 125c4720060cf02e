/*
 * Hides its object a set time after each enable, and can float it by moveOffset and fade it in and
 * out while it shows. EnableCustomTime re-enables it for one showing with a different lifetime.
 */
using UnityEngine;
using UnityEngine.UI;

public class AutoDisable : MonoBehaviour 
{
	public float sec;
	public bool floating;
	public bool randomX;

	public bool resetCurrPos;
	public float currY, currX;
	public float defaultX,defaultY;
	public float moveOffset;

	bool useCustomTime;
	float customTime;
	float lastEnable;

	void Awake()
	{
		currY = transform.position.y;
		currX = transform.position.x;
	}

	/// <summary>
	/// Switching the object off and on reruns OnEnable with the flag set. OnEnable consumes the
	/// flag, so later enables use sec again.
	/// </summary>
	public void EnableCustomTime(float time)
	{
		
		customTime = time;
		useCustomTime = true;
		gameObject.SetActive (false);
		gameObject.SetActive (true);
		lastEnable = Time.time;
	}

	public void OnEnable()
	{
		if (floating){
			if(resetCurrPos)
			{
				currY = transform.localPosition.y;
				currX = transform.localPosition.x;
			}
			LeanTween.moveLocalY(gameObject,currY,0);
			LeanTween.moveLocalY(gameObject,currY+moveOffset,sec);
			if(randomX)
			{
				LeanTween.moveLocalX(gameObject,currX,0);
				LeanTween.moveLocalX(gameObject,currX+Random.Range(-moveOffset,moveOffset),sec);
			}
			if (GetComponent<CanvasGroup>() != null) 
			{
				LeanTween.alphaCanvas (GetComponent<CanvasGroup>(), 0, 0);
				LeanTween.alphaCanvas (GetComponent<CanvasGroup>(), 1, 0.1f);
				// The fade-out takes the last fifth of sec: with sec 2 it starts at 1.6 s and
				// lasts 0.4 s.
				LeanTween.delayedCall (sec-sec*0.2f, () => 
				{
					LeanTween.alphaCanvas(GetComponent<CanvasGroup>(), 0, sec*0.2f);	
				});
			}
			else if(GetComponent<Text>() != null)
			{
				LeanTween.alphaText (GetComponent<RectTransform> (), 0, 0);
				LeanTween.alphaText (GetComponent<RectTransform> (), 1, 0.1f);
				LeanTween.delayedCall (sec-sec*0.2f, () => 
				{
					LeanTween.alphaText(GetComponent<RectTransform>(), 0, sec*0.2f);	
				});
			}
		}
		// Cancelling first means a re-enable restarts the countdown, so a Disable left pending
		// from an earlier enable cannot fire early.
		CancelInvoke ("Disable");
		if (useCustomTime)
			Invoke ("Disable", customTime);
		else
			Invoke ("Disable", sec);
		useCustomTime = false;
	} 

	void Disable ()
	{
		gameObject.SetActive (false);
		// Requires a RectTransform. The position is reset to the defaults for the next showing.
		GetComponent<RectTransform>().anchoredPosition = new Vector2(defaultX,defaultY);
	}

}
