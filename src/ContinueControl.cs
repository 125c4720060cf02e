/*
 * Runs a continue-or-quit countdown panel. Each enable restarts a whole-second countdown from
 * countdownTime, and LateUpdate redraws the number and a dial that drains once a second. Both
 * buttons share one click timestamp, so a click on either one blocks both for resetTime seconds.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class ContinueControl : MonoBehaviour
{
    public Text counterTxt;
    public Image counterImg;
    public float countdownTime;
    public Text killerName;
    public GameObject pnlCountDown;
    public GameObject continueButton;
    public GameObject exitButton;

    float startTime;
    float currTimer;
    float clickTime;
    float waitTime = 3;
    float resetTime = 5;

    void OnEnable()
    {
        startTime = Time.time;
        waitTime = countdownTime;
        currTimer = countdownTime;
    }
    private void LateUpdate()
    {
        // Seconds left, rounded up. With countdownTime 5 and 1.3 s elapsed, Ceil(3.7) gives 4 and
        // the fill is 1 - 0.3 = 0.7. Below 1 the last shown number stays.
        currTimer = Mathf.Ceil(waitTime - (Time.time - startTime));
        if (currTimer < 1)
            return;
        counterImg.fillAmount = 1 - (Time.time - startTime) % 1 / 1;
        counterTxt.text = currTimer.ToString();
    }

    private void OnDisable()
    {
        GetComponent<CanvasGroup>().alpha = 0;
    }

    /// <summary>
    /// clickTime starts at 0, so a click is accepted only once Time.time exceeds resetTime; this
    /// puts that state back.
    /// </summary>
    public void ResetClickTime()
    {
        clickTime = 0;
    }

    public void OnContinueButtonClicked()
    {
        // Clicks closer than resetTime (5 seconds) to the last accepted click are ignored, so one
        // tap cannot show two ads nor take a second panel off the stack.
        if(Time.time - clickTime > resetTime)
        {
            clickTime = Time.time;
            AdManager._current.ShowAd(AdType.respawn);
            GameControl._current.activePanels.RemoveAt(0);
        }
    }

    public void OnQuitButtonClicked()
    {
        if (Time.time - clickTime > resetTime)
        {
            clickTime = Time.time;
            BattleController._current.ExitGame(false);
        }
    }
}
