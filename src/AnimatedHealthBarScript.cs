/*
 * Drives a two-layer health bar. The front fill jumps to the new health while a back fill trails
 * behind, and a glow strip marks the gap between them. ReduceHealth lowers the front fill and
 * then, after a delay, tweens the back fill down to it. IncreaseHealth tweens the front fill up
 * and then snaps the back fill to match. Each method first cancels tweens on the objects it
 * drives, so a new change interrupts the last one instead of stacking.
 */
using UnityEngine;
using UnityEngine.UI;

public class AnimatedHealthBarScript : MonoBehaviour {
    [Header("Animated HealthBar Script")]
    [Tooltip("Object fill yang di belakang")]
    public RectTransform backWhiteFill;
    [Tooltip("Object fill yang di depan")]
    public RectTransform frontFill;
    [Tooltip("Delay antara frontfill berkurang dan backfill mulai berkurang")]
    public float initialDelay;
    [Tooltip("Durasi pergerakan backfill saat berkurang (saat bertambah durasi nya dibagi 2)")]
    public float duration;
    [Tooltip("Health maximum")]
    public int maxHealth;
    [Tooltip("Health saat ini")]
    public int currentHealth;
    [Tooltip("Object glow saat health bertambah")]
    public RectTransform healthIncreaseGlow;
    [Tooltip("Object glow saat health berkurang")]
    public RectTransform healthDecreaseGlow;
    [Tooltip("Object-object text untuk display value health")]
    public Text[] healthText;

    /// <summary>
    /// Both fills start equal at currentHealth/maxHealth, so there is no gap or glow before the
    /// first change.
    /// </summary>
    private void  Start() {
        backWhiteFill.GetComponent<Image>().fillAmount =((float)currentHealth)/maxHealth;
        frontFill.GetComponent<Image>().fillAmount = ((float)currentHealth) / maxHealth;
        foreach (Text t in healthText) {
            t.text = string.Empty + currentHealth;
        }
    }

    private void  Update() {

    }

    /// <summary>
    /// Refills to maxHealth and sets both fills and every text at once, without tweens.
    /// </summary>
    public void ResetHealth() {
        currentHealth = maxHealth;
        backWhiteFill.GetComponent<Image>().fillAmount = ((float)currentHealth) / maxHealth;
        frontFill.GetComponent<Image>().fillAmount = ((float)currentHealth) / maxHealth;
        foreach (Text t in healthText) {
            t.text = string.Empty + currentHealth;
        }
    }

    public void ReduceHealth(int healthReduced) {
        LeanTween.cancel(backWhiteFill.gameObject);
        // Passing true runs the cancelled tween's completion, so a rise still running from
        // IncreaseHealth finishes at once: the back fill matches the front and the texts show
        // currentHealth.
        LeanTween.cancel(frontFill.gameObject, true);
        frontFill.GetComponent<Image>().fillAmount = ((float)currentHealth) / maxHealth;
        float fillBack = backWhiteFill.GetComponent<Image>().fillAmount;
        float fillFront = frontFill.GetComponent<Image>().fillAmount;
        float delay = initialDelay;
        // A back fill above the front means an earlier drain was cut off, so the new drain starts
        // with no delay. A back fill below the front, as after a rise, is lifted to the front
        // first.
        if (fillBack > fillFront) {
            delay = 0f;
        }
        else if (fillBack < fillFront) {
            backWhiteFill.GetComponent<Image>().fillAmount = fillFront;
            fillBack = backWhiteFill.GetComponent<Image>().fillAmount;
        }

        // With a bar width of 200 and health going from 80 to 60 out of 100, the glow is placed at
        // x = 120 with width 200 × (0.8 − 0.6) = 40.
        frontFill.GetComponent<Image>().fillAmount = ((float)(currentHealth-healthReduced))/maxHealth;
        fillFront = frontFill.GetComponent<Image>().fillAmount;
        LeanTween.alpha(healthDecreaseGlow, 0.8f, 0.025f);
        healthDecreaseGlow.anchoredPosition = new Vector2(frontFill.sizeDelta.x * fillFront, healthDecreaseGlow.anchoredPosition.y);
        healthDecreaseGlow.sizeDelta = new Vector2(frontFill.sizeDelta.x * (fillBack - fillFront), healthDecreaseGlow.sizeDelta.y);
        // The glow's left edge stays on the front fill while its width shrinks with the back fill,
        // reaching zero when the fills meet; then it fades.
        LeanTween.delayedCall(backWhiteFill.gameObject, delay, () => {
            LeanTween.value(backWhiteFill.gameObject, (float newFill) => {
            backWhiteFill.GetComponent<Image>().fillAmount = newFill;
            healthDecreaseGlow.anchoredPosition = new Vector2(frontFill.sizeDelta.x * fillFront, healthDecreaseGlow.anchoredPosition.y);
            healthDecreaseGlow.sizeDelta = new Vector2(frontFill.sizeDelta.x * (newFill - fillFront), healthDecreaseGlow.sizeDelta.y);
        },

          fillBack, fillFront, duration).setOnComplete(()=> {
                LeanTween.alpha(healthDecreaseGlow, 0f, 0.1f);
              });
           });
    }



    public void IncreaseHealth(int healthIncreased) {
        LeanTween.cancel(frontFill.gameObject);
        LeanTween.cancel(healthDecreaseGlow.gameObject);
        LeanTween.alpha(healthDecreaseGlow, 0f, 0.1f);
        float fillFront = frontFill.GetComponent<Image>().fillAmount;
        currentHealth = currentHealth + healthIncreased;
        LeanTween.alpha(healthIncreaseGlow, 1f, 0.1f);
        LeanTween.value(frontFill.gameObject, (float newFill) => {
            frontFill.GetComponent<Image>().fillAmount = newFill;
            healthIncreaseGlow.anchoredPosition = new Vector2(frontFill.sizeDelta.x * newFill, healthIncreaseGlow.anchoredPosition.y);
            foreach (Text t in healthText) {
                // Texts count up during the tween, and CeilToInt rounds up, so a fill of 0.425 out
                // of 100 shows 43.
                t.text = string.Empty + Mathf.CeilToInt(newFill * maxHealth);
            }
        },
        fillFront, ((float)currentHealth)/maxHealth, duration/2).setOnComplete(()=> {
            LeanTween.alpha(healthIncreaseGlow, 0f, 0.2f);
            // The back fill is matched only when the rise ends, so during the rise it can sit
            // below the front.
            backWhiteFill.GetComponent<Image>().fillAmount = frontFill.GetComponent<Image>().fillAmount;
            foreach (Text t in healthText) {
                t.text = string.Empty + currentHealth;
            }
        });
    }
}
