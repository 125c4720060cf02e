/*
 * Debug hotkeys: S saves a screenshot named after the current local time, N pauses by setting the
 * time scale to 0, and Y resumes at 1.
 */
using UnityEngine;

public class ScreenShoot : MonoBehaviour
{
    public static int number;
    public string dateForSS;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyUp(KeyCode.S))
        {
            GetDateText();
            Application.CaptureScreenshot("Screenshot-" + dateForSS + ".png");
            Debug.Log(dateForSS);
        }

        if (Input.GetKeyUp(KeyCode.N)) { 
            Time.timeScale = 0;
        }
        if (Input.GetKeyUp(KeyCode.Y))
        {
            Time.timeScale = 1;
        }
    }
    public void GetDateText()
    {
        dateForSS = System.DateTime.Now.ToString();
        // Every character that is neither a word character nor a digit, such as a slash, colon or
        // space, becomes a hyphen, so the culture-formatted time can be used in a file name.
        dateForSS = System.Text.RegularExpressions.Regex.Replace(dateForSS, @"[^\w\d]", "-");
    }

    /// <summary>
    /// The int parameter means only whole-number scales such as 0 or 1 can be set here.
    /// </summary>
    public void SetTimeScale(int scale)
    {
        Time.timeScale = scale;
    }
}
