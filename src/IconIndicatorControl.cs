using UnityEngine;

public class IconIndicatorControl : MonoBehaviour
{
	public float offset;
	public GameObject mainCam;

	public string playerId = string.Empty;
	// Use this for initialization
	void Start ()
	{

	}
	
	public void DestroySelf()
	{
		Destroy (this.gameObject);
	}
	// Update is called once per frame
	void Update ()
	{
	
	}

	void LateUpdate ()
	{
		// An empty id means the indicator was never initialised, so it stays idle and is not
		// destroyed.
		if (playerId == string.Empty)
			return;

		// The player is gone from the battle, so the marker removes itself instead of tracking a
		// stale object.
		if (!BattleController._current.players.ContainsKey (playerId))
		{
			DestroySelf ();
			return;
		}

		SetIndicatorPosition (BattleController._current.players[playerId].gameObject);

	}

	public void SetIndicatorPosition(GameObject user)
	{
		RectTransform CanvasRect = transform.parent.GetComponentInParent<Canvas> ().GetComponent<RectTransform> ();
		Debug.Log (user.name);
		Vector3 ViewportPosition = mainCam.GetComponentInChildren<Camera> ().WorldToViewportPoint (user.transform.position);
		// Viewport coordinates run 0 to 1 and are shifted so the canvas centre is 0. With a width
		// of 1920, x = 0.75 gives 1440 - 960 = 480.
		Vector2 myWorldObject_ScreenPosition = new Vector3 (((ViewportPosition.x * CanvasRect.sizeDelta.x) - (CanvasRect.sizeDelta.x * 0.5f)),
            ((ViewportPosition.y * CanvasRect.sizeDelta.y) - (CanvasRect.sizeDelta.y * 0.5f)));

		// Each axis is clamped independently and pulled 30 units inside the edge, so an off-screen
		// player still shows a marker at the border.
		myWorldObject_ScreenPosition.x = myWorldObject_ScreenPosition.x < -CanvasRect.sizeDelta.x * 0.5f ? -CanvasRect.sizeDelta.x * 0.5f + 30 : myWorldObject_ScreenPosition.x;
		myWorldObject_ScreenPosition.x = myWorldObject_ScreenPosition.x > CanvasRect.sizeDelta.x * 0.5f ? CanvasRect.sizeDelta.x * 0.5f - 30 : myWorldObject_ScreenPosition.x;
		myWorldObject_ScreenPosition.y = myWorldObject_ScreenPosition.y < -CanvasRect.sizeDelta.y * 0.5f ? -CanvasRect.sizeDelta.y * 0.5f + 30 : myWorldObject_ScreenPosition.y;
		myWorldObject_ScreenPosition.y = myWorldObject_ScreenPosition.y > CanvasRect.sizeDelta.y * 0.5f ? CanvasRect.sizeDelta.y * 0.5f - 30 : myWorldObject_ScreenPosition.y;

		// A negative z means the player is behind the camera, where the projected position is
		// mirrored, so the marker is turned back to the player's side and pinned to the bottom edge.
		if (ViewportPosition.z < 0) {
			myWorldObject_ScreenPosition.x = -myWorldObject_ScreenPosition.x;
			myWorldObject_ScreenPosition.y = -CanvasRect.sizeDelta.y * 0.5f + 30;
		}


		//Now you can set the position of the ui element
		GetComponent<RectTransform> ().anchoredPosition = myWorldObject_ScreenPosition;
	}

	/// <summary>
	/// Setting the id is what starts tracking in LateUpdate. Until then the indicator does nothing.
	/// </summary>
	public void InitIndicator (string id)
	{
		gameObject.SetActive (true);
		playerId = id;
	}

}
