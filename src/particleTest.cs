using UnityEngine;

public class particleTest : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public ParticleSystem pt;

    public float distance;
    public float time;
    public float speed;
    public float interval;

    int autoShootId;

    public void ShootParticle()
    {
        // Stopping first restarts an effect that is still playing.
        pt.Stop();
        pt.Play();
    }

    public void AutoShoot()
    {
        // Each callback schedules the next, so shots repeat every interval. autoShootId always
        // holds the newest pending call, and that is the one StopAutoShoot cancels.
        autoShootId = LeanTween.delayedCall(interval, () => {
            pt.Stop();
            pt.Play();
            AutoShoot();
        }).id;
    }

    public void StopAutoShoot()
    {
        LeanTween.cancel(autoShootId);
    }
}
