/*
 * Animates a reward card through several stages. OnEnable resets it, MoveCard flies it into place,
 * and MoveBar slides and fills its fragment bar. When asked, CompleteAnimation turns it into a
 * gold reward, and CloseCard sends it off screen. Children are found by index (border 0, bar 1,
 * nested image group 2, extra object 3), so that hierarchy order must be kept. The three hidden
 * fragment fields must be set before the card is enabled, since OnEnable reads them.
 */
using UnityEngine.UI;
using UnityEngine;

public class ChestCardAnimationScript : MonoBehaviour {
    [HideInInspector]
    public float maxFragments;
    [HideInInspector]
    public float currentFragments;
    [HideInInspector]
    public float fragmentsAdded;

    public Image imgIcon;
    public Text txtName;
    public Image coinImage;
    public GameObject fragmentFrame;
    public Text fragmentAmountText;

    private Transform bar;
    private Transform goldBorder;
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    /// <summary>
    /// Runs on every enable, so a reused card returns to its start state. If currentFragments
    /// already exceeds maxFragments, fragmentsAdded is zeroed so the bar will not fill any further.
    /// </summary>
    void OnEnable() {
        if (currentFragments > maxFragments) {
            fragmentsAdded = 0;
        }
        bar = transform.GetChild (1);
        goldBorder = transform.GetChild(0);
        bar.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 10);
        bar.GetComponent<RectTransform>().localScale = Vector2.one;
        bar.GetChild(0).transform.GetChild(0).GetComponent<Image>().fillAmount = currentFragments / maxFragments;
        bar.GetChild(1).GetComponent<Text>().text = currentFragments + "/" + maxFragments;
        goldBorder.GetComponent<RectTransform>().localScale = Vector2.one;
        imgIcon.GetComponent<RectTransform>().localScale = Vector3.one;
        // The coin is squashed to zero width here and is opened by CompleteAnimation as the icon
        // closes.
        coinImage.GetComponent<RectTransform>().localScale = new Vector3(0, 1, 1);
        txtName.GetComponent<RectTransform>().localScale = Vector3.one;
        // Two images in the nested group get their alpha reset, and child 3 stays hidden until
        // CompleteAnimation activates it.
        Image img = this.transform.GetChild(2).transform.GetChild(0).transform.GetChild(5).GetComponent<Image>();
        Color col = img.color;
        col.a = 1;
        img.color = col;
        col = this.gameObject.transform.GetChild(2).transform.GetChild(0).transform.GetChild(3).GetComponent<Image>().color;
        col.a = 0;
        this.gameObject.transform.GetChild(2).transform.GetChild(0).transform.GetChild(3).GetComponent<Image>().color = col;
        this.gameObject.transform.GetChild(3).gameObject.SetActive(false);
    }

    public void MoveCard(Vector2 endPos, Vector2 endScale, float moveTime) {
        // The card overshoots to 1.5 × endScale while moving; for example, (1, 1) grows to (1.5,
        // 1.5). It then bounces back to endScale while the group's last child fades over half the
        // time.
        LeanTween.scale(this.gameObject.GetComponent<RectTransform>(), endScale + new Vector2(0.5f * endScale.x, 0.5f * endScale.y), moveTime).setEaseOutQuart().setOnComplete(()=> {
            LeanTween.alpha(this.gameObject.transform.GetChild(2).transform.GetChild(0).transform.GetChild(this.gameObject.transform.GetChild(2).transform.GetChild(0).transform.childCount - 1).GetComponent<RectTransform>(), 0, moveTime/2);
            LeanTween.scale(this.gameObject.GetComponent<RectTransform>(), endScale, moveTime).setEaseOutBounce();
        });
        LeanTween.move(transform.GetComponent<RectTransform>(), endPos, moveTime).setEaseOutCubic();
    }

    public void MoveBar(Vector2 endPos, float moveTime, bool isComplete = false) {
		// Avatar and Emoji cards get no bar animation, and this early return also skips
		// CompleteAnimation.
		if (txtName.text.Equals ("Avatar") || txtName.text.Equals ("Emoji")) {
			return;
		}
        LeanTween.move(bar.GetComponent<RectTransform>(), endPos, moveTime).setEaseOutCubic().setOnComplete(()=> {
            LeanTween.delayedCall(gameObject, moveTime/2, ()=> {
                float currentFill = bar.transform.GetChild(0).transform.GetChild(0).GetComponent<Image>().fillAmount;
                LeanTween.value(gameObject, (float newFill)=> {
                    bar.transform.GetChild(0).transform.GetChild(0).GetComponent<Image>().fillAmount = newFill;
                    // The label counts up only while the total stays below maxFragments; otherwise
                    // it keeps the text set in OnEnable. For example, 4 of 10 with 3 added fills
                    // from 0.4 to 0.7 and the label rises to 7/10.
                    if (currentFragments + fragmentsAdded < maxFragments) {
                        bar.transform.GetChild(1).GetComponent<Text>().text = Mathf.Ceil(newFill * maxFragments) + "/" + maxFragments;
                    }
                },
                currentFill, currentFill + fragmentsAdded / maxFragments,moveTime).setEaseOutQuad().setOnComplete(()=> {
                    if (isComplete) {
                        CompleteAnimation(moveTime);
                    }
                });
            });
        });
    }

    private void CompleteAnimation(float moveTime) {
        // The card's current scale is used as the rest scale for a pulse up to 1.25 × and back
        // down.
        Vector2 endScale = transform.GetComponent<RectTransform>().localScale;
        LeanTween.delayedCall(moveTime / 2, ()=> {
             this.gameObject.transform.GetChild(3).gameObject.SetActive(true);
        });
        LeanTween.scale(goldBorder.GetComponent<RectTransform>(), new Vector2(1.1f, 1.1f), moveTime).setEaseOutQuart();
        LeanTween.scale(this.gameObject.GetComponent<RectTransform>(), endScale + new Vector2(0.25f * endScale.x, 0.25f * endScale.y), moveTime*1.25f).setEaseOutQuart().setOnComplete(()=> {
            LeanTween.scale(this.gameObject.GetComponent<RectTransform>(), endScale, moveTime).setEaseInExpo();
        });
        // The icon and name squash to zero width, then the coin opens and the name returns showing
        // 100 gold per added fragment, so 3 fragments reads + 300 gold.
        LeanTween.scale(imgIcon.GetComponent<RectTransform>(), new Vector3(0, 1, 1), moveTime).setEaseInCubic().setOnComplete(()=> {
            LeanTween.scale(coinImage.GetComponent<RectTransform>(), new Vector3(1, 1, 1), moveTime).setEaseOutCubic();
        });
        LeanTween.scale(txtName.GetComponent<RectTransform>(), new Vector3(0, 1, 1), moveTime).setEaseInCubic().setOnComplete(()=> {
            txtName.text = "+ "+ 100 * fragmentsAdded +" gold";
            LeanTween.scale(txtName.GetComponent<RectTransform>(), Vector3.one, moveTime).setEaseOutCubic();
        });
    }

    public void CloseCard(float moveTime) {
        // Moves the card 1100 units up from its local position with x unchanged; the ease-in-back
        // curve dips slightly before it leaves.
        LeanTween.move(this.gameObject.GetComponent<RectTransform>(), new Vector2(this.gameObject.GetComponent<RectTransform>().localPosition.x, this.gameObject.GetComponent<RectTransform>().localPosition.y+1100), moveTime).setEaseInBack();
    }
}
