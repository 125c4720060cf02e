/*
 * Visual trail that follows a projectile. On enable it copies the parent's position and rotation
 * and restarts its misc particles 0.05 s later. When needRotation is set, it also turns its facing
 * particles to its yaw, shifted by offset for the left or right side of a spread. Update keeps it
 * on the parent. Die detaches it from the parent, stops the particles, and after dyingTime clears
 * the trails and deactivates it.
 */
using System.Collections.Generic;
using UnityEngine;

public class ProjectileTrailControl : MonoBehaviour
{
    public List<ParticleSystem> facingParticleSystem;
    public bool isSpreadLeft;
    public bool isSpreadRight;
    public List<TrailRenderer> trails;
    public List<TrailMove> lightningTrails;
    public GameObject parentProjectile;
    public float dyingTime;
    public bool needRotation;
    public float offset;
    public List<ParticleSystem> MiscParticle;

    void Start()
    {
        
    }

    void OnEnable()
    {
        // Misc particles are stopped first, so they start again only through the delayed Play once
        // the trail sits at the parent's position.
        foreach(var ps in MiscParticle)
        {
            ps.Stop();
        }
        
        if(parentProjectile != null)
        {
            transform.rotation = parentProjectile.transform.rotation;
            transform.position = parentProjectile.transform.position;
            LeanTween.delayedCall(0.05f, ()=>{
                foreach(var ps in MiscParticle)
                {
                    ps.Play();
                }
            });
        }

        if(needRotation)
        foreach(var ps in facingParticleSystem)
        {
            ParticleSystem.MainModule main = ps.main;
            // Left is checked before right. For example, yaw 90 with offset 15 and isSpreadLeft
            // gives 105 degrees, stored in radians.
            main.startRotationY = (transform.eulerAngles.y+(isSpreadLeft ? offset : isSpreadRight ? -offset : 0)) * Mathf.Deg2Rad;
        }
    }

    void Update()
    {
        if(parentProjectile != null)
        {
            transform.position = parentProjectile.transform.position;
        }
    }

    public void Die()
    {
        // Clearing parentProjectile stops Update from following, so the trail stays where the
        // projectile was.
        parentProjectile = null;
        foreach(var ps in MiscParticle)
        {
            ps.Stop();
        }
        // The object stays visible for dyingTime before its trail points are cleared and it is
        // deactivated.
        LeanTween.delayedCall(dyingTime, ()=>{
            foreach(var t in trails)
            {
                t.Clear();
            }
            gameObject.SetActive(false);
        });
    }
}
