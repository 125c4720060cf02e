/*
 * Drives one attack button as a drag joystick where a tap fires at once and a drag aims.
 * ControllerDown records where the press began. DragTarget shows the joystick and moves the
 * targeting bullet by the drag offset, clamped to the joystick radius, while streaming a targeting
 * line to the local robot. ControllerUp fires in the dragged direction with a 0..1 strength, or
 * fires nothing if released over CancelAttack. index picks both the robot's attack slot and where
 * InitButton finds the icon.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Events;

public class AttackButtonControlJoystick : MonoBehaviour
{

	Vector2 basePos;
	Vector2 baseDragPos;

	public int index;

	public Canvas canvas;
	private RectTransform rectTrans;
	private BaseEventData currBed;

	public GameObject joyStickChild;
	public GameObject targetingBullet;

	public Image mainButton;

	public GameObject attackDisabled;

	private bool setDir;
	public GameObject cooldownImg;

	[HideInInspector]
	public AttackCooldownController cooldown;

	public GameObject CancelAttack;

	public void InitButton(RoboControl robo)
	{
		// useDir of the attack in this slot is passed through to ConfirmSetAtt on a dragged
		// release.
		setDir = ((AttackController)robo.attacks [index]).useDir;

		Sprite sprite = null;

		if (cooldownImg.GetComponent<AttackCooldownController> () != null) {
			cooldown = cooldownImg.GetComponent<AttackCooldownController> ();
		}

		// Slot 0 uses the robot's projectile sprite and slot 1 its active skill icon, also calling
		// cooldown.Init(100, 3). Slot 2 uses the equipped weapon's skill icon. A missing icon
		// falls back to the "default" entry.
		switch (index) {
		case 0:
			sprite = ResourceManager._current.GetProjectileSprite (index, robo.code);
			break;
		case 1:
			if (ResourceManager._current.skillIcons.ContainsKey (RoboList.GetRobo (robo.code).activeskill.icon)) {
				sprite = ResourceManager._current.skillIcons [RoboList.GetRobo (robo.code).activeskill.icon];
			}
			cooldown.Init (100, 3);
			break;
		case 2:
			if (ResourceManager._current.skillIcons.ContainsKey (WeaponList.weaponData.weapons[robo.weaponIdx].activeskill.icon)) {
				sprite = ResourceManager._current.skillIcons [WeaponList.weaponData.weapons[robo.weaponIdx].activeskill.icon];
			}
			break;
		}

		if (sprite == null) {
			sprite = ResourceManager._current.skillIcons ["default"];
		}

		SetSprite (sprite);
	}

	public void SetSprite(Sprite sprite){
		mainButton.transform.GetChild (0).GetComponent<Image> ().sprite = sprite;
		targetingBullet.GetComponent<Image> ().sprite = sprite;
	}

	// Use this for initialization
	void Start ()
	{
		basePos = new Vector2 (transform.position.x, transform.position.y);
		rectTrans = GetComponentInParent<Canvas> ().gameObject.GetComponent<RectTransform> ();
		canvas.overrideSorting = true;

		joyStickChild.SetActive (false);
	}

	public void ControllerDown (BaseEventData bed)
	{
		PointerEventData ped = (PointerEventData)bed;
		basePos = new Vector2 (transform.position.x, transform.position.y);

		// baseDragPos is reset only while the joystick is hidden, that is at the start of a new
		// press, and every later drag offset is measured from it.
		if (!joyStickChild.activeSelf) {
			baseDragPos = ped.position;
		}

		currBed = bed;

		Vector2 offset = baseDragPos - basePos;
		Vector2 offsetDirection = offset.normalized;
		// The knob's starting spot is clamped to 35% of the button width from its centre; e.g. on
		// a 200-wide button an offset of 100 is cut to 70 along the same direction.
		if (offset.magnitude > transform.GetComponent<RectTransform> ().sizeDelta.x * 0.35f) {
			offset = offsetDirection * transform.GetComponent<RectTransform> ().sizeDelta.x * 0.35f;
		}

		joyStickChild.transform.localPosition = offset + (Vector2)transform.localPosition;

		// Lifts this button's canvas above others while aiming; OnReleaseTarget puts it back to 0.
		canvas.sortingOrder = 1;
	}

	public void ControllerUp (BaseEventData bed)
	{
		// A hidden joystick means no drag took effect, so the press counts as a tap: zero
		// direction, strength 0.1 and no direction use.
		if (!joyStickChild.activeSelf) {
			BattleController._current.myRobo.ConfirmSetAtt (true, Vector2.zero, 0.1f, false, index);
		} else {
			PointerEventData ped = (PointerEventData)bed;
			Vector2 offset = ped.position - baseDragPos;
			Vector2 offsetDirection = offset.normalized;
			// Strength is the bullet's distance from the centre over half the joystick width; e.g.
			// 60 on a 200-wide joystick gives 0.6.
			float radiusPower = targetingBullet.GetComponent<RectTransform> ().anchoredPosition.magnitude;
			float radius = ((RectTransform)joyStickChild.transform).sizeDelta.x * 0.5f;
			radiusPower /= radius;

			bool isCancel = false;
			// Releasing while the pointer's current raycast hits the CancelAttack object drops the
			// attack, though the joystick is still hidden below.
			if(CancelAttack != null){
				if (ped.pointerCurrentRaycast.gameObject != null) {
					if (ped.pointerCurrentRaycast.gameObject == CancelAttack) {
						isCancel = true;
					}
				}
			}
				

			if (!isCancel) {
				BattleController._current.myRobo.ConfirmSetAtt (true, offsetDirection, radiusPower, setDir, index);
			}
		}

		joyStickChild.SetActive (false);
		mainButton.color = Color.white;

		if (CancelAttack != null && CancelAttack.activeSelf) {
			CancelAttack.SetActive(false);
		}
	}

	public void DragTarget (BaseEventData bed)
	{
		PointerEventData ped = (PointerEventData)bed;

		// Pointer positions left of half the canvas width, in screen pixels via its scale, are
		// ignored.
		if (ped.position.x < rectTrans.sizeDelta.x * (rectTrans.localScale.x) / 2) {
			return;
		}

		Vector2 offset = ped.position - baseDragPos;
		// A zero offset leaves the joystick hidden, so ControllerUp still treats the press as a
		// tap.
		if (offset.magnitude <= 0) {
			return;
		}

		mainButton.color = Color.clear;
		joyStickChild.SetActive (true);
		targetingBullet.SetActive (true);

		SetTargetingBulletPosition (offset);

		if (CancelAttack != null && !CancelAttack.activeSelf) {
			CancelAttack.SetActive(true);
		}
	}

	public void SetTargetingBulletPosition (Vector2 pos)
	{
		Vector2 offsetDirection = pos.normalized;

		// Clamps to half the joystick width; e.g. (300, 0) on a 200-wide joystick becomes (100, 0)
		// with strength 1.
		if (pos.magnitude > ((RectTransform)joyStickChild.transform).sizeDelta.x * 0.5f) {
			pos = offsetDirection * ((RectTransform)joyStickChild.transform).sizeDelta.x * 0.5f;
		}

		targetingBullet.transform.localPosition = pos;

		float radiusPower = pos.magnitude;
		float radius = ((RectTransform)joyStickChild.transform).sizeDelta.x * 0.5f;
		radiusPower /= radius;
		BattleController._current.myRobo.SetTargetingLine (pos, index, radiusPower);
	}

	public void OnReleaseTarget (BaseEventData bed)
	{
		BattleController._current.myRobo.DisableTargetingLine (index);
        canvas.sortingOrder = 0;
	}
}
