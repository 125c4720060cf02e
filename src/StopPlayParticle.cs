using UnityEngine;

public class StopPlayParticle : MonoBehaviour
{
    public  bool isPlaying;
    
    public ParticleSystem pt;
    
    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
         
    }
    /// <summary>
    /// true passes withChildren, so child particle systems start or stop together.
    /// </summary>
    public void particlestat(bool isplay)
    {
        if (isplay)
        {
            pt.Play(true);
        }
        else
        {
            pt.Stop(true);
        }
    
    }
}
