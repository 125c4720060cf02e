/*
 * Covers the screen with two panels that slide in from the sides, and uncovers it by sliding them
 * out, running a callback when each finishes.
 */
using UnityEngine;
using System;

public class LoadingControl : MonoBehaviour 
{
	public GameObject left, right;
	Vector3 currLeft, currRight;

	float t = 0.5f;

	/// <summary>
	/// The resting positions are captured once here, and ShowLoading slides the panels back to
	/// them.
	/// </summary>
	void Start () 
	{
		currLeft = left.GetComponent<RectTransform> ().anchoredPosition;
		currRight = right.GetComponent<RectTransform> ().anchoredPosition;
	}

	void Update () 
	{

	}

	void OnEnable()
	{
	}

	/// <summary>
	/// While the left panel is still tweening it retries every 0.1 s, so show and dismiss never
	/// overlap. The panels jump 2000 units outward and slide in over t. Half a second after they
	/// arrive, the gold and notice panels are closed, and then onComplete runs.
	/// </summary>
	public void ShowLoading(Action onComplete = null)
	{
		if (LeanTween.isTweening (left.GetComponent<RectTransform> ()))
		{
			LeanTween.delayedCall (0.1f, () => 
			{
				ShowLoading(onComplete);
			});
			return;
		}
		left.SetActive (true);
		right.SetActive (true);
		LeanTween.moveX (left.GetComponent<RectTransform> (), currLeft.x-2000,0);
		LeanTween.moveX (right.GetComponent<RectTransform> (), currRight.x+2000,0);
		LeanTween.moveX (left.GetComponent<RectTransform> (), currLeft.x,t).setEaseInSine();
		LeanTween.moveX (right.GetComponent<RectTransform> (), currRight.x,t).setEaseInSine();
		LeanTween.delayedCall (t+0.5f, ()=> {
			Debug.Log(GameControl._current.GoldPnl.activeSelf);
			if(GameControl._current.GoldPnl.activeSelf)
				GameControl._current.GoldPnl.SetActive(false);
			if(GameControl._current.noticePnl.gameObject.activeSelf)
				GameControl._current.noticePnl.gameObject.SetActive(false);
			if(onComplete!=null)
				onComplete();
		});
	}

	/// <summary>
	/// Slides the panels to x -1100 and 1100, then runs onComplete before deactivating them.
	/// </summary>
	public void DismissLoading(Action onComplete = null)
	{
		if (LeanTween.isTweening (left.GetComponent<RectTransform> ()))
		{
			LeanTween.delayedCall (0.1f, () => 
			{
				DismissLoading(onComplete);
			});
			return;
		}
		LeanTween.moveX (left.GetComponent<RectTransform> (), -1100,t).setEaseInSine();
		LeanTween.moveX (right.GetComponent<RectTransform> (), 1100,t).setEaseInSine().setOnComplete(()=>
			{
				if(onComplete!=null)
					onComplete();
				left.SetActive(false);
				right.SetActive (false);
			});
	}
}
