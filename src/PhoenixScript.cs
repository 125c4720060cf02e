using UnityEngine;

public class PhoenixScript : MonoBehaviour {

	/// <summary>
	/// Units per second, since movement is scaled by deltaTime.
	/// </summary>
	public float speed;

	// Use this for initialization
	void Start () {
		
	}

    private void OnEnable()
    {
        // Deactivate runs two seconds after each enable; renaming it silently breaks this.
        Invoke("Deactivate", 2);
    }

    // Update is called once per frame
    void Update () {
        transform.Translate(Vector3.forward * Time.deltaTime * speed);

    }

    void Deactivate()
    {
        gameObject.SetActive(false);
    }
}
