/*
 * Turns an attack input into a dash. The constructor reads the distance and lifetime of one attack
 * index from the owner and converts the lifetime from milliseconds to seconds. Attack then scales
 * both by the input magnitude and hands off to the inherited StartDash movement.
 */
using UnityEngine;
using UnityEngine.AI;

public class DashAttackController : DashController, IAttackController
{
    float maxDistance;
    float maxTime;

    public DashAttackController(RoboControl owner, bool ignoreCollision = false, float time = -1f, int index = -1) : base(owner, ignoreCollision, time)
    {
        maxDistance = owner.GetAtkDistance(index);
        // maxTime keeps the full duration so that each Attack can rescale baseTime from it.
        // Dividing by 1000 turns the stored milliseconds into seconds, e.g. 600 gives 0.6.
        maxTime = baseTime = owner.GetProjectileLife(index)/1000f;
        Debug.Log(maxDistance+" "+baseTime);
        onDashEnd += EndDashAttack;
    }

    public void Attack(AttackInputData info)
    {
        // A magnitude of -1 means none was given, so the attack uses the full distance and time.
        if(info.mag == -1)
        {
            info.mag = 1;
        }
        Vector3 newDir = new Vector3(info.dir.x, 0, info.dir.y);
        Vector3 targetPoint = owner.transform.position + newDir * info.mag * maxDistance;
        // Each attack scales the full time, as its distance scales the full distance.
        baseTime = maxTime * info.mag;

        if(owner.isMaster)
        Debug.Log("Dash Attack marimo "+baseTime+" "+maxDistance+" "+info.mag+" "+ignoreCollision);
        // Distance and time are scaled by the same factor, so the dash speed stays the same. For
        // example, maxDistance 20, maxTime 0.6 and mag 0.5 give a 10 unit dash over 0.3 s, which
        // is the same speed as the full 20 units over 0.6 s.
        StartDash(info.dir, info.mag*maxDistance);
    }

    public void ToggleAttack(AttackInputData info, float interval = -1, float duration = -1)
    {
    }

    public void EndDashAttack()
    {
        return;
    }
}
