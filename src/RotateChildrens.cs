using UnityEngine;

/// <summary>
/// Runs in edit mode so Rotate can be used on placed wall pieces in the editor.
/// </summary>
[ExecuteInEditMode]
public class RotateChildrens : MonoBehaviour
{
    public Vector3 rotateAgainst = new Vector3(0, 1, 0);
    public float randomRange = 360;

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void Rotate()
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            // Adds to each child's current angle, so calling it again keeps turning the children
            // further.
            transform.GetChild(i).localEulerAngles = transform.GetChild(i).localEulerAngles + (rotateAgainst * Random.Range(0, randomRange));
        }
    }
}
