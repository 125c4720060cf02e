/*
 * Animates one special-shop card. OnEnable caches the bar and gold-border children, caps the added
 * fragments, and resets the fill, texts and overlay alphas. MoveCard flies the card to its slot
 * with a scale overshoot. MoveBar then slides the bar and fills it by the added fragments. When
 * the fill finishes, a complete card plays CompleteAnimation, and otherwise the parent's sixth
 * child is activated directly. CloseCard shrinks the card to nothing.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Script untuk animasi kartu special shop, di-attach ke MASING2 KARTU
/// </summary>
public class SpecialShopCardAnimationScript : MonoBehaviour
{

    /// <summary>
    /// Jumlah maximum fragment dari item ini
    /// </summary>
    [Tooltip("Jumlah maximum fragment dari item ini")]
    public float maxFragments;
    /// <summary>
    /// Fragment yang dimiliki player saat ini
    /// </summary>
    [Tooltip("Fragment yang dimiliki player saat ini")]
    public float currentFragments;
    /// <summary>
    /// Jumlah fragment yang ditambah
    /// </summary>
    [Tooltip("Jumlah fragment yang ditambah")]
    public float fragmentsAdded;

    /// <summary>
    /// Cached in OnEnable, so MoveBar and CompleteAnimation need OnEnable to have run first.
    /// </summary>
    Transform bar;
    Transform goldBorder;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    private void OnEnable()
    {
        bar = gameObject.transform.GetChild(1);
        goldBorder = gameObject.transform.GetChild(0);

        // Caps the total at max. For example, max 10, current 8 and added 5 leave added at 2, so
        // the fill ends at exactly 1.
        if (currentFragments + fragmentsAdded > maxFragments)
        {
            fragmentsAdded = maxFragments - currentFragments;
        }
        // The fill starts at current/max, for example 8/10 = 0.8.
        bar.GetChild(0).transform.GetChild(0).GetComponent<Image>().fillAmount = currentFragments / maxFragments;
        bar.GetChild(1).GetComponent<Text>().text = currentFragments + "/" + maxFragments;
        goldBorder.GetComponent<RectTransform>().localScale = Vector2.one;
        gameObject.transform.GetChild(2).transform.GetChild(0).transform.GetChild(2).transform.GetChild(0).GetComponent<Text>().text = "x "+fragmentsAdded;

        // Both overlays start invisible. MoveCard flashes child 5, and CompleteAnimation fades
        // child 3 up to 0.75.
        Color temp = gameObject.transform.GetChild(2).transform.GetChild(0).transform.GetChild(3).GetComponent<Image>().color;
        temp.a = 0;
        gameObject.transform.GetChild(2).transform.GetChild(0).transform.GetChild(3).GetComponent<Image>().color = temp;

        Color temp2 = gameObject.transform.GetChild(2).transform.GetChild(0).transform.GetChild(5).GetComponent<Image>().color;
        temp2.a = 0;
        gameObject.transform.GetChild(2).transform.GetChild(0).transform.GetChild(5).GetComponent<Image>().color = temp2;

        // Hidden until CompleteAnimation shows it.
        gameObject.transform.GetChild(3).gameObject.SetActive(false);
    }

    public void MoveCard(Vector2 endPos, Vector2 endScale, float moveTime)
    {
        LeanTween.alpha(gameObject.transform.GetChild(2).transform.GetChild(0).transform.GetChild(5).GetComponent<RectTransform>(), 1, moveTime/2);
        // Grows to 1.5× endScale while the move tween runs, then bounces back. For example, a
        // scale of 1 goes to 1.5 and then back to 1.
        LeanTween.scale(gameObject.GetComponent<RectTransform>(), endScale + new Vector2(0.50f*endScale.x, 0.50f*endScale.y), moveTime).setEaseOutQuart().setOnComplete(() =>
        {
            LeanTween.alpha(this.gameObject.transform.GetChild(2).transform.GetChild(0).transform.GetChild(5).GetComponent<RectTransform>(), 0, moveTime/2);
            LeanTween.scale(this.gameObject.GetComponent<RectTransform>(), endScale, moveTime).setEaseOutBounce();
        });
        LeanTween.move(gameObject.GetComponent<RectTransform>(), endPos, moveTime).setEaseOutCubic();
    }

    public void MoveBar(Vector2 endPos, float moveTime, bool isComplete = false)
    {
        // After the bar slides and a further half-moveTime wait, the fill tweens from its current
        // value to current + added/max, for example 0.8 to 1.0. The text shows ceil(fill×max) each
        // frame, so a fill of 0.85 with max 10 shows 9.
        LeanTween.move(bar.GetComponent<RectTransform>(), endPos, moveTime).setEaseOutCubic().setOnComplete(() =>
        {
            LeanTween.delayedCall(gameObject, moveTime/2, () =>
            {
                float currentFill = bar.transform.GetChild(0).transform.GetChild(0).GetComponent<Image>().fillAmount;

                LeanTween.value(gameObject, (float newFill) =>
                {
                    bar.transform.GetChild(0).transform.GetChild(0).GetComponent<Image>().fillAmount = newFill;
                    bar.transform.GetChild(1).GetComponent<Text>().text = Mathf.Ceil(newFill * maxFragments) + "/" + maxFragments;
                }, currentFill, (currentFill + (fragmentsAdded/maxFragments)), moveTime).setEaseOutQuad().setOnComplete(() =>
                {
                if (isComplete)
                    {
                        CompleteAnimation(moveTime);
                    }
                    else if(!isComplete) {
                        transform.parent.transform.GetChild(5).gameObject.SetActive(true);
                    }
                });
            });
        });
    }

    void CompleteAnimation(float moveTime)
    {
        // Uses the card's scale at call time, so the pulse returns to it.
        Vector2 endScale = gameObject.GetComponent<RectTransform>().localScale;
        LeanTween.delayedCall(moveTime/2, () =>
        {
            gameObject.transform.GetChild(3).gameObject.SetActive(true);
        });
        LeanTween.scale(goldBorder.GetComponent<RectTransform>(), new Vector2(1.1f, 1.1f), moveTime).setEaseOutQuart();
        LeanTween.alpha(gameObject.transform.GetChild(2).transform.GetChild(0).transform.GetChild(3).GetComponent<RectTransform>(), 0.75f, moveTime).setEaseInOutQuart();
        // Grows 1.25× over 1.5×moveTime, then eases back to the start scale.
        LeanTween.scale(gameObject.GetComponent<RectTransform>(), endScale + new Vector2(0.25f*endScale.x, 0.25f*endScale.y), moveTime*1.5f).setEaseOutQuart().setOnComplete(() =>
        {
            LeanTween.scale(gameObject.GetComponent<RectTransform>(), endScale, moveTime).setEaseInExpo();
            // The parent's sixth child appears 0.5 s after the shrink back begins.
            LeanTween.delayedCall(0.5f, () =>
            {
                gameObject.transform.parent.transform.GetChild(5).gameObject.SetActive(true);
            });

        });
    }

    public void CloseCard(float moveTime)
    {
        // Scales to zero, ending invisible until OnEnable-driven setup runs again.
        LeanTween.scale(gameObject.GetComponent<RectTransform>(), new Vector3(0, 0, 0), moveTime).setEaseInBack();
    }
}
