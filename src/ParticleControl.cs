/*
 * Plays a particle effect, with optional sound, each time its object is enabled. After duration
 * seconds, unless keepAlive is set, it stops the effect and two seconds later returns the object
 * to the pool or deactivates it. With isStay the effect detaches from its parent while playing and
 * is put back at zero local position and rotation when stopped.
 */
using UnityEngine;

public class ParticleControl : MonoBehaviour {
	public bool keepAlive;
	public bool customDuration;
	public float duration;
	private float startTime;
	private bool isStarted;
	public bool debugSelf;
	public bool isnotPooled;
	public bool isStay;
	public Transform parent;
	public ParticleSystem endPs;

	public ParticleSystem ps;
	AudioSource ass;

	// Use this for initialization
	void Awake(){
		ass = GetComponent<AudioSource> ();
		ps = GetComponent<ParticleSystem> ();
		if (!customDuration) {
			// Without customDuration, the length comes from the particle system's own main
			// duration.
			duration = ps.main.duration;
		}
		if (isStay) {
			parent = transform.parent;
		}
	}

	void OnEnable(){
		if (debugSelf) {
			Debug.Log ("aktifs");
		}
		isStarted = true;
		startTime = Time.time;
		if (ass != null) {
			ass.mute = !SaveData._current.sfx;
		}
		ps.Play (true);
		if (isStay) {
			transform.SetParent (null);
		}
		if (GetComponent<AudioSource> () != null) {
			GetComponent<AudioSource> ().mute = !SaveData._current.sfx;
			GetComponent<AudioSource> ().Play ();
		}
	}

	// Update is called once per frame
	void Update () {
		if(!isStarted){
			return;
		}
		if (Time.time - startTime >= duration && !keepAlive) {
			StopParticle ();
		}
	}

	public void StopParticle(){
		isStarted = false;
		if (ps != null) {
			ps.Stop (true);
		}
		if (GetComponent<AudioSource> () != null) {
			if (GetComponent<AudioSource> ().loop) {
				GetComponent<AudioSource> ().Stop ();
			}
		}
		if (endPs != null) {
			endPs.gameObject.SetActive (true);
		}

		// The two-second delay lets particles already emitted finish before the object is pooled
		// or hidden. The reparenting below happens at once.
		LeanTween.delayedCall (2f, delegate {
			if(!isnotPooled){
				ResourceManager._current.pooler.PoolObject(gameObject);
			}else{
				gameObject.SetActive(false);
			}

		});
		if (isStay) {
			transform.SetParent (parent);
			transform.localPosition = Vector3.zero;
			transform.localEulerAngles = Vector3.zero;
		}
		if (debugSelf) {
			Debug.Log ("pooled");
		}
	}
}
