/*
 * Runs a skill button that also works as an aiming stick. A press records where the touch started.
 * Dragging on the right half of the screen shows the stick, places a targeting dot and updates the
 * robot's targeting line. Release fires the skill, either with no target when no drag showed the
 * stick, or with a direction and a distance ratio. Each handler returns at once while isCd is
 * true.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class SkillButtonControlJoystick : MonoBehaviour {
    public enum CDType { cooldown, charge };

    Vector2 basePos;
	Vector2 baseDragPos;

	RectTransform canvas;
    BaseEventData currBed;
    public GameObject joyStickChild, targetingBullet;
    public Image mainButton;
    public GameObject attackDisabled;
    public CDType cdType;
    public GameObject cooldown;

    public Image cooldownProgress;
    public Text txtCooldown;

    int cdMax;
    float cd;
    bool isCd;
    int cdTick = 1;

    void Start() {
        basePos = new Vector2(transform.position.x, transform.position.y);
		canvas = transform.GetComponentInParent<Canvas>().gameObject.GetComponent<RectTransform>();
        joyStickChild.SetActive(false);
    }

	public void ControllerDown(BaseEventData bed) {
        if (isCd)
        {
            return;
        }
        PointerEventData ptr = (PointerEventData)bed;
        basePos = new Vector2(transform.position.x, transform.position.y);
        // The start point is fixed only while the stick is hidden, so a press during aiming keeps
        // the first touch point.
        if (!joyStickChild.activeSelf) {
			baseDragPos = ptr.position;
        }
        currBed = bed;
        
		Vector2 newDragPos = baseDragPos - basePos;
		Vector2 normalized = newDragPos.normalized;

		// Keeps the stick within 35% of the button's width from its centre; for example a 200-wide
		// button gives 70.
		if (newDragPos.magnitude > GetComponent<RectTransform> ().sizeDelta.x * 0.35f) {
			newDragPos = normalized * GetComponent<RectTransform> ().sizeDelta.x * 0.35f;
        }
	
		joyStickChild.transform.localPosition = newDragPos + (Vector2)transform.localPosition;
	}

	public void ControllerUp(BaseEventData bed) {
        if (isCd)
        {
            return;
        }
        if (!joyStickChild.activeSelf) {
            // With no drag the skill is fired with a zero direction, -1 and false.
            BattleController._current.myRobo.DoCharskill(Vector2.zero, -1f, false);
        } else {
            PointerEventData ptr = (PointerEventData)bed;
            Vector2 diffPos = ptr.position - baseDragPos;
            Vector2 moveTo = diffPos.normalized;

            float percent = diffPos.magnitude;

			// Example: a stick 250 wide and a dot 50 wide give 125 - 25 = 100, so a 50-pixel drag
			// yields 0.5; longer drags yield more than 1.
			percent = percent / ((joyStickChild.transform.GetComponent<RectTransform> ().sizeDelta.x / 2) - targetingBullet.transform.GetComponent<RectTransform> ().sizeDelta.x / 2);

            BattleController._current.myRobo.DoCharskill(moveTo, percent, true);
        }

        joyStickChild.SetActive(false);

        mainButton.color = Color.white;
	}
	
    public void DragTarget(BaseEventData bed)
    {
        if (isCd)
        {
            return;
        }
        PointerEventData ptr = (PointerEventData)bed;
        // Touches on the left half of the screen are ignored; multiplying by the canvas localScale
        // turns the canvas width into screen pixels.
        if(ptr.position.x < (canvas.sizeDelta.x * canvas.transform.localScale.x) / 2)
        {
            Debug.Log("batal pos " + ptr.position.x + " canvas " + canvas.sizeDelta.x * canvas.transform.localScale.x);
            return;
        }
        Vector2 dragPos = ptr.position - baseDragPos;

        if(dragPos.magnitude <= 0)
        {
            return;
        }
        // The plain button is hidden while aiming, and ControllerUp sets it back to white.
        mainButton.color = Color.clear;
        joyStickChild.SetActive(true);

        targetingBullet.SetActive(true);

        BattleController._current.myRobo.SetTargetingLine(dragPos);

        SetTargetingBulletPosition(dragPos);

        
    }

	public void SetTargetingBulletPosition(Vector2 pos) {
		Vector2 normalized = pos.normalized;

		if (pos.magnitude > (joyStickChild.transform.GetComponent<RectTransform> ().sizeDelta.x / 2) - targetingBullet.transform.GetComponent<RectTransform> ().sizeDelta.x / 2) {
			// Beyond the limit the dot sits at 100/250 of the stick width; for a 250-wide stick
			// with a 50-wide dot both come to 100.
			pos = normalized * joyStickChild.transform.GetComponent<RectTransform> ().sizeDelta.x * 100/250;
        }

        targetingBullet.transform.localPosition = pos;
    }

    public void OnReleaseTarget(BaseEventData bed)
    {
    }
}
