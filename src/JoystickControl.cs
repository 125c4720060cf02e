/*
 * Runs an on-screen movement stick. Dragging moves a knob inside the base, limited to the base's
 * edge, turns a direction arrow and sends the normalised drag direction to the local robot's move
 * system. Releasing the stick, or dragging after the robot is destroyed, stops the movement and
 * centres the knob again. ControllerReposition moves the whole stick to where the pointer is.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class JoystickControl : MonoBehaviour
{

	Vector2 basePos;
    Vector2 basePosTap;
    public Image btnController;
    public GameObject tapArea;
    public GameObject rotationArrow;
	RectTransform canvas;

	void Start() {
		canvas = transform.parent.GetComponentInParent<Canvas>().gameObject.GetComponent<RectTransform>();
        basePosTap = new Vector2(tapArea.transform.position.x, tapArea.transform.position.y);
	}

    private void OnEnable()
    {
        // Centres the knob and hides the arrow each time the stick is shown, so no offset is left
        // over from the last drag.
        btnController.rectTransform.anchoredPosition = Vector2.zero;
        rotationArrow.SetActive(false);
    }

	public void ControllerDrag(BaseEventData bed) {
		PointerEventData ptr = (PointerEventData)bed;
        if (!BattleController._current.myRobo.isDestroyed)
        {
            // The base is read again on every drag, so a move made by ControllerReposition takes
            // effect at once.
            basePos = new Vector2(transform.position.x, transform.position.y);
            Vector2 newPos = ptr.position - basePos;

            SendMovement(newPos);

        } else
        {
            ControllerRelease(bed);
        }
	}

	void SendMovement(Vector2 pos) {
		Vector2 normalized 					= pos.normalized;
		// Only used to hold a value: its x component is overwritten with the arrow angle further
		// down.
		Vector3 sudutRight 					= Quaternion.LookRotation (normalized).eulerAngles;

		// Keeps the knob inside the base. Example: base 400 wide and knob 100 wide gives a
		// threshold of 200 - 50 = 150, and the knob then stays at 150, on the edge.
		if (pos.magnitude > (GetComponent<RectTransform> ().sizeDelta.x / 2) - btnController.transform.GetComponent<RectTransform>().sizeDelta.x / 2) {
			pos = normalized * ((GetComponent<RectTransform> ().sizeDelta.x / 2) - btnController.transform.GetComponent<RectTransform>().sizeDelta.x / 2);
		}
        btnController.GetComponent<RectTransform>().anchoredPosition = pos;
        rotationArrow.SetActive(true);
		// Atan2(x, y) measures clockwise from up. Example: direction (1, 0) gives 90, and the
		// negated z rotation of -90 turns the arrow to the right.
		sudutRight.x 						= Mathf.Rad2Deg * Mathf.Atan2 (normalized.x, normalized.y);
		rotationArrow.transform.eulerAngles = new Vector3(0, 0, sudutRight.x * -1);
		// Only the unit direction is passed on; how far the knob is dragged is not part of the
		// call.
		BattleController._current.myRobo.moveSystem.MoveByDirection (normalized);
	}

	public void ControllerRelease(BaseEventData bed) {
		BattleController._current.myRobo.moveSystem.StopMovement ();
		btnController.GetComponent<RectTransform> ().anchoredPosition = Vector2.zero;
        rotationArrow.SetActive(false);
	}

    public void ControllerReposition(BaseEventData bed)
    {
        PointerEventData ptr = (PointerEventData)bed;
        basePos = new Vector2(transform.position.x, transform.position.y);
        Vector2 newPos = ptr.position;

        transform.position = newPos;
    }
}
