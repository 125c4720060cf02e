/*
 * Wraps one special skill. The constructor picks an inner attack controller from the SkillType,
 * and Attack forwards input to it, or to ToggleAttack when the skill was built in toggle mode.
 */
using UnityEngine;
using UnityEngine.UI;

public class SpecialAttackControl : AttackController, IAttackController {
	string specialName;
	public Image gaugeFill;
	public Image sprite;
	public Button btn;
	public IAttackController attack;

	bool isToggle;

	public SpecialAttackControl(RoboControl robo, string name, SkillType type, bool isToggle = false, int index = -1) : base(robo){
		specialName = name;
		this.isToggle = isToggle;
		// Melee and area share the melee controller, with the inherited useDir true only for
		// melee; any type not listed leaves attack null.
		switch (type) {
			case SkillType.melee:
			case SkillType.area:
				attack = new MeleeAttackControl (robo);
				useDir = (type == SkillType.melee ? true : false);
				break;
			case SkillType.range:
			case SkillType.bomb:
			case SkillType.boomerang:
				attack = new RangedAttackController (robo);
				useDir = true;
				break;
			case SkillType.dashattack:
			case SkillType.jumpattack:
				// The jump flag is true only for jumpattack, and index is passed on unchanged.
				attack = new DashAttackController (robo, (type == SkillType.jumpattack), -1f, index);
				useDir = true;
				break;
			default:
				break;
		}
	}

	void Start () {

	}

	public void Attack(AttackInputData info) {
		if(isToggle) {
			ToggleAttack(info);
		} else {
			if(attack != null) attack.Attack(info);
		}
	}

	public void ToggleAttack(AttackInputData info, float interval = -1f, float duration = -1f) {
		attack.ToggleAttack(info, duration);
	}
}
