/*
 * Attack controller that RoboControl creates for melee weapons; its inherited useDir decides
 * between sweep and circle targeting.
 */
using UnityEngine;

public class MeleeAttackControl : AttackController, IAttackController
{
    public MeleeAttackControl(RoboControl robo) : base(robo)
    {
        this.robo = robo;
        
    }

    public void Attack(AttackInputData info)
    {
    }

    public void ToggleAttack(AttackInputData info, float interval = -1, float magnitude = -1)
    {
    }
}
