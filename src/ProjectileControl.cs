/*
 * Drives a pooled projectile. OnEnable prepares it from the shooter: skin, hit effect, pierce
 * flag, child projectiles, and start and end points. FixedUpdate then lerps it from startPos to
 * endPos, or toward a locked target, over life divided by GameControl.projectileSpd. When that
 * time runs out it returns to the pool, or a boomerang turns back once toward the shooter. Trigger
 * contact with a "Tembok" or enemy "Player" object disables it. Bombs ignore contacts, arc with a
 * LeanTween vertical tween, and show their hit effect when disabled. OnEnable returns early
 * without shooterControl and builds endPos from forward, so both must be assigned before the
 * object is activated.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class ProjectileControl : MonoBehaviour
{
    /// <summary>
    /// Marks a projectile whose children are sub-projectiles or trails; OnDisable and PoolThis
    /// treat those children specially.
    /// </summary>
    public bool specialProjectile;
    /// <summary>
    /// Travel distance along forward; bombs scale it by magnitude.
    /// </summary>
    public float dist;
    /// <summary>
    /// Flight time before division by GameControl.projectileSpd; bombs overwrite it on enable with
    /// maxLife * magnitude.
    /// </summary>
    public float life;
    /// <summary>
    /// Travel direction, used for endPos and for rejecting contacts behind the projectile. It need
    /// not be unit length; child projectiles get a summed vector.
    /// </summary>
    [HideInInspector]
    public Vector3 forward;
    /// <summary>
    /// Elapsed flight time, reset on every enable and on the boomerang's return leg.
    /// </summary>
    float liferem;
    /// <summary>
    /// Hit effect index for normal shots; skillImpactNo is used while the shooter is in a skill.
    /// </summary>
    public int impactNo = 6;
    public int skillImpactNo;
    /// <summary>
    /// Local rotation captured on the first enable with a shooter and restored before the object is
    /// disabled.
    /// </summary>
    Vector3 defaultRot;
    /// <summary>
    /// Shooter whose team, skin, skill state and weapon configure this projectile; OnEnable copies
    /// it to child projectiles.
    /// </summary>
    [HideInInspector]
    public RoboObjectControl shooterControl;
    public GameObject trail;

    /// <summary>
    /// piercePlayer is recomputed on each enable with a shooter, so a value set in the Inspector is
    /// replaced then.
    /// </summary>
    [Header("others")]
    public bool piercePlayer;
    public bool explodeOnImpact;
    public float explosionRadius;
    public bool boomerang;
    public float normalSize;
    public float skillSize;

    public GameObject trailOnSkill;
    public GameObject pierceTrail;

    public bool isBomb;
    public float bombHeight;
    public float magnitude;
    public float maxLife;

    AudioSource ass;
    /// <summary>
    /// Number of return legs flown; a boomerang turns back when this is 0 and is pooled once it
    /// reaches 1.
    /// </summary>
    private float returnRate;
    /// <summary>
    /// Skins indexed by the shooter's weaponSkinIdx and applied to the particle renderer.
    /// </summary>
    [Header("buat ganti skin pas gameplay")]
    public List<projectileSkin> pSkins;
    bool firstInit = true;

    /// <summary>
    /// Hit effect taken from ResourceManager on enable; it is shown on a contact or, for bombs,
    /// when disabled.
    /// </summary>
    GameObject flinchObj;

    Vector3 startPos;
    Vector3 endPos;
    /// <summary>
    /// When set, movement lerps toward this object's current position instead of endPos; the
    /// boomerang's return leg uses it to follow the shooter.
    /// </summary>
    GameObject lockedTarget;

    void Awake()
    {
        ass = GetComponent<AudioSource>();
    }

    void FixedUpdate()
    {
        ProjectileMovement();
    }

    public void ProjectileMovement()
    {
        if(gameObject.activeSelf)
        {    
            // Flight runs for life / projectileSpd seconds. For example, life 1 and projectileSpd
            // 2 give 0.5 s, and at liferem 0.25 the lerp factor is 0.5, halfway. The factor is
            // rounded to three decimals.
            if(liferem < life/GameControl.projectileSpd)
            {
                Vector3 newPos;
                if(lockedTarget == null)
                {
                    newPos = Vector3.Lerp(startPos, endPos, (float)Math.Round((liferem / 
                    (life/GameControl.projectileSpd)), 3));
                } else {
                    newPos = Vector3.Lerp(startPos, lockedTarget.transform.position, (float)Math.Round((liferem / 
                    (life/GameControl.projectileSpd)), 3));
                }
                // Bombs do not react to triggers, so their ground path is clamped by a grid line
                // trace instead.
                if(isBomb)
                {
                    var colStat = Grid.LineTraceToTarget(
                        Grid.GetGridIndex(new Vector2(transform.position.x, transform.position.z)), 
                        Grid.GetGridIndex(new Vector2(newPos.x, newPos.z)), true);
                    
                    if(colStat.isCollide)
                    {
                        newPos = new Vector3(colStat.newpos.x, 0, colStat.newpos.y);
                    }
                }
                transform.position = newPos;

                
                // Time advances after the move, so the first tick places the projectile exactly at
                // startPos.
                liferem += Time.fixedDeltaTime;
            } else {
                // When time is up, a normal projectile is reset and returned to the pool, and a
                // boomerang starts or finishes its return.
                if(!boomerang)
                {
                    transform.localEulerAngles = defaultRot;
                    gameObject.SetActive(false);
                    PoolThis();
                } else {
                    Boomerang();
                }
            }
        }
    }

    /// <summary>
    /// On the first call the old endPos becomes the start, the shooter becomes the locked target
    /// and the timer restarts. The next call, after the return leg, pools the projectile. The
    /// movement call at the end runs the first return step in the same tick.
    /// </summary>
    public void Boomerang()
    {
        if(returnRate >= 1)
        {
            transform.localEulerAngles = defaultRot;
            gameObject.SetActive(false);
            PoolThis();
            return;
        }
        
        startPos = endPos;
        endPos = shooterControl.transform.position;
        lockedTarget = shooterControl.gameObject;
        liferem = 0f;
        returnRate += 1;
        ProjectileMovement();
    }

    private void OnTriggerEnter(Collider collision)
    {
        // Bombs end only by their timer, so trigger contacts are ignored.
        if(isBomb)
        {
            return;
        }
        if (collision.gameObject.tag == "Tembok" || collision.gameObject.tag == "Player")
        {
            if(collision.gameObject.tag == "Player")
            {
                var robo = collision.gameObject.GetComponent<RoboObjectControl>().roboCtrl;
                // Contacts with the shooter itself or with its teammates are ignored.
                if(robo == shooterControl.roboCtrl || robo.teamIdx == shooterControl.roboCtrl.teamIdx)
                {
                    return;
                }
            }

            Vector3 impactPoint = collision.ClosestPointOnBounds(transform.position);
            Vector3 diff = impactPoint - transform.position;
            // A contact is ignored only when the impact point is behind the projectile on both
            // axes. For example, with forward (1,0,1), a diff of (-0.2,0,-0.3) is ignored, while
            // (0.3,0,-0.1) counts because x agrees.
            if(Math.Sign(diff.x) != Math.Sign(forward.x) && Math.Sign(diff.z) != Math.Sign(forward.z))
            {
                return;
            }

            //ngenerate flinch
            if (flinchObj != null)
            {
                // The hit effect is parented to the object that was hit so it moves with it, and
                // it starts at the projectile's position.
                flinchObj.transform.parent = collision.gameObject.transform;
                flinchObj.transform.position = transform.position;
                flinchObj.SetActive(true);
            }
            
            // Walls stop every non-bomb projectile. Players do not stop piercing or boomerang
            // projectiles, although the hit effect above is still shown.
            if (collision.gameObject.tag != "Tembok")
            {
                if(piercePlayer || boomerang)
                {
                    return;
                }
            }

            transform.localEulerAngles = defaultRot;
            GetComponent<ParticleSystem>().Stop();
            // Deactivation runs OnDisable, which hides the trails and, for special projectiles,
            // the children.
            gameObject.SetActive(false);

            if(GameControl.client.isDebug)
            {
                foreach(GameObject g in BattleController._current.projectileDebug)
                {
                    if(g.activeInHierarchy)
                    {
                        g.SetActive(false);
                    }
                }
            }

            // A boomerang reaches this point only after hitting a wall, because player contacts
            // returned earlier; it is disabled without going through PoolThis.
            if(!boomerang)
            {
                PoolThis();
            }
        }
    }

    void OnEnable()
    {
        // Without a shooter nothing is set up, not even defaultRot or the start and end points.
        if(shooterControl == null)
        {
            return;
        }

        if(pSkins.Count > 0 && shooterControl != null)
        {
            GetComponent<ParticleSystemRenderer>().mesh = pSkins[shooterControl.roboCtrl.weaponSkinIdx].mesh;
            GetComponent<ParticleSystemRenderer>().material = pSkins[shooterControl.roboCtrl.weaponSkinIdx].material;
        }
        
        Debug.Log("NOMOR "+(shooterControl.roboCtrl.isSkill ? skillImpactNo : impactNo));
        // The hit effect index depends on whether the shooter is in a skill when the projectile is
        // enabled.
        if(shooterControl.roboCtrl.isSkill)
        {
            flinchObj = ResourceManager._current.GetHitEffect(skillImpactNo);
        } else {
            flinchObj = ResourceManager._current.GetHitEffect(impactNo);
        }

        if(boomerang)
        {
            returnRate = 0f;
        }

        if(ass != null)
        {
            ass.mute = !SaveData._current.sfx;
        }

        // defaultRot is taken once, on the first enable with a shooter, so later resets return to
        // that rotation.
        if(firstInit)
        {
            defaultRot = transform.localEulerAngles;
            firstInit = !firstInit;
        }

        // Children receive the shooter before SetActive because activation runs their OnEnable at
        // once, and that OnEnable needs shooterControl.
        for(int i = 0; i < transform.childCount; i++)
        {
            if(transform.GetChild(i).GetComponent<ProjectileControl>() != null)
            {
                transform.GetChild(i).GetComponent<ProjectileControl>().shooterControl = shooterControl;
            }
            transform.GetChild(i).gameObject.SetActive(true);
        }

        // A child projectile resets its local pose and derives forward from the parent's forward
        // plus a unit vector at the combined yaw. For example, parent yaw 0 and local yaw 30 add
        // (0.5, 0, 0.86603) to the parent's (0,0,1), giving (0.5, 0, 1.86603). Because the result
        // is not normalised, it reaches farther than dist.
        if(transform.root != transform)
        {
            if(transform.parent.GetComponent<ProjectileControl>() != null)
            {
                transform.localEulerAngles = defaultRot;
                transform.localPosition = Vector3.zero;
                forward = transform.parent.GetComponent<ProjectileControl>().forward + new Vector3(
                    (float)Math.Round(Mathf.Sin((transform.parent.eulerAngles.y + transform.localEulerAngles.y) * Mathf.Deg2Rad), 5), 0, 
                    (float)Math.Round(Mathf.Cos((transform.parent.eulerAngles.y + transform.localEulerAngles.y) * Mathf.Deg2Rad), 5));
            }
        }

        if(shooterControl != null)
        {
            if(trailOnSkill != null)
            {
                trailOnSkill.SetActive(shooterControl.roboCtrl.isSkill);
            }

            // The pierce trail shows when either the weapon's active skill or the weapon itself
            // has the pierce subtype.
            if(pierceTrail != null)
            {
                pierceTrail.SetActive(WeaponList.weaponData.weapons[shooterControl.roboCtrl.weaponIdx].activeskill.subtype == SkillSubType.pierce || WeaponList.weaponData.weapons[shooterControl.roboCtrl.weaponIdx].subtype == SkillSubType.pierce);
            }

            // && binds tighter than ||, so this reads (in a skill and the skill pierces) or the
            // weapon itself pierces.
            piercePlayer = shooterControl.roboCtrl.isSkill && WeaponList.weaponData.weapons[shooterControl.roboCtrl.weaponIdx].activeskill.subtype == SkillSubType.pierce || WeaponList.weaponData.weapons[shooterControl.roboCtrl.weaponIdx].subtype == SkillSubType.pierce;
        }
        
        // Start and end are reset on every enable, so a pooled projectile never continues an old
        // path.
        startPos = transform.position;
        endPos = transform.position + forward * dist;
        lockedTarget = null;
        liferem = 0;
        
        // LeanTween.cancel clears tweens left from earlier use of this pooled object. For bombs,
        // life = maxLife * magnitude and the range is dist * magnitude. The rise takes half of 95%
        // of the flight time and ping-pongs back, then the last 5% drops y to 0. For example, life
        // 0.5 and projectileSpd 1 give 0.2375 s up, 0.2375 s down and 0.025 s drop.
        if(isBomb)
        {
            LeanTween.cancel(gameObject);
            life = maxLife*magnitude;
            endPos = transform.position + forward * (dist*magnitude);
            LeanTween.moveY(gameObject, startPos.y+(bombHeight*magnitude*1.2f), life/GameControl.projectileSpd*95/100/2)
                .setLoopPingPong(1)
                .setEaseOutQuad().setOnComplete(()=>{
                    LeanTween.moveY(gameObject, 0, life/GameControl.projectileSpd*5/100);
                });
        }
    }
    void OnDisable()
    {
        if(trailOnSkill != null)
        {
            trailOnSkill.SetActive(false);
        }

        if(pierceTrail != null)
        {
            pierceTrail.SetActive(false);
        }

        // A bomb shows its hit effect where it lands, unparented, whenever it is disabled.
        if(isBomb && flinchObj != null)
        {
            flinchObj.transform.parent = null;
            flinchObj.transform.position = transform.position;
            flinchObj.SetActive(true);
        }

        if(!specialProjectile)
        {
            return;
        }

        // For special projectiles, the children of each child projectile go back to
        // ResourceManager's trailPool, trails are cleared, and every direct child is deactivated.
        for(int i = 0; i < transform.childCount; i++)
        {
            if(transform.GetChild(i).GetComponent<ProjectileControl>() != null)
            {
                foreach(Transform item in transform.GetChild(i).transform)
                {
                    item.gameObject.SetActive(false);
                    item.SetParent(ResourceManager._current.trailPool);
                }
            }

            if(transform.GetChild(i).GetComponent<TrailRenderer>() != null)
            {
                transform.GetChild(i).GetComponent<TrailRenderer>().Clear();
            }
            transform.GetChild(i).gameObject.SetActive(false);
        }
    }

    void PoolThis()
    {
        // Normal projectiles let their trail fade out through Die and drop the reference.
        if(!specialProjectile) {
            if(trail != null)
            {
                trail.GetComponent<ProjectileTrailControl>().Die();
                trail = null;
            }
        } else {
            // Objects whose name contains "Spread" read their first three children, so they need
            // at least three children carrying ProjectileControl.
            if(name.Contains("Spread"))
            {
                for(int i = 0; i < 3; i++)
                {
                    var t = transform.GetChild(i).GetComponent<ProjectileControl>().trail;
                    if(t != null)
                    {
                        t.GetComponent<ProjectileTrailControl>().Die();
                        t = null;
                    }
                }
            }
        }
        ResourceManager._current.pooler.PoolObject(gameObject);
    }
}

/// <summary>
/// Mesh and material pair for one weapon skin, applied to the projectile's particle renderer.
/// </summary>
[Serializable]
public class projectileSkin
{
    public Mesh mesh;
    public Material material;
}
