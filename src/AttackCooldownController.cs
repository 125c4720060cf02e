/*
 * Shows a cooldown or charge meter driven by a LeanTween value tween. StartCooldownTick sets cd to
 * cdMax for cooldown or 0 for charge, then tweens 0..cdMax over cdMax seconds. Each tween step
 * moves cd by the change since the last step. RefreshUI redraws and cancels the tween once cd
 * reaches its end. Init must run first, since it fetches the CanvasGroup that RefreshUI and
 * StartCooldownTick set.
 */
using UnityEngine;
using UnityEngine.UI;

public class AttackCooldownController : MonoBehaviour
{
	public enum CDType{
		charge, cooldown
	}

	public CDType cdType;
	public GameObject cooldown;
	public Image cooldownProgress;
	public Text txtCooldown;

	public int cdMax;
	public float cd;

	private int cdTick = 1;

	private CanvasGroup canvas;

	private LTDescr ltCd;

	/// <summary>
	/// True while cd has not reached its end: above 0 for cooldown, below cdMax for charge.
	/// </summary>
	public bool isCd{
		get{				
			if (cdType == CDType.cooldown) {
				return cd > 0;
			} else {
				return cd < cdMax;
			}
		}
	}

	private float oldVal;

	public void Init(int cdMax, int cdTick = 1){
		canvas = GetComponent<CanvasGroup> ();
		this.cdMax = cdMax;
		this.cdTick = cdTick;

		if (cdType == CDType.charge) {
			cd = 0;
			StartCooldownTick ();
		}
	}

	public void ResetCooldown(){
		if (BattleController._current.myRobo.health < 0) {
			return;
		}
		StartCooldownTick ();
	}

	public void FinishCooldown(){
		RefreshUI ();
	}

	public void ModifyCooldown(float val){
		cd = val;
		RefreshUI ();
	}

	private void StartCooldownTick(){
		oldVal = 0;

		if (cdType == CDType.cooldown) {
			cd = cdMax;
		} else {
			cd = 0;
		}

		if (ltCd != null) {
			LeanTween.cancel (gameObject);
		}

		ltCd = LeanTween.value (gameObject, UpdateCooldown, 0, cdMax, cdMax).setOnComplete(FinishCooldown);

		canvas.alpha = 1;
	}

	private void UpdateCooldown(float val){
		// Applying only the difference lets AddCooldown or ModifyCooldown shift cd mid-tween
		// without the next step overwriting it.
		float diff = val - oldVal;

		if (cdType == CDType.cooldown) {
			cd -= diff;
		} else {
			cd += diff;
		}

		RefreshUI ();
		oldVal = val;
	}

	public void AddCooldown(float val){
		cd += val;
		RefreshUI ();
		Debug.Log ("cd = " + cd);
	}

	public void RefreshUI(){
		if ((cdType == CDType.charge && cd >= cdMax) || (cdType == CDType.cooldown && cd <= 0)) {
			if(ltCd != null)
				LeanTween.cancel (ltCd.uniqueId);
		}

		if (isCd) {
			canvas.alpha = 1;
			cooldownProgress.fillAmount = cd / cdMax;
			if (cdType == CDType.charge) {
				txtCooldown.text = string.Empty + (cd / cdMax * 100).ToString ("0") + "%";
			} else {
				txtCooldown.text = string.Empty + cd.ToString ("0");
			}
		} else {
			canvas.alpha = 0;
		}
	}
}
