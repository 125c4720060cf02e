/*
 * Keeps a name label over a player's character. Each LateUpdate projects the player's position,
 * raised by offset, through the main camera and turns the viewport point into the canvas's
 * anchored coordinates. The label destroys itself once its player id is no longer among the
 * battle's players.
 */
using UnityEngine;
using UnityEngine.UI;

public class NameControl : MonoBehaviour {
    public string playerId = string.Empty;
    public bool isDebug;
    public float offset;

	RectTransform canvas;
    public Text nameTxt;

    Vector3 cameraPos;
    Vector3 prevPos;

    // Use this for initialization
    void Start () {
        canvas = transform.parent.GetComponentInParent<Canvas>().gameObject.GetComponent<RectTransform>();
    }

	void LateUpdate () {
        // Before InitName has set an id, the label stays where it is.
        if (playerId == string.Empty)
            return;
        if (!BattleController._current.players.ContainsKey(playerId))
        {
            Destroy(gameObject);
            return;
        }
		cameraPos = GameControl._current.mainCamera.WorldToViewportPoint((BattleController._current.players[playerId].transform.position) + new Vector3(0,offset,0));
		// Example: on a 1920×1080 canvas with pivot 0.5, viewport (0.5, 0.5) gives 960 - 960 = 0
		// and 540 - 540 = 0, which is the canvas centre.
		cameraPos.x = cameraPos.x * canvas.sizeDelta.x;
		cameraPos.y = cameraPos.y * canvas.sizeDelta.y;
		cameraPos.x -= canvas.sizeDelta.x * canvas.pivot.x;
		cameraPos.y -= canvas.sizeDelta.y * canvas.pivot.y;
		cameraPos.z = 0;

		GetComponent<RectTransform>().anchoredPosition3D = cameraPos;
	}

    public void InitName(string id, string name)
    {
        nameTxt.gameObject.SetActive(true);
        playerId = id;
        nameTxt.text = name;
    }
}
