/*
 * Plays a closing tween on a UI element, then hides it or its parent, puts back the values it
 * started from, turns it and listed children on again after delays, and can fire a UnityEvent.
 * animationType picks the tween: a fade of alpha, a scale along X and/or Y, a scale with a bounce
 * repeated several times, or a slide to one side. CloseAnimation first has GetValue capture the
 * starting values once, then closes the child elements, then can defer itself by activationDelay
 * by scheduling a second call to itself. After that it starts the tween, and the end of each tween
 * leads to Outro. Every tween is set to estimated time, so it keeps running when Time.timeScale
 * changes.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class ImageCloseAnimation : MonoBehaviour {

	/// <summary>
	/// Chooses the branch taken in GetValue, CloseAnimation and Outro; the none value makes a close
	/// do only the child handling and the delay, with no tween and no Outro.
	/// </summary>
	[SerializeField]
	public ImageAnimationType animationType;
	public float animationTime;
	/// <summary>
	/// Seconds to wait before the tween starts; with waitForChild a close can raise it, and the
	/// raised value stays.
	/// </summary>
	public float activationDelay;

    /// <summary>
    /// When true, Outro neither hides the object nor schedules the restore of its starting values,
    /// but it still schedules reactivation, re-enables children and fires the event.
    /// </summary>
    public bool dontDisable = false;
    public bool disableParentInstead;
    /// <summary>
    /// Delay before the starting values are restored; when positive, it is also the delay before
    /// the object and its children are turned on again.
    /// </summary>
    public float reactivateDelay = 0;

    [Header("Animation Properties")]
	public float finalAlpha;
	public LeanTweenType alphaEase;

    [Header("Animation Properties")]
    public WindowOpeningType windowOpeningType;
    /// <summary>
    /// finalX and finalY are scale targets for openingwindow and for sizechange onlyX and onlyY; in
    /// move mode GetValue overwrites both with a computed position.
    /// </summary>
    public float finalX;
    public float finalY;
    public LeanTweenType xEase;
    public LeanTweenType yEase;

    public SizeChangeType sizeChangeType;
    [Header("Animation Properties")]
    public float finalScale = 1f;
    public bool sizechangeBounce = true;
    /// <summary>
    /// Peak scale of the bounce when bounceToCustomScale is set; otherwise GetValue uses 1.2.
    /// </summary>
    public float customBounceScale = 1f;
    public bool bounceToCustomScale;
    /// <summary>
    /// Extra sizechange cycles: the counter starts at 0 and the test is &lt;=, so a value of 2
    /// plays three cycles before Outro.
    /// </summary>
    public int sizechangeFollowupAmount;
    public bool customBounceTime;
    /// <summary>
    /// Used with customBounceTime in place of the durations derived from animationTime:
    /// beforeBounceTime for the rise to the peak, bounceTime for the settle.
    /// </summary>
    public float beforeBounceTime;
    public float bounceTime;

    public MovementDest movementDest;
    /// <summary>
    /// Offset added to or taken from the computed finalX or finalY, along the axis given by
    /// movementDest.
    /// </summary>
    public float movementDist;
    public LeanTweenType movementEase;

    /// <summary>
    /// Children handled at the start of a close: a child with its own ImageCloseAnimation runs its
    /// close, any other child is just deactivated, and ReactivateChild turns all of them back on.
    /// </summary>
    public GameObject[] childToDisable;
    public bool disableChildOnStart;
    public bool waitForChild;
    /// <summary>
    /// Used only when reactivateDelay is not positive, as the wait before the children are
    /// re-enabled.
    /// </summary>
    public float childReenableDelay;
    public bool invokeEvent;
    public UnityEvent myUnityEvent;

    /// <summary>
    /// Static, so the first instance that wakes up sets it and every later instance reuses that
    /// same RectTransform.
    /// </summary>
    public static RectTransform canvas;

    Vector3 startingScale;
    Vector3 startingPos;
    Vector3 originalPos;

    Vector2 anchorMin;
    Vector2 anchorMax;

    Vector2 originalSize;
    Vector2 tweenSize;

    float startAlpha;
    float startingX;
    float startingY;

    float bounceScale;
    /// <summary>
    /// Placeholders; Awake replaces both with the canvas sizeDelta.
    /// </summary>
    float height = 1080;
    float width = 1920;
    /// <summary>
    /// True from the moment the deferred second pass is scheduled until that pass runs.
    /// </summary>
    bool delayTriggered;
    /// <summary>
    /// Makes GetValue capture only once per component, so every later close restores the values
    /// seen at the first close.
    /// </summary>
    bool getValue;
    int followupCount;

    /// <summary>
    /// Finds the first Canvas under the root of this hierarchy when no instance has set the static
    /// canvas yet, then copies that canvas's size for the move calculation.
    /// </summary>
    void Awake () {
		if (canvas == null) {
			canvas = transform.root.GetComponentInChildren<Canvas> ().gameObject.GetComponent<RectTransform> ();
		}
		width = canvas.sizeDelta.x;
		height = canvas.sizeDelta.y;
	}

	void Update () {
	}

	/// <summary>
	/// Records what Outro needs in order to undo the animation, and for move also the target
	/// position; it returns at once after the first call.
	/// </summary>
	void GetValue () {
		if (!getValue) {
			// The none type captures nothing here and is also skipped in CloseAnimation, so it
			// never animates.
			if (animationType != ImageAnimationType.none) {
				if(animationType == ImageAnimationType.fadein) {
					// The order CanvasGroup, then Text, then Image matches the order in
					// CloseAnimation and Outro, so the same component is read, faded and restored;
					// with none of them present the Image lookup would be null.
					if (GetComponent<CanvasGroup>() != null) {
						startAlpha = GetComponent<CanvasGroup>().alpha;
					} else if (GetComponent<Text>() != null) {
						startAlpha = GetComponent<Text>().color.a;
					} else {
						startAlpha = GetComponent<Image>().color.a;
					}
				} else if (animationType == ImageAnimationType.openingwindow){
					// Both axes of localScale are saved so Outro can scale back to them after
					// openingwindow.
					startingX = GetComponent<RectTransform>().localScale.x;
					startingY = GetComponent<RectTransform>().localScale.y;
				} else if (animationType == ImageAnimationType.sizechange) {
                    if(bounceToCustomScale)
                    {
                        bounceScale = customBounceScale;
                    } else
                    {
                        bounceScale = 1.2f;
                    }
                    startingScale = GetComponent<RectTransform>().localScale;
                } else if (animationType == ImageAnimationType.move){
					// Moves the anchored position into a frame centred on the canvas, based on
					// anchorMax. Example: with height 1080, anchorMax.y 1 and anchoredPosition.y
					// -100, finalY = -100 + 1080 - 540 = 440.
					finalY = GetComponent<RectTransform>().anchoredPosition.y + (height * GetComponent<RectTransform>().anchorMax.y) - height / 2;
					finalX = GetComponent<RectTransform>().anchoredPosition.x + (width * GetComponent<RectTransform>().anchorMax.x) - width / 2;
					// Size, position and both anchors are saved so that Outro can put the rect
					// back exactly, with no tween.
					originalSize = GetComponent<RectTransform>().sizeDelta;
					originalPos = GetComponent<RectTransform>().anchoredPosition;
					anchorMin = GetComponent<RectTransform>().anchorMin;
					anchorMax = GetComponent<RectTransform>().anchorMax;
				}
			} 
			getValue = true;
		}
	}

	/// <summary>
	/// Waits delay seconds and then runs a normal close; this wait comes on top of activationDelay,
	/// which the close applies itself.
	/// </summary>
	public void CloseAnimation (float delay) {
		LeanTween.delayedCall (delay, ()=>{
			CloseAnimation ();
		}).setUseEstimatedTime(true);
	}

	/// <summary>
	/// Main entry: one call for the first pass, plus a second pass that it schedules itself when
	/// activationDelay is positive.
	/// </summary>
	public void CloseAnimation () {
		GetValue ();

		// Children close before this element, once: not again on the delayed second pass. With
		// waitForChild, activationDelay is raised to the longest child animationTime and keeps
		// that value for later closes.
		if (disableChildOnStart && !delayTriggered) {
			for (int i = 0; i < childToDisable.Length; i++) {
				if (childToDisable [i].GetComponent<ImageCloseAnimation> () != null) {
					// The child's close starts now; any delay of its own comes from that child's
					// own settings.
					childToDisable [i].GetComponent<ImageCloseAnimation> ().CloseAnimation();
					if (waitForChild && childToDisable [i].GetComponent<ImageCloseAnimation> ().animationTime > activationDelay) {
						activationDelay = childToDisable [i].GetComponent<ImageCloseAnimation> ().animationTime;
					}
				} else {
					childToDisable [i].SetActive (false);
				}
			}
		} 
		// Example with activationDelay 0.5: the first call schedules itself, sets the flag and
		// returns; 0.5 s later the call finds the flag set, clears it and goes on to the tween,
		// skipping the children.
		if (activationDelay > 0 && !delayTriggered) {
			LeanTween.delayedCall (activationDelay, ()=>{
				CloseAnimation ();
			}).setUseEstimatedTime(true);
			delayTriggered = true;
			return;
		}  else if (activationDelay > 0 && delayTriggered) {
			delayTriggered = false;
		}

		if (animationType != ImageAnimationType.none) {
			if (animationType == ImageAnimationType.fadein) {
				if (GetComponent<CanvasGroup>() != null) {
					LeanTween.alphaCanvas (GetComponent<CanvasGroup>(), finalAlpha, animationTime).setEase(alphaEase).setOnComplete(()=> {
                        Outro();
					}).setUseEstimatedTime(true);
				} else if (GetComponent<Text>() != null) {
					// textAlpha is given the RectTransform, not the Text, and works out the Text
					// from it.
					LeanTween.textAlpha (GetComponent<RectTransform>(), finalAlpha, animationTime).setEase(alphaEase).setOnComplete(()=> {
                        Outro();
					}).setUseEstimatedTime(true);
				} else {
					LeanTween.alpha (GetComponent<RectTransform> (), finalAlpha, animationTime).setEase(alphaEase).setOnComplete(()=> {
                        Outro();
					}).setUseEstimatedTime(true);
				}
			} else if (animationType == ImageAnimationType.openingwindow) {
                if (windowOpeningType == WindowOpeningType.onlyX)
                {
                    LeanTween.scaleX(gameObject, finalX, animationTime).setEase(xEase).setOnComplete(() =>
                    {
                        Outro();
                    }).setUseEstimatedTime(true);
                }
                else if (windowOpeningType == WindowOpeningType.onlyY)
                {
                    LeanTween.scaleY(gameObject, finalY, animationTime).setEase(yEase).setOnComplete(() =>
                    {
                        Outro();
                    }).setUseEstimatedTime(true);
                }
                else if (windowOpeningType == WindowOpeningType.XthenY)
                {
                    // The axes run one after the other, each over animationTime, so this variant
                    // and YthenX take twice animationTime in all.
                    LeanTween.scaleX(gameObject, finalX, animationTime).setEase(xEase).setOnComplete(() =>
                    {
                        LeanTween.scaleY(gameObject, finalY, animationTime).setEase(yEase).setOnComplete(() =>
                        {
                            Outro();
                        }).setUseEstimatedTime(true);
                    }).setUseEstimatedTime(true);
                }
                else if (windowOpeningType == WindowOpeningType.YthenX)
                {
                    LeanTween.scaleY(gameObject, finalY, animationTime).setEase(yEase).setOnComplete(() =>
                    {
                        LeanTween.scaleX(gameObject, finalX, animationTime).setEase(xEase).setOnComplete(() =>
                        {
                            Outro();
                        }).setUseEstimatedTime(true);
                    }).setUseEstimatedTime(true);
                }
                else if (windowOpeningType == WindowOpeningType.XYtogether)
                {
                    // Both axes use the same duration, so only the Y tween carries the completion
                    // that leads to Outro.
                    LeanTween.scaleX(gameObject, finalX, animationTime).setEase(xEase).setUseEstimatedTime(true);
                    LeanTween.scaleY(gameObject, finalY, animationTime).setEase(yEase).setOnComplete(() =>
                    {
                        Outro();
                    }).setUseEstimatedTime(true);
                }
            } else if (animationType == ImageAnimationType.sizechange) {
                // The counter is reset on each close so the cycle count starts fresh.
                followupCount = 0;
                SizeChangeFollowup();
			} else if (animationType == ImageAnimationType.move) {
				// Slides from where it is to the computed target plus or minus movementDist on one
				// axis; a movementDest matching none of the four cases starts no tween and never
				// reaches Outro.
				if (movementDest == MovementDest.left) {
					LeanTween.moveLocalX (gameObject, finalX - movementDist, animationTime).setEase(movementEase).setOnComplete(()=> {
                        Outro();
					}).setUseEstimatedTime(true);
				} else if (movementDest == MovementDest.right) {
					LeanTween.moveLocalX (gameObject, finalX + movementDist, animationTime).setEase(movementEase).setOnComplete(()=> {
                        Outro();
					}).setUseEstimatedTime(true);
				} else if (movementDest == MovementDest.up) {
					LeanTween.moveLocalY (gameObject, finalY + movementDist, animationTime).setEase(movementEase).setOnComplete(()=> {
                        Outro();
					}).setUseEstimatedTime(true);
				} else if (movementDest == MovementDest.down) {
					LeanTween.moveLocalY (gameObject, finalY - movementDist, animationTime).setEase(movementEase).setOnComplete(()=> {
                        Outro();
					}).setUseEstimatedTime(true);
				}
			}
		}
	}

    /// <summary>
    /// Runs one scale cycle, and the end of that cycle calls this method again, until the counter
    /// passes sizechangeFollowupAmount; then it calls Outro.
    /// </summary>
    void SizeChangeFollowup()
    {
        if (followupCount <= sizechangeFollowupAmount)
        {
            if (sizeChangeType == SizeChangeType.both)
            {
                if (sizechangeBounce)
                {
                    // Without custom times the two legs take a third and two thirds of
                    // animationTime. Example: 0.9 s gives 0.3 s up to the peak and 0.6 s back to
                    // finalScale.
                    LeanTween.scale(gameObject, Vector3.one * bounceScale, (customBounceTime ? beforeBounceTime : animationTime / 3)).setOnComplete(() =>
                    {
                        LeanTween.scale(gameObject, Vector3.one * finalScale, (customBounceTime ? bounceTime : animationTime / 1.5f)).setOnComplete(() =>
                        {
                            SizeChangeFollowup();
                        }).setUseEstimatedTime(true);
                    }).setUseEstimatedTime(true);
                }
                else
                {
                    LeanTween.scale(gameObject, Vector3.one * finalScale, animationTime).setOnComplete(() =>
                    {
                        SizeChangeFollowup();
                    }).setUseEstimatedTime(true);
                }
            }
            else if (sizeChangeType == SizeChangeType.onlyX)
            {
                if (sizechangeBounce)
                {
                    // On a single axis each leg lasts the full animationTime by default, so a
                    // cycle takes twice animationTime; the axis then settles at finalX, not at the
                    // starting scale.
                    LeanTween.scaleX(gameObject, bounceScale, (customBounceTime ? beforeBounceTime : animationTime)).setOnComplete(() =>
                    {
                        LeanTween.scaleX(gameObject, finalX, (customBounceTime ? bounceTime : animationTime)).setOnComplete(() =>
                        {
                            SizeChangeFollowup();
                        }).setUseEstimatedTime(true);
                    }).setUseEstimatedTime(true);

                }
                else
                {
                    LeanTween.scaleX(gameObject, finalX, animationTime).setOnComplete(() =>
                    {
                        SizeChangeFollowup();
                    }).setUseEstimatedTime(true);

                }
            }
            else if (sizeChangeType == SizeChangeType.onlyY)
            {
                if (sizechangeBounce)
                {
                    LeanTween.scaleY(gameObject, bounceScale, (customBounceTime ? beforeBounceTime : animationTime)).setOnComplete(() =>
                    {
                        LeanTween.scaleY(gameObject, finalY, (customBounceTime ? bounceTime : animationTime)).setOnComplete(() =>
                        {
                            SizeChangeFollowup();
                        }).setUseEstimatedTime(true);
                    }).setUseEstimatedTime(true);
                }
                else
                {
                    LeanTween.scaleY(gameObject, finalY, animationTime).setOnComplete(() =>
                    {
                        SizeChangeFollowup();
                    }).setUseEstimatedTime(true);
                }
            }
        } else
        {
            Outro();
        }
        // The counter goes up right after the tweens are scheduled, so the call made when they
        // complete already sees the new value.
        followupCount++;
    }

    /// <summary>
    /// Ends a close: hides the target, schedules the restore and the reactivation, and fires the
    /// event.
    /// </summary>
    void Outro () {
        if (!dontDisable)
        {
            if (disableParentInstead)
            {
                // The parent is hidden instead of this object, and DelayedActivation later turns
                // that same parent back on.
                transform.parent.gameObject.SetActive(false);
            }
            else
            {
                gameObject.SetActive(false);
            }

            // Scheduled after reactivateDelay even when that is 0. Fade and scale values are
            // tweened back over 0.1 s, while move values are set directly.
            LeanTween.delayedCall(reactivateDelay, () =>
            {
                if (animationType != ImageAnimationType.none)
                {
                    if (animationType == ImageAnimationType.fadein)
                    {
                        if (GetComponent<CanvasGroup>() != null)
                        {
                            LeanTween.alphaCanvas(GetComponent<CanvasGroup>(), startAlpha, 0.1f).setUseEstimatedTime(true);
                        }
                        else if (GetComponent<Text>() != null)
                        {
                            LeanTween.textAlpha(GetComponent<RectTransform>(), startAlpha, 0.1f).setUseEstimatedTime(true);
                        }
                        else
                        {
                            LeanTween.alpha(GetComponent<RectTransform>(), startAlpha, 0.1f).setUseEstimatedTime(true);
                        }
                    }
                    else if (animationType == ImageAnimationType.openingwindow)
                    {
                        LeanTween.scale(GetComponent<RectTransform>(), new Vector3(startingX, startingY, 1), 0.1f).setUseEstimatedTime(true);
                    }
                    else if (animationType == ImageAnimationType.sizechange)
                    {
                        if (sizeChangeType == SizeChangeType.both)
                        {
                            LeanTween.scale(gameObject, startingScale, 0.1f).setUseEstimatedTime(true);
                        }
                        else if (sizeChangeType == SizeChangeType.onlyX)
                        {
                            LeanTween.scaleX(gameObject, startingScale.x, 0.1f).setUseEstimatedTime(true);
                        }
                        else if (sizeChangeType == SizeChangeType.onlyY)
                        {
                            LeanTween.scaleY(gameObject, startingScale.y, 0.1f).setUseEstimatedTime(true);
                        }
                    }
                    else if (animationType == ImageAnimationType.move)
                    {
                        GetComponent<RectTransform>().anchorMin = anchorMin;
                        GetComponent<RectTransform>().anchorMax = anchorMax;
                        GetComponent<RectTransform>().anchoredPosition = originalPos;
                        GetComponent<RectTransform>().sizeDelta = originalSize;
                    }
                }
            }).setUseEstimatedTime(true);
        }

		// With a positive reactivateDelay, both this object (or the parent it hid) and its children
		// come back after it. Otherwise only the children return, after childReenableDelay, and
		// the object stays hidden.
		if (reactivateDelay > 0) {
			LeanTween.delayedCall (reactivateDelay, () => {
				DelayedActivation ();
			}).setUseEstimatedTime (true);
			LeanTween.delayedCall (reactivateDelay, () => {
				ReactivateChild ();
			}).setUseEstimatedTime (true);
        } else
        {
			LeanTween.delayedCall (childReenableDelay, () => {
				ReactivateChild ();
			}).setUseEstimatedTime (true);
		}
        // The event fires as soon as Outro runs, not after any reactivation.
        if(invokeEvent)
        {
            myUnityEvent.Invoke();
        }
	}

	void DelayedActivation () {
		(disableParentInstead ? transform.parent.gameObject : gameObject).SetActive (true);
	}

	/// <summary>
	/// Turns on every listed child, whether it ran its own close or was simply deactivated.
	/// </summary>
	void ReactivateChild () {
		for (int i = 0; i < childToDisable.Length; i++) {
			childToDisable [i].SetActive (true);
		}
	}
}
