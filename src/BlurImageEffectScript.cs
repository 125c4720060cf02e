/*
 * Blurs this camera's rendered image behind pop-ups and dims it with a black overlay whose alpha
 * grows with the number of open pop-ups. OpenPopUp raises a counter and turns the blur camera on.
 * ClosePopUp lowers the counter and fades the overlay back; once no pop-up is left it hides the
 * overlays and, after a delay, turns the blur camera off and returns stacked objects. BringToBack
 * moves a UI object under stackingBlurContainer and records its parent, sibling index and
 * transform in a StackingObject so BringToFront or RemoveAllFromStack can put it back.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

[ExecuteInEditMode]
public class BlurImageEffectScript : MonoBehaviour {
    /// <summary>
    /// Set in Awake to this instance; other scripts such as ChatControl reach the effect through
    /// it.
    /// </summary>
    public static BlurImageEffectScript _current;

    #region Blur Background Attributes
    [Header("Blur Background")]
    public Material blurMaterial;
    [Range(0f, 10f)]
    public int iterations;
    [Range(0f, 4f)]
    public int downRes;
    public GameObject secondCam;
    public bool isBlur;
    #endregion

    #region Spotlight/Blackout Attributes
    [Header("Spotlight Background")]
    public float maxAlphaValue;
    public float alphaValueSteps;
    public float duration;
    public GameObject blackBG;
    public GameObject spotlightBG;
    #endregion
    #region StackingBlur Attributes
    [Header("StackingBlur")]
    public GameObject stackingBlurContainer;
    public List<StackingObject> stackedObjectList;
    private bool isSpotlight;
    /// <summary>
    /// Count of open pop-ups; it scales the overlay alpha, and ClosePopUp never lowers it below
    /// zero.
    /// </summary>
    private int popUpStack = 0;
    /// <summary>
    /// Time of the last accepted ClosePopUp, used to ignore closes that arrive within 0.3 seconds
    /// of it.
    /// </summary>
    public float lastClose;

    [Serializable]
    public class StackingObject {
        #region Variables
        public GameObject obj;
        public Transform parent;
        public bool isSpotlight;
        public int childNo;
        private Vector3 pos;
        private Vector3 rot;
        private Vector3 scale;
        #endregion

        public StackingObject(GameObject obj, bool isSpotlight) {
            this.obj = obj;
            var rt = obj.GetComponent<RectTransform>();
            // For an object with an ImageAnimation, its recorded original position is saved
            // instead of the current one, pushed one unit along z.
            if (obj.GetComponent<ImageAnimation>()) {
                pos = (Vector3)obj.GetComponent<ImageAnimation>().OriginalPosition + Vector3.forward;
            }
            else {
                pos = rt.anchoredPosition3D;
            }
            rot = rt.localEulerAngles;
            scale = rt.localScale;
            childNo = obj.transform.GetSiblingIndex();

            parent = rt.parent;
        }

        public void AddToBlurStack(Transform stackedParent, List<StackingObject> stackedList) {
            // The object is moved and the entry listed only when its recorded parent is not the
            // container.
            if (parent != stackedParent) {
                var rt = obj.GetComponent<RectTransform>();
                rt.SetParent(stackedParent.transform);
                rt.anchoredPosition3D = pos;
                rt.localEulerAngles = rot;
                rt.localScale = scale;
                stackedList.Add(this);
            }
        }

        public void AddToFocus(Transform stackedParent, List<StackingObject> stackedList) {
            // Restores the object only while it still sits in the container. The saved sibling
            // index is reused if the parent has enough children; otherwise the object goes last.
            if (obj.transform.parent == stackedParent) {
                var rt = obj.GetComponent<RectTransform>();
                rt.SetParent(parent.transform);
                rt.anchoredPosition3D = pos;
                rt.localEulerAngles = rot;
                rt.localScale = scale;
                stackedList.Remove(this);
                if(childNo < parent.childCount) {
                    obj.transform.SetSiblingIndex(childNo);
                }
                else {
                    obj.transform.SetAsLastSibling();
                }
            }
        }
    }
    #endregion

    private void Start() {
        isBlur = false;
        secondCam.SetActive(false);
        stackedObjectList = new List<StackingObject>();
    }
    private void Update() {

    }

    void Awake() {
        _current = this;
    }

    void OnRenderImage(RenderTexture src, RenderTexture dst) {
        if (isBlur) {
            // We need a temporary texture to hold our intermediate result
            // between blur materialification passess. This texture may not need the 
            // same amount of precision as our output.
            RenderTexture buffer = RenderTexture.GetTemporary(src.width >> downRes, src.height >> downRes);
            Graphics.Blit(src, buffer);
            // the blur is accomplished by interating the separable blur pass of the given image effect.
            for (int i = 0; i < iterations; i++) {
                RenderTexture buffer2 = RenderTexture.GetTemporary(buffer.width, buffer.height);
                Graphics.Blit(buffer, buffer2, blurMaterial);
                RenderTexture.ReleaseTemporary(buffer);
                buffer = buffer2;
            }
            Graphics.Blit(buffer, dst);
            RenderTexture.ReleaseTemporary(buffer);
        }
        else {
            // With blur off, the frame passes through unchanged.
            Graphics.Blit(src, dst);
        }
    }

    /// <summary>
    /// Turning the blur on activates the second camera at once. Turning it off waits delay seconds
    /// on a LeanTween timer tied to that camera, then deactivates it and restores the stacked
    /// objects. The camera is switched only when it is not already in the requested state.
    /// </summary>
    public void ToggleBlur(bool isBlur, float delay, Transform parent = null) {
        this.isBlur = isBlur;
        if (isBlur && !secondCam.activeSelf) {
            secondCam.SetActive(true);
        }
        else if (!isBlur && secondCam.activeSelf) {
            LeanTween.delayedCall(secondCam, delay, () => {
                secondCam.SetActive(false);
                RemoveAllFromStack();
            });
        }
    }

    public void OpenPopUp(bool isSpotlight = true) {
        popUpStack++;
        this.isSpotlight = isSpotlight = false;
        // Cancels pending tweens on the spotlight and the blur camera before the overlay is shown
        // again.
        LeanTween.cancel(spotlightBG, true);
        LeanTween.cancel(secondCam, true);
        secondCam.SetActive(false);
        SetBlackBGActive(true);
        if (isSpotlight) {
        }
        else {
            SetSpotlightBGActive(false);
        }
        // The overlay tweens toward alphaValueSteps times the number of open pop-ups, but only
        // while its alpha is below maxAlphaValue. For example, with steps of 0.2 the second open
        // pop-up targets 0.4.
        if (blackBG.GetComponent<Image>().color.a < maxAlphaValue) {
            LeanTween.alpha(blackBG.GetComponent<RectTransform>(), alphaValueSteps * popUpStack, duration);
        }
        // secondCam was deactivated just above, so this call always re-activates it.
        ToggleBlur(true, 0f);
    }

    public void ClosePopUp(GameObject obj, float delay = 0f) {
        // The counter drops before the 0.3-second guard, so a close rejected by the guard still
        // lowers the count without touching the overlay.
        if (popUpStack > 0) popUpStack--;
        if (Time.time - lastClose <= 0.3f) return;
        lastClose = Time.time;
        LeanTween.cancel(spotlightBG, true);
        LeanTween.cancel(secondCam, true);
        LeanTween.cancel(blackBG, true);
        secondCam.SetActive(true);
        // Over delay seconds the overlay fades to the alpha for the remaining count. When that
        // ends with no pop-up left, both overlays are hidden and the blur stops after duration
        // seconds. GameControl's EnableBlockEverything is then called with 1.
        LeanTween.alpha(blackBG.GetComponent<RectTransform>(), alphaValueSteps * popUpStack, delay).setOnComplete(() => {
            if (isSpotlight) {
                LeanTween.alpha(spotlightBG.GetComponent<RectTransform>(), 0f, duration).setOnComplete(() => {
                    SetSpotlightBGActive(false);
                });
            }
            else {

            }
            if (popUpStack <= 0) {
                SetSpotlightBGActive(false);
                SetBlackBGActive(false);
                ToggleBlur(false, duration, obj.transform.parent);
            }
            GameControl._current.EnableBlockEverything(1f);
        });
    }
    /// <summary>
    /// Counts direct children by their own active flag, ignoring whether their parents are active.
    /// </summary>
    int GetActiveChild(Transform parent) {
        int count = 0;
        for (int i = 0; i < parent.childCount; i++) {
            if (parent.GetChild(i).gameObject.activeSelf) {
                count++;
            }
        }

        return count;
    }

    private void SetBlackBGActive(bool isActive) {
        blackBG.SetActive(isActive);
    }

    private void SetSpotlightBGActive(bool isActive) {
        spotlightBG.SetActive(isActive);
    }

    private void FadeToSpotlight() {

    }

    public void BringToBack(GameObject obj, bool isSpotlight = false) {
        // Objects already inside the container are skipped, so no second snapshot is taken of
        // them.
        if (obj.transform.parent != stackingBlurContainer.transform) {
            StackingObject so = new StackingObject(obj, isSpotlight);
            so.AddToBlurStack(stackingBlurContainer.transform, stackedObjectList);
        }
    }

    /// <summary>
    /// Searches from the newest entry so the most recent copy of the object is restored; the short
    /// delay defers the reparent by a tenth of a second, and the entry itself is kept for it, as the
    /// list may change in between.
    /// </summary>
    public void BringToFront(GameObject obj) {
        for (int i = stackedObjectList.Count - 1; i >= 0; i--) {
            if (stackedObjectList[i].obj == obj) {
                var so = stackedObjectList[i];
                var isSpotlight = stackedObjectList[i].isSpotlight;
                LeanTween.delayedCall(obj, 0.1f, () => {
                    so.AddToFocus(stackingBlurContainer.transform, stackedObjectList);
                });
                break;
            }
        }
    }

    public void RemoveAllFromStack() {
        // Walks backwards because each AddToFocus call removes its own entry from the list.
        // Entries whose object has already left the container stay listed.
        for (int i = stackedObjectList.Count - 1; i >= 0; i--) {
            stackedObjectList[i].AddToFocus(stackingBlurContainer.transform, stackedObjectList);
        }
    }
}
