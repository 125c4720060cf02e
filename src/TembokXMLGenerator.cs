using UnityEngine;

public class TembokXMLGenerator : MonoBehaviour
{
    /// <summary>
    /// Name only; no behaviour is attached here.
    /// </summary>
    public string xmlName;
    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
