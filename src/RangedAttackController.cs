/*
 * Attack controller used for every non-melee weapon. Attack fires through RoboControl.Shoot, which
 * reads the robo's received attack data rather than info.
 */
using UnityEngine;

public class RangedAttackController : AttackController, IAttackController
{
    public RangedAttackController(RoboControl robo) : base(robo)
    {
        this.robo = robo;
    }

    public void Attack(AttackInputData info)
    {
        robo.Shoot();
    }

    public void ToggleAttack(AttackInputData info, float interval = -1, float magnitude = -1)
    {
    }
}
