/*
 * Each frame pins the object's world y position and x rotation to inspector values and leaves the
 * other axes as they were. It also pushes offsetZ into the attached ProCamera2D's OffsetY and
 * offsetX into its OffsetX. On enable, it logs that camera's Axis.
 */
using UnityEngine;

public class CameraCustomPositionSetForScreenShoot : MonoBehaviour
{
    public float yPos, xRot, offsetZ, offsetX;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        var transform1 = transform;
        Vector3 pos = transform1.position;
        Vector3 eulerAngle = transform1.eulerAngles;
            pos.y = yPos;
            eulerAngle.x = xRot;

            transform1.position = pos;
            transform1.eulerAngles = eulerAngle;

            GetComponent<Com.LuisPedroFonseca.ProCamera2D.ProCamera2D>().OffsetY = offsetZ;
        GetComponent<Com.LuisPedroFonseca.ProCamera2D.ProCamera2D>().OffsetX = offsetX;


    }

    void OnEnable()
    {
        Debug.Log(GetComponent<Com.LuisPedroFonseca.ProCamera2D.ProCamera2D>().Axis);
    }
}
