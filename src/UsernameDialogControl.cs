/*
 * Calls BlurImageEffectScript's OpenPopUp on enable. StartClosePanel needs a first child that
 * carries ImageCloseAnimation: its animationTime times the blur close, and that child is passed to
 * GameControl.ClosePanel.
 */
using UnityEngine;
using UnityEngine.UI;

public class UsernameDialogControl : MonoBehaviour
{
    public Text noticeTxt;
    public InputField textInput;
    public RectTransform okBtn;

    private void OnEnable()
    {
        BlurImageEffectScript._current.OpenPopUp(true);
    }

    public void StartClosePanel()
    {
        BlurImageEffectScript._current.ClosePopUp(this.gameObject, this.gameObject.transform.GetChild(0).GetComponent<ImageCloseAnimation>().animationTime);
        GameControl._current.ClosePanel(transform.GetChild(0).gameObject);
    }
}
