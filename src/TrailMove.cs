/*
 * Moves a trail's local x according to its type: straight leaves it alone, bounce sweeps it
 * between min and max, and lightning jumps it to a random x every lightningDelay seconds through a
 * self-restarting coroutine. The trail time is set on enable and the trail points are cleared on
 * disable.
 */
using System.Collections;
using UnityEngine;

public class TrailMove : MonoBehaviour
{
    [Header("General")]
    public float min;
    public float max;
    TrailRenderer tr;
    public float trailTime;
    public TrailType type;
    float xPos;
    [Header("Bouncing Attribute")]
    public bool isReverse;
    public float speed;
    /// <summary>
    /// Seconds between jumps for lightning trails.
    /// </summary>
    [Header("Lightning Attribute")]
    public float lightningDelay;

    void OnEnable()
    {
        switch(type)
        {
            case TrailType.straight: break;
            case TrailType.bounce: break;
            case TrailType.lightning:
                // Started on every enable because coroutines stop when the object is deactivated.
                StartCoroutine(LighningTrail());
            break;
        }

        tr = gameObject.GetComponent<TrailRenderer>();
        tr.time = 0;
        tr.time = trailTime;

    }

    void OnDisable()
    {
        tr.Clear();
    }

    // Update is called once per frame
    void Update()
    {
        switch(type)
        {
            case TrailType.straight: break;
            case TrailType.bounce: 
                // isReverse picks which end the sweep starts from. xPos grows by speed *
                // deltaTime, and after 1.1 min and max swap and xPos restarts, so the next sweep
                // runs back. Lerp clamps at 1, so the end is held briefly; for example, speed 2
                // gives 0.55 s per sweep with the last 0.05 s held.
                if(isReverse)
                {
                    transform.localPosition = new Vector3(Mathf.Lerp(min, max, xPos), transform.localPosition.y, transform.localPosition.z);
                }
                else if(!isReverse)
                {
                    transform.localPosition = new Vector3(Mathf.Lerp(max, min, xPos), transform.localPosition.y, transform.localPosition.z);
                }
                xPos += speed*Time.deltaTime;
                if(xPos > 1.1f)
                {
                    float temp = max;
                    max = min;
                    min = temp;
                    xPos = 0;
                }
            break;
            case TrailType.lightning:
            break;
        }
    }

    IEnumerator LighningTrail()
    {
        yield return new WaitForSeconds(lightningDelay);
        // For lightning, xPos holds an absolute local x between min and max rather than a lerp
        // factor.
        xPos = Random.Range(min, max);
        transform.localPosition = new Vector3(xPos, transform.localPosition.y, transform.localPosition.z);
        // Each run starts the next one, and StopTrail ends the chain by stopping all coroutines.
        StartCoroutine(LighningTrail());
    }

    public void StopTrail()
    {
        StopAllCoroutines();
    }

    public enum TrailType{
        straight,
        bounce,
        lightning
    }
}
