/*
 * Panel accordion: selecting a picker tweens it to 900 units tall and the others to 154 over 0.15
 * seconds with ease-out. Start sets the selection to -1 first, so picker 0 always opens.
 */
using UnityEngine;
using UnityEngine.UI;

public class ColorPickerControl : MonoBehaviour {
    public GameObject[] picker;

    private int currentPicker;
    private float normalSize = 900f;
    private float closedSize = 154f;
    // Use this for initialization
    void Start () {
        currentPicker = -1;
        PickerSelected(0);
    }

    // Update is called once per frame
    void Update () {
	
    }

    public void PickerSelected(int selection) {
        // Reselecting the open picker does nothing. Every panel takes the selected one's current
        // width.
        if (currentPicker == selection) return;
        currentPicker = selection;
        for(int i = 0; i < picker.Length; i++) {
            if(i == currentPicker) {
                LeanTween.size(picker[currentPicker].GetComponent<RectTransform>(), new Vector2(picker[currentPicker].GetComponent<RectTransform>().sizeDelta.x, normalSize), 0.15f).setEaseOutQuad();
            }
            else {
                LeanTween.size(picker[i].GetComponent<RectTransform>(), new Vector2(picker[currentPicker].GetComponent<RectTransform>().sizeDelta.x, closedSize), 0.15f).setEaseOutQuad();
            }
        }
    }
}
