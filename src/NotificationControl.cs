/*
 * Animates an attention marker in the mode set by type. Wiggle rotates the image back and forth,
 * and blink fades this object's CanvasGroup between alphaMin and alphaMax. Both loop by
 * rescheduling themselves from LeanTween completion callbacks. They run in bursts counted by
 * actionCount, with a two-second pause between bursts, and they stop at the next step once the
 * object is inactive.
 */
using UnityEngine;

[RequireComponent(typeof(CanvasGroup))]
public class NotificationControl: MonoBehaviour
{
	public NotificationType type;

	public GameObject image;

	[Range(0, 1)]
	public float alphaMin;

    [Range(0, 1)]
    public float alphaMax = 1;
    public float blinkDelay;

	private int currPos = 1;

	private int actionCount = 0;
	private int actionMaxCount = 6;

	void Start()
    {
        
    }
    /// <summary>
    /// Each enable cancels the steps the last loop left pending, then resets rotation or alpha
    /// instantly (duration 0) before the loop starts, so a restart does not begin mid-motion.
    /// </summary>
    void OnEnable()
    {
		switch (type)
        {
			case NotificationType.wiggle:
				LeanTween.cancel(image);
				LeanTween.rotateZ(image, 0, 0);
                Wiggle();
				break;
			case NotificationType.blink:
				LeanTween.cancel(gameObject);
				LeanTween.alphaCanvas(GetComponent<CanvasGroup>(), alphaMax, 0);
                Blink();
				break;
		}
    }

	void Wiggle()
	{
		if (this.gameObject == null)
			return;

		if (!this.gameObject.activeSelf)
			return;

		// Each burst holds seven steps. The count runs from 1 to 7, and the step that reaches 7
		// ends in the pause. The next call then resets the count to 0 before counting again.
		if (actionCount > actionMaxCount)
		{
			actionCount = 0;
		}
		actionCount++;

		// Flipping the sign on each call makes the swing alternate between -15 and +15 degrees,
		// starting at -15.
		currPos *= -1;
		LeanTween.rotateZ(image, currPos * 15f, 0.05f)
			.setOnComplete(() => {
				if (actionCount > actionMaxCount)
				{
					LeanTween .rotateZ(image, 0, 0.025f) 
						.setOnComplete(
							() => {
								LeanTween.delayedCall(
									image,
									2, 
									() => {
										Wiggle();
									}
								);
							}
						);
				}
				else
				{
					Wiggle();
				}
			});
        
	}

	void Blink()
	{
		if (this.gameObject == null)
			return;

		if (!this.gameObject.activeSelf)
			return;

		if (actionCount > actionMaxCount)
		{
			actionCount = 0;
		}
		actionCount++;

		LeanTween.alphaCanvas(GetComponent<CanvasGroup>(), alphaMin, blinkDelay)
			.setOnComplete(
				()=> {
					LeanTween.alphaCanvas(GetComponent<CanvasGroup>(), alphaMax, blinkDelay)
						.setOnComplete(
							() => {
								if (actionCount > actionMaxCount)
								{
									LeanTween.delayedCall(
										gameObject,
										2,
										() => {
											Blink();
										}
									);
								} else
                                {
                                    Blink();
                                }
							}
						);
				}
			);
        
	}
}
