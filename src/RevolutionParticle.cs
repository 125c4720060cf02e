/*
 * Spins the object about y at rotateSpeed degrees per second, with fixed x and z angles, in local
 * or world space, also in edit mode. The y angle restarts at 0 on each enable and is wrapped back
 * by 360 once it reaches 360.
 */
using UnityEngine;

[ExecuteInEditMode]
public class RevolutionParticle : MonoBehaviour {

    public float rotateSpeed = 200.0f;
    public float tempRotationX = -5f;
    public float tempRotationY = 0f;
    public float tempRotationZ = 0f;
    public bool isLocalRotation = true;

	// Use this for initialization
	void OnEnable () {
        tempRotationY = 0f;
        float startRotation = this.transform.localEulerAngles.y;
        startRotation = 0;
	}

    // Update is called once per frame
    void Update () {
        tempRotationY += rotateSpeed * Time.deltaTime;

        if (isLocalRotation) {
            transform.localRotation = Quaternion.Euler(tempRotationX, tempRotationY, tempRotationZ);
        }
        else {
            transform.rotation = Quaternion.Euler(tempRotationX, tempRotationY, tempRotationZ);
        }
        if (tempRotationY >= 360)
            tempRotationY = tempRotationY - 360;
    }
}
