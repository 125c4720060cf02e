/*
 * Shows a character icon and, after Dead, a three-second countdown overlay that hides itself when
 * it reaches zero.
 */
using UnityEngine;
using UnityEngine.UI;

public class BattlePlayerIconControl : MonoBehaviour
{
    public Image imgIcon;
    public GameObject cooldown;
    public Text txtCooldown;
    LTDescr ltCD;
    int cd = 3;
    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void SetIcon(Sprite charicon)
    {
        imgIcon.sprite = charicon;
    }

    public void Dead()
    {

        cooldown.SetActive(true);
        txtCooldown.text = "3";
        cd = 3;
        // Fires once per second three times: cd goes 3 to 2 and 2 to 1, updating the text, and the
        // third tick reaches 0 and hides the overlay.
        ltCD = LeanTween.delayedCall(1, () =>
        {
            cd--;
            if (cd <= 0)
            {
                cooldown.SetActive(false);
            }
            else
                txtCooldown.text = string.Empty + cd;
        }).setRepeat(3);
    }
}
