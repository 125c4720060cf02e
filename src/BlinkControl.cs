/*
 * Fades a UI element down to alphaMin and back up to alphaMax with LeanTween each time it is
 * enabled, then deactivates the object after a set number of cycles. The tween targets a Text
 * first, then a CanvasGroup, and otherwise the RectTransform itself.
 */
using UnityEngine;

public class BlinkControl : MonoBehaviour {
    public int maxBlink;
    [Range(0f,1f)]
    public float alphaMin;
    [Range(0f, 1f)]
    public float alphaMax;
    public float blinkDelay;
    private int blinkCount;

    void OnEnable() {
        blinkCount = 0;
        Blink();
    }

    private void Blink() {
        if (GetComponent<UnityEngine.UI.Text>() != null) {
            LeanTween.alphaText(GetComponent<RectTransform>(), alphaMin, blinkDelay).setOnComplete(() => {
                LeanTween.alphaText(GetComponent<RectTransform>(), alphaMax, blinkDelay).setOnComplete(() => {
                    BlinkCheck();
                });
            });
        }
        else if (GetComponent<CanvasGroup>() != null) {
            LeanTween.alphaCanvas(GetComponent<CanvasGroup>(), alphaMin, blinkDelay).setOnComplete(() => {
                LeanTween.alphaCanvas(GetComponent<CanvasGroup>(), alphaMax, blinkDelay).setOnComplete(() => {
                    BlinkCheck();
                });
            });
        }
        else {
            LeanTween.alpha(GetComponent<RectTransform>(), alphaMin, blinkDelay).setOnComplete(() => {
                LeanTween.alpha(GetComponent<RectTransform>(), alphaMax, blinkDelay).setOnComplete(() => {
                    BlinkCheck();
                });
            });
        }
    }

    private void BlinkCheck() {
        // The counter starts at 0 and rises after each new cycle is started. With maxBlink 2 the
        // fade runs 4 times in all before the object is disabled. A maxBlink of 0 repeats without
        // end.
        if (blinkCount <= maxBlink || maxBlink == 0) {
            Blink();
            blinkCount++;
        }
        else {
            gameObject.SetActive(false);
        }
    }
}
