/*
 * Caches the attached ParticleSystem on enable and logs the name of whatever its particles collide
 * with.
 */
using UnityEngine;

public class ParticleTriger : MonoBehaviour
{
    void OnEnable()
    {
        ps = GetComponent<ParticleSystem>();
    }
    void OnParticleCollision(GameObject other)
    {
        Debug.Log("HIT! " + other.name);
    }
    public ParticleSystem ps;

}
