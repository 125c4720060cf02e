/*
 * Turns a press on this control into an attack aimed from the local player's on-screen position.
 * Both handlers project the player's world position to viewport coordinates and scale it to canvas
 * units. They then subtract it from the pointer position, scaled the same way. The offset goes to
 * the local robot as a confirmed attack on press, or as a targeting line on drag. Start must run
 * first, as it caches the canvas rectangle that both handlers scale by.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class AttackButtonControl : MonoBehaviour
{

	public bool isDebug;
	Vector2 basePos;

	RectTransform canvas;
	Vector3 cameraPos;

	GameObject debugImage;

	// Use this for initialization
	void Start ()
	{
		canvas = GetComponentInParent<Canvas> ().gameObject.GetComponent<RectTransform> ();
		debugImage = transform.GetChild (0).gameObject;

		if (isDebug) {
			debugImage.SetActive (true);
		} else {
			debugImage.SetActive (false);
		}
	}

	// Update is called once per frame
	void Update ()
	{

	}

	public void ControllerDown (BaseEventData bed)
	{
		basePos = GameControl._current.mainCamera.WorldToViewportPoint (BattleController._current.myPlayer.transform.position);

		// Viewport coordinates run 0..1 from the bottom-left, so scaling by the canvas size gives
		// canvas units from its corner; e.g. (0.5, 0.25) on an 800x600 canvas becomes (400, 150).
		basePos.x *= canvas.sizeDelta.x;
		basePos.y *= canvas.sizeDelta.y;

		if (isDebug) {
			debugImage.transform.localPosition = basePos;
			Debug.Log ("res" + Screen.currentResolution + "w" + Screen.width + "h" + Screen.height);
			Debug.Log (GameControl._current.mainCamera.WorldToScreenPoint (BattleController._current.myPlayer.transform.position));
			Debug.Log (GameControl._current.mainCamera.WorldToViewportPoint (BattleController._current.myPlayer.transform.position));
		}

		PointerEventData ped = (PointerEventData)bed;
		// The pointer position is in screen pixels, so it is scaled to canvas units like basePos.
		Vector2 offset = Vector2.Scale (ped.position, new Vector2 (canvas.sizeDelta.x / Screen.width, canvas.sizeDelta.y / Screen.height)) - basePos;
		float radiusPower = offset.magnitude;

		BattleController._current.myRobo.ConfirmSetAtt (true, offset, radiusPower, true, 0);
	}

	public void DragTarget (BaseEventData bed)
	{
		basePos = GameControl._current.mainCamera.WorldToViewportPoint (BattleController._current.myPlayer.transform.position);

		basePos.x *= canvas.sizeDelta.x;
		basePos.y *= canvas.sizeDelta.y;

		PointerEventData ped = (PointerEventData)bed;
		Vector2 offset = Vector2.Scale (ped.position, new Vector2 (canvas.sizeDelta.x / Screen.width, canvas.sizeDelta.y / Screen.height)) - basePos;
		BattleController._current.myRobo.SetTargetingLine(offset, 0, -1f);
	}

	public void OnReleaseTarget (BaseEventData bed)
	{
	}
}
