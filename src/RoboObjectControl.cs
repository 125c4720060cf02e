/*
 * Holds the scene references for one robot model (body parts, weapons, effects, animator override)
 * and exposes small methods that play effects and animations on them. Start links it to the
 * RoboControl on the parent transform, which AnimateWeapon later asks for the current weapon
 * index.
 */
using UnityEngine;

public class RoboObjectControl : MonoBehaviour {
	public GameObject[] projectile;
	public GameObject[] trails;
	public GameObject[] weapon;

	[Header("body parts")]
	public GameObject waist;
	public GameObject head;
	public Transform lefthand;
	public Transform rightHand;
	public AccessoryControl Acc;
	public Vector3 waistExtraTurn;

	[Space]
	public Vector3[] pucukPos;
	public RoboControl roboCtrl;
	public float speed;
	public SkinnedMeshRenderer meshRenderer;
	public SkinnedMeshRenderer hairRenderer;
	public Transform weaponSlot;
	public Transform mWeaponSlot;

	[Header("FX")]
	public GameObject speedEffect;
	public ParticleSystem stepEffect;
	public ParticleSystem psTrail;
	public ParticleSystem psSparkle;
	public GameObject dashEffect;
	public GameObject slashFx;
	public GameObject slashFxContainer;
	public GameObject charSkillFx;
	public GameObject wpSkillFx;

	[Header("Alt Anims")]
	public AltAnimator characterSkill;
	public AnimatorOverrideController animOverride;

	void Awake(){

	}

	void Start () {
		// Requires the parent object to carry a RoboControl.
		roboCtrl = transform.parent.GetComponent<RoboControl>();
		if(dashEffect == null){
			// With no dash effect assigned, the default prefab is spawned as a child 4.5 units up
			// in local space.
			dashEffect = GameObject.Instantiate(ResourceManager._current.defaultDashEffect,transform);
			dashEffect.transform.localPosition = new Vector3(0,4.5f,0);
		}
	}


	[Beebyte.Obfuscator.SkipRename]
	void Attack() {

	}
	
	[Beebyte.Obfuscator.SkipRename]
	public void AttackDone() {

	}
	
	[Beebyte.Obfuscator.SkipRename]
	public void AnimateWeapon() {
		// The index from GetCurrProj picks the weapon object, and a weapon without an Animator is
		// skipped.
		if(weapon[roboCtrl.GetCurrProj()].GetComponent<Animator>() != null) {
			weapon[roboCtrl.GetCurrProj()].GetComponent<Animator>().SetTrigger("attack");	
		}
	}

	[Beebyte.Obfuscator.SkipRename]
	public void WinLoseAnim(bool winState){
		// Half a second later winState becomes 2 for a win and 1 for a loss.
		LeanTween.delayedCall(0.5f, () =>{
			GetComponent<Animator>().SetFloat("winState",winState? 2:1);
		});
	}

	[Beebyte.Obfuscator.SkipRename]
	public void StartDashEffect(){
		foreach(Transform trans in dashEffect.transform){
			// Stopping first makes Play restart a system that is still running; every child must
			// carry a ParticleSystem.
			if(trans.GetComponent<ParticleSystem>().isPlaying){
				trans.GetComponent<ParticleSystem>().Stop();
			}
			trans.GetComponent<ParticleSystem>().Play();
		}
	}

	[Beebyte.Obfuscator.SkipRename]
	public void ToggleSlashFX(int isOn){
		// Only the value 1 turns the effect on; any other value turns it off.
		slashFx.SetActive(isOn == 1);
	}
	[Beebyte.Obfuscator.SkipRename]
	public void ToggleCharSkillFX(int isOn){
		if(charSkillFx != null){
			charSkillFx.SetActive(isOn == 1);
		}
	}
	[Beebyte.Obfuscator.SkipRename]
	public void ToggleWeaponSkillFX(int isOn){
		if(wpSkillFx != null){
			wpSkillFx.SetActive(isOn == 1);
		}
	}
}
