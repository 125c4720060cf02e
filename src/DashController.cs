/*
 * Moves a robo in a straight line for a set time, one step per physics interval. Each step is
 * scheduled with LeanTween delayed calls, not from an Update loop. StartDash sets the owner's
 * isDash flag, derives a speed multiplier from the distance and duration, and starts the recursive
 * UpdatePosition. UpdatePosition clamps each step against walls through the grid and, when time
 * runs out or a wall is hit, calls EndDash to clear the flag, stop the trail effects and reset the
 * speed. The owner's isDash flag is the shared state that makes StartDash refuse a second dash
 * while one is running.
 */
using System;
using UnityEngine;

public class DashController
{
    protected RoboControl owner;
    /// <summary>
    /// Duration of the whole dash in seconds; UpdatePosition ends the dash once its accumulated
    /// time reaches this value.
    /// </summary>
    protected float baseTime;
    protected bool ignoreCollision;
    protected OnDashEndDelegate onDashEnd;
    private float timer;

    public DashController(RoboControl owner, bool ignoreCollision = false, float time = -1)
    {
        this.owner = owner;
        this.ignoreCollision = ignoreCollision;
        // A time of -1 selects the game-wide default dash duration.
        if (time == -1)
        {
            baseTime = GameControl.dashDuration;
        } else {
            baseTime = time;
        }
    }

    public void StartDash(Vector2 dir, float distance = -1)
    {
        // Nothing happens for a robo with no health or one already dashing. isDash is cleared by
        // EndDash, or by RoboControl's check for a dash that has stopped moving.
        if(owner.isDestroyed || owner.isDash)
        {
            return;
        }

        // A distance of -1 selects the game-wide default dash distance.
        if(distance == -1)
        {
            distance = GameControl.defaultDashDistance;
        }

        // While the collider is a trigger the robo passes through physics bodies; EndDash turns
        // this back off.
        if(ignoreCollision) {
            owner.roboObj.GetComponent<Collider>().isTrigger = true;
        }

        owner.isDash = true;
        // The speed multiplier is taken relative to the robo's base speed. For example, 20 units
        // over 0.5 s gives initSpeed 40; with a base speed of 10, speedMult is 4. Each step then
        // moves speed * fixedDeltaTime * speedMult * movementSpd, which covers the full distance
        // in baseTime when movementSpd is 1.
        var initSpeed = distance/baseTime;
        var speedMult = (initSpeed/RoboList.GetRobo(owner.code).speed);
        // Skill dashes skip the dash particle effect and the isDash animator flag.
        if(!owner.isSkill)
        {
            owner.roboObj.StartDashEffect();
            owner.animator.SetBool("isDash", true);
        }
        
        Vector3 newDir;
        // With no input direction the dash follows the model's current facing.
        if(dir == Vector2.zero)
        {
            newDir = owner.roboObj.transform.forward.normalized;
        } else {
            newDir = new Vector3(dir.x, 0, dir.y);
        }
        
        UpdatePosition(newDir, speedMult);
    }

    /// <summary>
    /// Elapsed time and the step count are passed through the recursion as arguments. The timer
    /// parameter hides the field of the same name, which only EndDash writes.
    /// </summary>
    void UpdatePosition(Vector3 dir, float speedMult, float timer = 0, int updTime = 0)
    {
        updTime++;
        timer += Time.fixedDeltaTime;
        Vector3 position = owner.transform.position;
        float moveRate = RoboList.GetRobo(owner.code).speed * Time.fixedDeltaTime * speedMult * GameControl.movementSpd;
        CollisionStat colStat = new CollisionStat(){
            isCollide = false,
        };

        position += dir*moveRate;
        // Only on the final step: if the landing cell is a wall, CheckCollisionJump moves the
        // position out so the dash does not end inside it.
        if(timer >= baseTime)
        {
            var newGridIndex = Grid.GetGridIndex(new Vector2(position.x, position.z));
            if(WallAndBush.IsWall(newGridIndex))
            {
                CollisionStat landingCollision = TembokUtil.CheckCollisionJump(new Vector2(position.x, position.z), RoboList.GetRobo(owner.code).collider, newGridIndex);
                if(landingCollision.isCollide)
                {
                    position = new Vector3(landingCollision.newpos.x, position.y, landingCollision.newpos.y);
                }
            }
        }
        
        // Traces from the current cell to the target cell. On a hit the returned point replaces
        // the target, and the check further down then ends the dash.
        colStat = Grid.LineTraceToTarget(Grid.GetGridIndex(
            new Vector2(owner.transform.position.x, owner.transform.position.z)), 
            Grid.GetGridIndex(new Vector2(position.x, position.z)), ignoreCollision);
        if(colStat.isCollide)
        {
            position = new Vector3(colStat.newpos.x, 0, colStat.newpos.y);
        }

        //floating point cuy
        position = new Vector3((float)Math.Round(position.x, 3), 0, (float)Math.Round(position.z, 3));
        // moveRange is updated together with the transform because RoboMovement restarts each step
        // from moveRange; walking then continues from where the dash stopped.
        owner.transform.position = position;
        owner.moveRange = position;
        
        if(timer < baseTime && !colStat.isCollide)
        {
            // The next step runs one fixed delta later through LeanTween, carrying the direction,
            // multiplier and elapsed time forward.
            LeanTween.delayedCall(Time.fixedDeltaTime, ()=>{
                UpdatePosition(dir, speedMult, timer, updTime);
            });
        } else {
            EndDash();
        }
    }

    public void EndDash()
    {
        owner.isDash = false;
        if(ignoreCollision) {
            owner.roboObj.GetComponent<Collider>().isTrigger = false;
        }
        // Stops every playing particle system under the model's dash effect.
        foreach (Transform traileffect in owner.roboObj.dashEffect.transform)
        {
            if(traileffect.GetComponent<ParticleSystem>().isPlaying)
            {
                traileffect.GetComponent<ParticleSystem>().Stop();
            }
        }

        owner.animator.SetBool("isDash", false);
        // Returns to the normal multiplier, which in RoboControl also turns the step effect back
        // on and zeroes the trail emission.
        owner.SetSpeedMultiplier(GameControl.speedNormalMultiplier);
        timer = 0;
    }

    protected delegate void OnDashEndDelegate();
}
