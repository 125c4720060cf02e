/*
 * Plays a one-shot entrance effect on a UI element, chosen by animationType: fade in, window
 * scale-open, size change with optional bounce and repeats, slide in from an offset, or shake.
 * Init records the targets through SetValue and then puts the element in its start state.
 * StartAnimation tweens from there to the targets, and each path ends in Outro, which snaps exact
 * values through FinalInspection, restores sibling order, activates the listed children and can
 * fire the UnityEvent. OnEnable starts the effect itself unless waitForScriptCall is set, in which
 * case an outside StartAnimation() call is needed. activationDelay works by hiding the object and
 * re-enabling it later, with delayTriggered telling the two enable passes apart.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class ImageAnimation : MonoBehaviour {



	[HeaderAttribute("Animation Properties")]
	public float startingScale = 1;
	public float customFinalScale = 1;
	public bool sizechangeBounce =true;
	public float customBounceScale = 1;
	public float shakeRate = 0.2f;

	public bool isDebug;

	[SerializeField]
	public ImageAnimationType animationType;
	public float animationTime;
	public float activationDelay;

	public bool waitForScriptCall;

	public bool onTop;

	[HeaderAttribute("Animation Properties")]
	public float startAlpha;
	public float customFinalAlpha;
	public LeanTweenType alphaEase;

	[HeaderAttribute("Animation Properties")]
	public WindowOpeningType windowOpeningType;
	public float startingX;
	public float startingY;
	public float customFinalX;
	public float customFinalY;
	public LeanTweenType xEase;
	public LeanTweenType yEase;

	public SizeChangeType sizeChangeType;
	public bool bounceToCustomScale;
	public int sizechangeFollowupAmount;
	public bool customBounceTime;
	public float beforeBounceTime;
	public float bounceTime;
	public LeanTweenType scaleEase;
	public LeanTweenType bounceEase;

	public MovementDest movementDest;
	public float movementDist;
	public LeanTweenType movementEase;

	public float shakeAmount;
	public bool rotateShake;

	public GameObject[] childToActivate;

	public bool invokeEvent;
	public UnityEvent myUnityEvent;

	/// <summary>
	/// Before Init has run, or after Outro clears initDone, this returns the live anchoredPosition.
	/// In between it returns the position Init recorded before any move offset was applied.
	/// </summary>
	public Vector2 OriginalPosition 
	{
		get{
			if (!initDone)
				return GetComponent<RectTransform> ().anchoredPosition;

			return originalPos;
		}
	}
	/// <summary>
	/// Targets recorded by SetValue. Because setValueDone is never cleared, they hold the values
	/// read on the first Init and are reused on every later run.
	/// </summary>
	Vector3 finalScale;
	Vector3 finalPos;

	Vector3 originalPos;

	float finalAlpha;
	float finalX;
	float finalY;

	float bounceScale;

	float startTime;

	float originalZRot;

	Vector2 anchorMin;
	Vector2 anchorMax;
	Vector2 originalSize;
	Vector2 tweenSize;

	bool delayTriggered;

	bool initDone;
	//only used if the object is on top
	int currPos;

	bool setValueDone;

	int shakecount;

	float currentCount;

	float height = 1080f;

	float width = 1920f;


	/// <summary>
	/// Static, so it is shared by every instance. The first Awake that finds it null fills it from
	/// a Canvas under its own root, and every later instance reuses that canvas and its size.
	/// </summary>
	public static RectTransform canvas;

	void Awake()
	{
		if (canvas == null) 
		{
			canvas = transform.root.GetComponentInChildren<Canvas> ().gameObject.GetComponent<RectTransform> ();
		}
		width = canvas.sizeDelta.x;
		height = canvas.sizeDelta.y;
	}

	// Use this for initialization
	void OnEnable () 
	{
		// With a delay, the start state is applied before hiding the object. The delayed call
		// re-enables it, and that second OnEnable sees delayTriggered, clears it and runs the
		// animation. A script-driven element has its delay handled in StartAnimation.
		if (activationDelay > 0f && !delayTriggered && !waitForScriptCall) 
		{
			Init ();
			gameObject.SetActive (false);
			LeanTween.delayedCall (activationDelay, () => {
				DelayedActivation();
			}).setUseEstimatedTime (true);
			// Set only after the object is hidden and the delayed call is queued, so the re-enable
			// started by DelayedActivation takes the other branch and clears the flag.
			delayTriggered = true;
			return;
		} 
		else if (activationDelay > 0f && delayTriggered && !waitForScriptCall) 
		{
			delayTriggered = false;
		}
		if (!waitForScriptCall) 
		{
			// After a delay, Init already ran before the object was hidden, so it is skipped here.
			// Init also returns early on its own while initDone is set.
			if (activationDelay <= 0f)
				Init ();
			StartAnimation (true);
		} 
		else 
		{
			// Script-driven mode only prepares the start state on enable. The element waits hidden
			// or offset until StartAnimation() is called.
			Init ();
		}
	}

	/// <summary>
	/// Reads the current, resting values as the targets. Init calls it before applying any start
	/// state, so the reads see the element as laid out and not as already faded, scaled or offset.
	/// </summary>
	void SetValue()
	{
		if (setValueDone)
			return;

		setValueDone = true;

		if (animationType != ImageAnimationType.none) 
		{
			if (animationType == ImageAnimationType.fadein) 
			{
				// The source is picked in the order CanvasGroup, then Text, then Image. A
				// customFinalAlpha of 0 or less means the target is the alpha the element already
				// has.
				if (GetComponent<CanvasGroup> () != null) 
					finalAlpha = (customFinalAlpha > 0f) ? customFinalAlpha : GetComponent<CanvasGroup> ().alpha;
				else if (GetComponent<Text> () != null) 
					finalAlpha = (customFinalAlpha > 0f) ? customFinalAlpha : GetComponent<Text> ().color.a;
				else 
					finalAlpha = (customFinalAlpha > 0f) ? customFinalAlpha : GetComponent<Image> ().color.a;
			} 
			else if (animationType == ImageAnimationType.openingwindow) 
			{
				// A single-axis opening keeps the other axis at its current scale, so that axis's
				// configured start value is replaced here.
				if (windowOpeningType == WindowOpeningType.onlyY)
					startingX = GetComponent<RectTransform>().localScale.x;
				if (windowOpeningType == WindowOpeningType.onlyX)
					startingY = GetComponent<RectTransform>().localScale.y;
				
				finalX = (customFinalX > 0f) ? customFinalX : GetComponent<RectTransform>().localScale.x;
				finalY = (customFinalY > 0f) ? customFinalY : GetComponent<RectTransform>().localScale.y;
			} 
			else if (animationType == ImageAnimationType.sizechange) 
			{

				// With no custom bounce, the overshoot peak is a fixed 1.2.
				bounceScale = (bounceToCustomScale) ? customBounceScale : 1.2f;
				if (sizeChangeType == SizeChangeType.both) 
				{
					// A customFinalScale of exactly 1 counts as unset, and the current scale is
					// kept. Example: 0.5 gives a target of (0.5, 0.5, 0.5).
					finalScale = (customFinalScale != 1f )? Vector3.one * customFinalScale : GetComponent<RectTransform>().localScale;

				} 
				else if (sizeChangeType == SizeChangeType.onlyX) {
					finalX = (customFinalScale > 0f) ? customFinalScale : GetComponent<RectTransform>().localScale.x;

				} 
				else if (sizeChangeType == SizeChangeType.onlyY) {
					finalY = (customFinalScale > 0f) ? customFinalScale : GetComponent<RectTransform>().localScale.y;

				}
			} 
			else if (animationType == ImageAnimationType.move) 
			{
				if (isDebug)
					Debug.Log (GetComponent<RectTransform> ().anchoredPosition);
				
				// The laid-out position is the end of the slide. Init then moves the element away
				// by movementDist.
				finalY = GetComponent<RectTransform> ().anchoredPosition.y;
				finalX = GetComponent<RectTransform> ().anchoredPosition.x;
				originalSize = GetComponent<RectTransform> ().sizeDelta;

				originalPos = GetComponent<RectTransform> ().anchoredPosition;

				anchorMin = GetComponent<RectTransform>().anchorMin;
				anchorMax = GetComponent<RectTransform>().anchorMax;

				if (GetComponent<RectTransform> ().anchorMin.x != GetComponent<RectTransform> ().anchorMax.x
					|| GetComponent<RectTransform> ().anchorMin.y != GetComponent<RectTransform> ().anchorMax.y)
					tweenSize = GetComponent<RectTransform> ().rect.size;



			} 
			else if (animationType == ImageAnimationType.shake) 
			{
				finalPos = transform.localPosition;
				originalZRot = transform.localEulerAngles.z;
			}
		}
		initDone = true;
	}

	void Init()
	{
		if (initDone)
			return;

		originalPos = GetComponent<RectTransform> ().anchoredPosition;

		SetValue ();
		// Children stay hidden until Outro turns them on.
		for (int i = 0; i < childToActivate.Length; i++) 
		childToActivate [i].SetActive (false);

		if (animationType != ImageAnimationType.none) 
		{
			if (animationType == ImageAnimationType.fadein) 
			{
				if (GetComponent<CanvasGroup> () != null) 
				{
					// A zero-length tween applies the start alpha at once.
					LeanTween.alphaCanvas (GetComponent<CanvasGroup> (), startAlpha, 0f).setUseEstimatedTime (true);
				} 
				else if (GetComponent<Text> () != null) 
				{
					LeanTween.textAlpha (GetComponent<RectTransform> (), startAlpha, 0f).setUseEstimatedTime (true);
				}
				else {
					LeanTween.alpha (GetComponent<RectTransform> (), startAlpha,0f).setUseEstimatedTime (true);

				}

			} 
			else if (animationType == ImageAnimationType.openingwindow) 
			{
				LeanTween.scale (GetComponent<RectTransform> (), new Vector3(startingX,startingY,1), 0f).setUseEstimatedTime(true);
			} 
			else if (animationType == ImageAnimationType.sizechange) 
			{
				if (sizeChangeType == SizeChangeType.both) {
					// For both axes startingScale multiplies the current scale, while onlyX and
					// onlyY set an absolute value. Example: scale 1 with startingScale 0 starts at
					// 0.
					LeanTween.scale (gameObject, transform.localScale * startingScale, 0f).setUseEstimatedTime (true);
				} else if (sizeChangeType == SizeChangeType.onlyX) {
					LeanTween.scaleX (gameObject, startingScale, 0f).setUseEstimatedTime (true);
				} else if (sizeChangeType == SizeChangeType.onlyY) {
					LeanTween.scaleY (gameObject, startingScale, 0f).setUseEstimatedTime (true);
				}
			} 
			else if (animationType == ImageAnimationType.move) 
			{
				if (isDebug)
					Debug.Log (GetComponent<RectTransform> ().anchoredPosition);

				// The start lies on the side opposite the named direction. Example: finalX 0,
				// movementDist 200 and left start the element at x = 200, and the tween brings it
				// to 0.
				if (movementDest == MovementDest.left)
					GetComponent<RectTransform> ().anchoredPosition = new Vector2 (finalX + movementDist, originalPos.y);
				else if (movementDest == MovementDest.right)
					GetComponent<RectTransform> ().anchoredPosition = new Vector2 (finalX - movementDist, originalPos.y);
				else if (movementDest == MovementDest.up)
					GetComponent<RectTransform> ().anchoredPosition = new Vector2 (originalPos.x, finalY - movementDist);
				else if (movementDest == MovementDest.down)
					GetComponent<RectTransform> ().anchoredPosition = new Vector2 (originalPos.x, finalY + movementDist);


				if (isDebug)
					Debug.Log (GetComponent<RectTransform> ().anchoredPosition);
			}
			else if (animationType == ImageAnimationType.shake) 
			{
				finalPos = transform.localPosition;
				originalZRot = transform.localEulerAngles.z;
			}
		}
		initDone = true;
	}

	/// <summary>
	/// Re-enables the object after delay seconds. Unlike the other tweens here, it is not set to
	/// estimated time.
	/// </summary>
	public void DelayEnable (float delay)
	{
		LeanTween.delayedCall (delay, () => {
			gameObject.SetActive (true);
		});
	}

	/// <summary>
	/// Only OnEnable passes selfCall true. An outside call does nothing unless waitForScriptCall is
	/// set, and OnEnable's own call does nothing when it is set.
	/// </summary>
	public void StartAnimation(bool selfCall = false)
	{
		if (waitForScriptCall && selfCall)
			return;

		if (!waitForScriptCall && !selfCall)
			return;

		// Ignores a call made within animationTime of the last start. Example: animationTime 0.5
		// and a start at 10.0 make a call at 10.3 return, since 0.3 < 0.5 and 10.3 > 0.5. The
		// guard is off while Time.time is still no more than animationTime.
		if (Time.time - startTime < animationTime && Time.time > animationTime)
			return;

		if (waitForScriptCall) 
		{
			Init ();
			// In script-driven mode the activation delay is handled here in place of OnEnable.
			// Hiding and re-enabling the object goes back through OnEnable, which then only calls
			// Init, so the delayed call starts the animation again, past the delay this time.
			if (activationDelay > 0f && !delayTriggered) 
			{
				Init ();
				gameObject.SetActive (false);
				LeanTween.delayedCall (activationDelay, () => {
					DelayedActivation();
					StartAnimation();
				}).setUseEstimatedTime (true);
				delayTriggered = true;
				return;
			} 
			else if (activationDelay > 0f && delayTriggered) 
			{
				delayTriggered = false;
			}
		}

		if (onTop) 
		{
			// Keeps the old index so Outro can put the element back. Until then it draws above its
			// siblings.
			currPos = transform.GetSiblingIndex();
			transform.SetAsLastSibling ();
		}

		// Start time read by the restart guard above.
		startTime = Time.time;

		if (animationType != ImageAnimationType.none) 
		{
			if (animationType == ImageAnimationType.fadein) 
			{
				if (GetComponent<CanvasGroup> () != null)
				{
					LeanTween.alphaCanvas (GetComponent<CanvasGroup> (), finalAlpha, animationTime).setEase (alphaEase).setOnComplete (() => {
						Outro ();
					}).setUseEstimatedTime(true);
				}
				else if (GetComponent<Text> () != null) 
				{
					LeanTween.textAlpha (GetComponent<RectTransform> (), finalAlpha, animationTime).setEase (alphaEase).setOnComplete (() => {
						Outro ();
					}).setUseEstimatedTime (true);
				} 
				else
				{
					LeanTween.alpha (GetComponent<RectTransform> (), finalAlpha, animationTime).setEase (alphaEase).setOnComplete (() => {
						Outro ();
					}).setUseEstimatedTime (true);
				}
			} 
			else if (animationType == ImageAnimationType.openingwindow) 
			{
				if (windowOpeningType == WindowOpeningType.onlyX) 
				{
					LeanTween.scaleX (gameObject, finalX, animationTime).setEase (xEase).setOnComplete (() => {
						Outro ();
					}).setUseEstimatedTime(true);
				} 
				else if (windowOpeningType == WindowOpeningType.onlyY) 
				{
					LeanTween.scaleY (gameObject, finalY, animationTime).setEase (yEase).setOnComplete (() => {
						Outro ();
					}).setUseEstimatedTime(true);
				} 
				else if (windowOpeningType == WindowOpeningType.XthenY)
				{
					LeanTween.scaleX (gameObject, finalX, animationTime).setEase (xEase).setOnComplete (() => {
						LeanTween.scaleY (gameObject, finalY, animationTime).setEase (yEase).setOnComplete (() => {
							Outro ();
						}).setUseEstimatedTime(true);
					}).setUseEstimatedTime(true);
				} 
				else if (windowOpeningType == WindowOpeningType.YthenX)
				{
					LeanTween.scaleY (gameObject, finalY, animationTime).setEase (yEase).setOnComplete (() => {
						LeanTween.scaleX (gameObject, finalX, animationTime).setEase (xEase).setOnComplete (() => {
							Outro ();
						}).setUseEstimatedTime(true);
					}).setUseEstimatedTime(true);
				} 
				else if (windowOpeningType == WindowOpeningType.XYtogether)
				{
					// The X tween has no callback. Outro hangs off the Y tween, which has the same
					// length, so both axes finish together.
					LeanTween.scaleX (gameObject, finalX, animationTime).setEase (xEase).setUseEstimatedTime(true);
					LeanTween.scaleY (gameObject, finalY, animationTime).setEase (yEase).setOnComplete (() => {
						Outro ();
					}).setUseEstimatedTime(true);
				}
			} 
			else if (animationType == ImageAnimationType.sizechange) 
			{
				// Resets the pass counter so each start runs the full set of repeats.
				followupCount = 0;
				SizeChangeFollowup ();
			} 
			else if (animationType == ImageAnimationType.move) 
			{
				if (isDebug)
					Debug.Log (GetComponent<RectTransform> ().anchoredPosition);

				if (movementDest == MovementDest.right || movementDest == MovementDest.left)
				{
					LeanTween.moveX(GetComponent<RectTransform> (), finalX, animationTime).setEase (movementEase).setOnComplete (() => {
						Outro ();
					}).setUseEstimatedTime(true);

				} 
				else 
				{
					LeanTween.moveY(GetComponent<RectTransform> (), finalY, animationTime).setEase (movementEase).setOnComplete (() => {
						Outro ();
					}).setUseEstimatedTime(true);
				}
				if (isDebug)
					Debug.Log (GetComponent<RectTransform> ().anchoredPosition);
			}
			else if (animationType == ImageAnimationType.shake) 
			{
				// Resets the time budget that Shake spends.
				currentCount = 0;
				Shake ();
			}
		}
	}

	/// <summary>
	/// Each call schedules one out-and-back pair, and the up flag alternates the direction between
	/// calls. currentCount grows by shakeRate per call, and once it passes animationTime the call
	/// ends in Outro. Example: animationTime 1 and shakeRate 0.5 pass the check at 0, 0.5 and 1.0,
	/// so three pairs run, and the fourth call finishes.
	/// </summary>
	void Shake(bool up = false)
	{
		shakecount++;
		if (currentCount <= animationTime) 
		{
			if (up) 
			{
				if (rotateShake) 
				{
					// Rotates by shakeAmount and then back by the same amount, each leg taking
					// half of shakeRate.
					LeanTween.rotateAroundLocal (gameObject, Vector3.forward, shakeAmount, shakeRate / 2).setOnComplete (() => {
						LeanTween.rotateAroundLocal (gameObject, Vector3.forward, -shakeAmount, shakeRate / 2).setOnComplete (() => {
							Shake ();
						}).setUseEstimatedTime(true);
					}).setUseEstimatedTime(true);
				}
				else 
				{
					// The inner target is worked out when the outer tween completes, from the
					// moved position, so the pair returns close to where it began instead of
					// drifting.
					LeanTween.moveLocal (gameObject, transform.localPosition + new Vector3 (shakeAmount, shakeAmount), shakeRate / 2).setOnComplete (() => {
						LeanTween.moveLocal (gameObject, transform.localPosition - new Vector3 (shakeAmount, shakeAmount), shakeRate / 2).setOnComplete (() => {
							Shake ();
						}).setUseEstimatedTime(true);
					}).setUseEstimatedTime(true);
				}
			}
			else
			{
				if (rotateShake) 
				{
					LeanTween.rotateAroundLocal (gameObject, Vector3.forward, -shakeAmount, shakeRate / 2).setOnComplete (() => {
						LeanTween.rotateAroundLocal (gameObject, Vector3.forward, shakeAmount, shakeRate / 2).setOnComplete (() => {
							Shake (true);
						}).setUseEstimatedTime(true);
					}).setUseEstimatedTime(true);
				}
				else 
				{
					LeanTween.moveLocal (gameObject, transform.localPosition - new Vector3 (shakeAmount, shakeAmount), shakeRate / 2).setOnComplete (() => {
						LeanTween.moveLocal (gameObject, transform.localPosition + new Vector3 (shakeAmount, shakeAmount), shakeRate / 2).setOnComplete (() => {
							Shake (true);
						}).setUseEstimatedTime(true);
					}).setUseEstimatedTime(true);
				}
			}
		} 
		else 
		{
			Outro ();
		}

		// The counter is increased after the next tweens are scheduled; each start resets it.
		currentCount += shakeRate;
	}

	/// <summary>
	/// Counts passes of SizeChangeFollowup. With sizechangeFollowupAmount N, passes 0 through N
	/// run, which is N + 1 size changes, and the next call goes to Outro. Example: N = 0 gives a
	/// single pass.
	/// </summary>
	int followupCount;
	void SizeChangeFollowup()
	{
		if (followupCount <= sizechangeFollowupAmount) 
		{
			if (sizeChangeType == SizeChangeType.both) 
			{
				if (sizechangeBounce)
				{
					// On both axes the bounce splits animationTime into a third up and two thirds
					// down. Example: 0.9 gives 0.3 and 0.6. The single-axis bounces use the full
					// animationTime for each leg.
					LeanTween.scale (gameObject, Vector3.one * bounceScale, (customBounceTime)? beforeBounceTime: animationTime/3).setEase (scaleEase).setOnComplete (() => {
						LeanTween.scale (gameObject, finalScale, (customBounceTime)? bounceTime : animationTime/1.5f).setEase (bounceEase).setOnComplete (() => {
							SizeChangeFollowup ();
						}).setUseEstimatedTime(true);
					}).setUseEstimatedTime(true);
				} 
				else 
				{
					LeanTween.scale (gameObject, finalScale, animationTime).setEase (scaleEase).setOnComplete (() => {
						SizeChangeFollowup ();
					}).setUseEstimatedTime(true);
				}
			} 
			else if (sizeChangeType == SizeChangeType.onlyX) {
				if (sizechangeBounce) 
				{
					LeanTween.scaleX (gameObject, bounceScale, (customBounceTime)? beforeBounceTime: animationTime).setEase (scaleEase).setOnComplete (() => {
						LeanTween.scaleX (gameObject, finalX, (customBounceTime)? bounceTime :animationTime).setEase (bounceEase).setOnComplete (() => {
							SizeChangeFollowup ();
						}).setUseEstimatedTime(true);
					}).setUseEstimatedTime(true);
				} 
				else 
				{
					LeanTween.scaleX (gameObject, finalX, animationTime).setEase (scaleEase).setOnComplete (() => {
						SizeChangeFollowup ();
					}).setUseEstimatedTime(true);
				}
			} 
			else if (sizeChangeType == SizeChangeType.onlyY) {
				if (sizechangeBounce) {
					LeanTween.scaleY (gameObject, bounceScale, (customBounceTime)? beforeBounceTime: animationTime).setEase (scaleEase).setOnComplete (() => {
						LeanTween.scaleY (gameObject, finalY, (customBounceTime)? bounceTime: animationTime).setEase (bounceEase).setOnComplete (() => {
							SizeChangeFollowup ();
						}).setUseEstimatedTime(true);
					}).setUseEstimatedTime(true);
				} 
				else 
				{
					LeanTween.scaleY (gameObject, finalY, animationTime).setEase (scaleEase).setOnComplete (() => {
						SizeChangeFollowup ();
					}).setUseEstimatedTime(true);
				}
			}
		}
		else
			Outro ();

		// Increased after the tweens are scheduled. Their callbacks run later, so the next check
		// sees the new count.
		followupCount++;

	}

	/// <summary>
	/// Clearing initDone lets the next enable or start run Init again and reapply the start state,
	/// while the recorded targets stay as they are.
	/// </summary>
	void Outro ()
	{
		FinalInspection ();
		if (onTop) {
			transform.SetSiblingIndex (currPos);
		}

		initDone = false;
		for (int i = 0; i < childToActivate.Length; i++) 
			childToActivate [i].SetActive (true);

		if (invokeEvent)
			myUnityEvent.Invoke ();

	}

	/// <summary>
	/// Writes the exact end values in case a tween stopped short. Move needs nothing here, because
	/// its tween ends on finalX or finalY.
	/// </summary>
	void FinalInspection()
	{
		if (animationType != ImageAnimationType.none) 
		{
			if (animationType == ImageAnimationType.fadein) 
			{
				if (GetComponent<CanvasGroup> () != null) 
					GetComponent<CanvasGroup> ().alpha = (customFinalAlpha > 0)? customFinalAlpha : finalAlpha;
				else if (GetComponent<Text> () != null) 
					GetComponent<Text> ().color = new Color (GetComponent<Text> ().color.r, GetComponent<Text> ().color.g, GetComponent<Text> ().color.b, (customFinalAlpha > 0)? customFinalAlpha : finalAlpha);
				else 
					GetComponent<Image> ().color = new Color (GetComponent<Image> ().color.r, GetComponent<Image> ().color.g, GetComponent<Image> ().color.b, (customFinalAlpha > 0)? customFinalAlpha : finalAlpha);

			} 
			else if (animationType == ImageAnimationType.openingwindow) 
			{
				GetComponent<RectTransform> ().localScale = new Vector2 ((customFinalX>0)? customFinalX : finalX,(customFinalY>0)? customFinalY : finalY);

			} 
			else if (animationType == ImageAnimationType.sizechange) 
			{

				bounceScale = (bounceToCustomScale) ? customBounceScale : 1.2f;
				if (sizeChangeType == SizeChangeType.both) 
				{
					GetComponent<RectTransform> ().localScale = (customFinalScale != 1f)? Vector3.one * customFinalScale : finalScale;

				} 
				else if (sizeChangeType == SizeChangeType.onlyX) {
					GetComponent<RectTransform> ().localScale = new Vector2 ((customFinalScale > 0) ? customFinalScale : finalX, GetComponent<RectTransform> ().localScale.y);

				} 
				else if (sizeChangeType == SizeChangeType.onlyY) {
					GetComponent<RectTransform> ().localScale = new Vector2 (GetComponent<RectTransform> ().localScale.x, (customFinalScale > 0)? customFinalScale : finalY);
				}
			} 
			else if (animationType == ImageAnimationType.move) 
			{
			} 
			else if (animationType == ImageAnimationType.shake) 
			{
				// Puts back the rest position and Z rotation recorded by SetValue or Init,
				// removing any offset left by the shake tweens.
				transform.localPosition = finalPos;
				transform.localEulerAngles = new Vector3 (transform.localEulerAngles.x, transform.localEulerAngles.y, originalZRot);
			}
		}
	}

	/// <summary>
	/// Turning the object back on runs OnEnable again, which sees delayTriggered and goes on to the
	/// animation.
	/// </summary>
	void DelayedActivation()
	{
		gameObject.SetActive (true);
	}
}
