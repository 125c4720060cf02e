using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Edge-of-screen pointer that stays visible only while the target is off-screen.
/// </summary>
public class FirstRankIndicator : MonoBehaviour
{
	public GameObject canvas;

	public GameObject target;

	GameObject indicator;

	// Use this for initialization
	void Start ()
	{
		GetComponent<RectTransform> ().sizeDelta = canvas.GetComponent<RectTransform> ().sizeDelta;

		indicator = transform.GetChild (0).gameObject;
	}

	public void SetIndicatorPos(){
		indicator.SetActive (true);

		RectTransform CanvasRect = canvas.transform as RectTransform;
		Vector3 ViewportPosition = GameControl._current.mainCamera.GetComponentInChildren<Camera> ().WorldToViewportPoint (target.transform.position);
		// Converts the viewport point to coordinates centred on the canvas middle.
		Vector2 ScreenPos = new Vector2 (
			(ViewportPosition.x * CanvasRect.sizeDelta.x) - CanvasRect.sizeDelta.x * 0.5f,
			(ViewportPosition.y * CanvasRect.sizeDelta.y) - CanvasRect.sizeDelta.y * 0.5f);

		// A target behind the camera is off-screen wherever its mirrored projection falls.
		if (ViewportPosition.z < 0 || ScreenPos.x <= -CanvasRect.sizeDelta.x * 0.5f || ScreenPos.y <= -CanvasRect.sizeDelta.y * 0.5f ||
		    ScreenPos.x >= CanvasRect.sizeDelta.x * 0.5f || ScreenPos.y >= CanvasRect.sizeDelta.y * 0.5f) {
			// Off-screen positions are pinned 30 units inside the edge they crossed.
			ScreenPos.x = ScreenPos.x < -CanvasRect.sizeDelta.x * 0.5f ? -CanvasRect.sizeDelta.x * 0.5f + 30: ScreenPos.x;
			ScreenPos.x = ScreenPos.x > CanvasRect.sizeDelta.x * 0.5f ? CanvasRect.sizeDelta.x * 0.5f - 30: ScreenPos.x;
			ScreenPos.y = ScreenPos.y < -CanvasRect.sizeDelta.y * 0.5f ? -CanvasRect.sizeDelta.y * 0.5f + 30: ScreenPos.y;
			ScreenPos.y = ScreenPos.y > CanvasRect.sizeDelta.y * 0.5f ? CanvasRect.sizeDelta.y * 0.5f - 30: ScreenPos.y;

		} else {
			indicator.SetActive (false);
		}

		// A negative z means the target is behind the camera, where the projection is mirrored, so
		// the pointer is turned back to the target's side and pinned to the bottom edge.
		if (ViewportPosition.z < 0) {
			ScreenPos.x = -ScreenPos.x;
			ScreenPos.y = -CanvasRect.sizeDelta.y * 0.5f + 30;
		}


		this.indicator.GetComponent<RectTransform> ().anchoredPosition = ScreenPos;
	}

	// Update is called once per frame
	void LateUpdate ()
	{
		if (target == null) {
			if (indicator.activeSelf) {
				indicator.SetActive (false);
			}
			return;
		}

		SetIndicatorPos ();
	}
}
