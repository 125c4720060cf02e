/*
 * Controls a notice popup that opens the blur effect each time it is enabled. It lays out one or
 * two buttons and closes through its first child's close animation.
 */
using UnityEngine;
using UnityEngine.UI;

public class NoticeControl : MonoBehaviour
{
    public Text noticeTxt;
    public Text noticeTitleTxt;
    public RectTransform okBtn;
    public RectTransform noBtn;
    public bool closeBlur = true;

    private void OnEnable()
    {
        BlurImageEffectScript._current.OpenPopUp(true);
    }

    public void ShowButton(bool singleBtn)
    {
        if (singleBtn)
        {
            okBtn.anchoredPosition = new Vector2(0, okBtn.anchoredPosition.y);
            noBtn.gameObject.SetActive(false);
        }
        else
        {
            // With two buttons, they sit 200 units either side of centre at the first button's
            // height.
            okBtn.anchoredPosition = new Vector2(-200, okBtn.anchoredPosition.y);
            noBtn.anchoredPosition = new Vector2(200, okBtn.anchoredPosition.y);
            noBtn.gameObject.SetActive(true);
        }
    }

    public void StartClosePanel()
    {
        Debug.Log(closeBlur);
        // The blur close is timed by the first child's ImageCloseAnimation, and that child, not
        // this object, is the panel that gets closed.
        BlurImageEffectScript._current.ClosePopUp(this.gameObject, this.gameObject.transform.GetChild(0).GetComponent<ImageCloseAnimation>().animationTime);
        GameControl._current.ClosePanel(transform.GetChild(0).gameObject);
    }
}
