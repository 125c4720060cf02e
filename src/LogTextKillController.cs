/*
 * One pooled log line that sets its own width to fit its children.
 */
using UnityEngine;
using UnityEngine.UI;

public class LogTextKillController : MonoBehaviour 
{

	public Transform parent;
	float finalWidth;

	bool change;

	public Text text1;

	public Text text2;

	/// <summary>
	/// Each enable schedules a resize.
	/// </summary>
	void OnEnable()
	{
		change = true;
		frameCount = 0;
	}

	public void ReturnToParent()
	{
		transform.SetParent(parent);
		transform.SetAsLastSibling();
	}

	/// <summary>
	/// The width is the sum of each descendant's x offset plus its width, with the first child's
	/// offset counted twice. For example, children at x 10 and 5 with widths 100 and 50 give
	/// 10+100+10+5+50 = 175.
	/// </summary>
	void ChangeSize()
	{
		finalWidth = 0;
		foreach (RectTransform rt in GetComponentsInChildren<RectTransform>())
		{
			if (rt.gameObject == gameObject)
				continue;
			finalWidth += rt.anchoredPosition.x;
			finalWidth += rt.rect.width;
			if (rt.gameObject == transform.GetChild (0).gameObject)
				finalWidth += rt.anchoredPosition.x;
		}
		GetComponent<RectTransform> ().sizeDelta = new Vector2 (finalWidth,GetComponent<RectTransform>().sizeDelta.y);
	}

	int frameCount;
	/// <summary>
	/// The resize waits until the third LateUpdate after enabling.
	/// </summary>
	void LateUpdate()
	{
		if (change) 
		{
			frameCount++;
			if (frameCount <= 2)
				return;
			ChangeSize ();
			change = false;
			frameCount = 0;
		}
	}

}
