/*
 * Animates one rank star: Add fires the gainStar trigger, and Remove clears the starUnlocked flag
 * that SummaryRank sets on earned stars before firing loseStar.
 */
using UnityEngine;
using UnityEngine.UI;

public class RankStar : MonoBehaviour
{
    public Image activeFill;
    public Image background;

    public void Add()
    {
        gameObject.GetComponent<Animator>().SetTrigger("gainStar");
    }

    public void Remove()
    {
        gameObject.GetComponent<Animator>().SetBool("starUnlocked", false);
        gameObject.GetComponent<Animator>().SetTrigger("loseStar");
    }

    public void Start()
    {

    }
}
