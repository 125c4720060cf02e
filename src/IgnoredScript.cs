/*
 * On start, makes six copies of tester under container, spreading them horizontally by column.
 * Each copy gets its anchors, pivot and anchored x set to one shared 0–1 fraction.
 */
using UnityEngine;

public class IgnoredScript : MonoBehaviour
{
    public GameObject tester;
    public RectTransform container;
    public int yCount;
    // Start is called before the first frame update
    void Start()
    {
        for(int i=0;i<6;i++){
            var copyRect = Instantiate(tester,container.transform).GetComponent<RectTransform>();

            // i % yCount picks the column, and dividing by yCount-1 maps columns onto 0 to 1. For
            // example, with yCount 3 and i 4, the copy gets 1/2 = 0.5 and sits at the horizontal
            // middle.
            float xPos = (((float)i % yCount) / (yCount-1f));
            Debug.Log((i%yCount) + " CEK");
            copyRect.anchorMax = new Vector2(xPos, copyRect.anchorMax.y);
            copyRect.anchorMin = new Vector2(xPos, copyRect.anchorMin.y);
            copyRect.pivot = new Vector2(xPos, 1f);
            copyRect.anchoredPosition = new Vector2(xPos, copyRect.anchoredPosition.y);
        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
