/*
 * Plays a chest-opening sequence on this panel. OnEnable records where each card is laid out and
 * the first card's scale, gathers the cards to the centre at zero scale and hides them, and copies
 * each card's fragment values into its ChestCardAnimationScript. OpenChest starts the chest
 * animation, then ShowCard moves through its steps on a shared counter that LeanTween delayed
 * calls advance: cards fly out, then their bars move, then the close button appears. CloseMenu
 * resets the counter and shrinks the cards one by one before closing the chest and deactivating
 * the panel. OnDisable cancels pending tweens and restores the recorded layout, so the next
 * OnEnable reads the same positions again.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// Script untuk animasi buka chest, di-attach ke panel chest
/// </summary>
public class OpenChestAnimationScript : MonoBehaviour
{
    /// <summary>
    /// Animator untuk menggerakkan sprite chest
    /// </summary>
    [Tooltip("Animator untuk menggerakkan sprite chest")]
    public Animator chestAnim;
    /// <summary>
    /// Kartu-kartu yang ingin digerakkan
    /// </summary>
    [Tooltip("Kartu-kartu yang ingin digerakkan")]
    public List<Cards> cards;
    /// <summary>
    /// Waktu yang dibutuhkan setiap kartu untuk bergerak dari tengah layar ke posisi akhir
    /// </summary>
    [Tooltip("Waktu yang dibutuhkan setiap kartu untuk bergerak dari tengah layar ke posisi akhir")]
    public float moveTime;
    /// <summary>
    /// Delay antara kartu mulai digerakkan
    /// </summary>
    [Tooltip("Delay antara kartu mulai digerakkan")]
    public float delayPerCard;
    /// <summary>
    /// Delay antara animation chest mulai dan kartu keluar (default 1.5 s)
    /// </summary>
    [Tooltip("Delay antara animation chest mulai dan kartu keluar (default 1.5 s)")]
    public float startTime = 1.5f;
    /// <summary>
    /// Button yang digunakan untuk close panel ini (di-activate saat akhir animasi)
    /// </summary>
    [Tooltip("Button yang digunakan untuk close panel ini (di-activate saat akhir animasi)")]
    public GameObject closeButton;
    public Image chestImage;
    public Image openedChestImage;

    /// <summary>
    /// Laid-out card positions, indexed like cards and filled in OnEnable. ShowCard sends cards
    /// back to them and OnDisable restores them.
    /// </summary>
    List<Vector2> endPos = new List<Vector2>();
    /// <summary>
    /// One target scale, taken from the first card and used for every card.
    /// </summary>
    Vector2 endScale;

    /// <summary>
    /// Step index shared by ShowCard and CloseCard. With 3 cards, steps 0-2 fly the cards out, step
    /// 3 moves card 0's bar, steps 4-5 move the bars of cards 1-2, and step 6 finishes.
    /// </summary>
    private int counter = 0;

    // Use this for initialization
    void Start(){
        
    }

    private void OnEnable()
    {
        endPos.Clear();
        counter = 0;

        // cards must hold at least one entry. The scale is read here, before the loop zeroes it.
        endScale = cards[0].card.localScale;

        for (int i = 0; i < cards.Count; i++)
        {
            // The position must be recorded before it is zeroed. This relies on the card being at
            // its laid-out spot when the panel is enabled, which OnDisable ensures.
            endPos.Add(cards[i].card.anchoredPosition);
            cards[i].card.anchoredPosition = Vector2.zero;
            cards[i].card.localScale = Vector2.zero;

            // The values are set while the card is still hidden, so they are in place before
            // ShowCard activates it.
            cards[i].card.gameObject.GetComponent<ChestCardAnimationScript>().maxFragments = cards[i].maxFragment;
            cards[i].card.gameObject.GetComponent<ChestCardAnimationScript>().currentFragments = cards[i].currentFragment;
            cards[i].card.gameObject.GetComponent<ChestCardAnimationScript>().fragmentsAdded = cards[i].fragmentsAdded;

            cards[i].card.gameObject.SetActive(false);
        }
        closeButton.SetActive(false);
    }

    private void OnDisable()
    {
        // Stops the pending ShowCard and CloseCard chains, since their delayed calls are bound to
        // this gameObject.
        LeanTween.cancel(this.gameObject);
        foreach (Cards card in cards)
        {
            LeanTween.cancel(card.card.gameObject);
            // Child indices must match the card prefab hierarchy, or these lookups throw.
            LeanTween.cancel(card.card.gameObject.transform.GetChild(2).transform.GetChild(0).transform.GetChild(3).gameObject);
            LeanTween.cancel(card.card.gameObject.transform.GetChild(1).gameObject);
        }
        
        // endPos needs one entry per card, which OnEnable provides.
        for (int i = 0; i < cards.Count; i++)
        {
            cards[i].card.anchoredPosition = endPos[i];
            cards[i].card.localScale = endScale;
            
        }
    }

    public void OpenChest()
    {
        // Cards begin flying out startTime seconds after the "open" trigger.
        chestAnim.SetTrigger("open");
        
            LeanTween.delayedCall(gameObject, startTime, () =>
            {
                ShowCard();
            });
    }

    void ShowCard()
    {
        
        // Each step activates one card, sends it to its recorded slot, and calls the next step
        // delayPerCard later.
        if (counter < cards.Count)
        {
            cards[counter].card.gameObject.SetActive(true);
            cards[counter].card.GetComponent<ChestCardAnimationScript>().MoveCard(endPos[counter], endScale, moveTime);
            LeanTween.delayedCall(gameObject, delayPerCard, () =>
            {
                counter++;
                ShowCard();
            });
        }
        else if (counter == cards.Count)
        {
            // Card 0's bar starts after delayPerCard plus moveTime. Its next step follows
            // delayPerCard/2 after that.
            cards[0].card.gameObject.SetActive(true);

            LeanTween.delayedCall(gameObject, delayPerCard + moveTime, () =>
            {
                cards[0].card.GetComponent<ChestCardAnimationScript>().MoveBar(new Vector2(0, -85), moveTime, cards[0].isComplete);
                
                LeanTween.delayedCall(gameObject, delayPerCard/2, () =>
                {
                    counter++;
                    ShowCard();
                });
            });
            
        }
        else if(counter > cards.Count && counter < cards.Count*2)
        {
            // Subtracting Count maps steps Count+1 to 2*Count-1 onto cards 1 to Count-1. For
            // example, with 3 cards, step 4 moves card 1's bar.
            cards[counter - cards.Count].card.gameObject.SetActive(true);

            cards[counter - cards.Count].card.GetComponent<ChestCardAnimationScript>().MoveBar(new Vector2(0, -85), moveTime, cards[counter - cards.Count].isComplete);
            LeanTween.delayedCall(gameObject, delayPerCard/2, () =>
            {
                counter++;
                ShowCard();
            });
            
        }
        else if (counter >= cards.Count*2)
        {
            // After the last bar, it waits 3.5×moveTime, then shows the close button and asks
            // GameControl to refresh user data.
            LeanTween.delayedCall(gameObject, 3.5f*moveTime, () =>
            {
                closeButton.SetActive(true);
                GameControl._current.RefreshUIUserData(1, 0);
            });
        }
    }

    /// <summary>
    /// The counter is reused from 0 to walk the cards while closing.
    /// </summary>
    public void CloseMenu()
    {
        closeButton.SetActive(false);
        counter = 0;
        CloseCard();
    }

    void CloseCard()
    {
        // Cards close one after another, delayPerCard/2 apart.
        if (counter < cards.Count)
        {
            cards[counter].card.GetComponent<ChestCardAnimationScript>().CloseCard(moveTime);
            LeanTween.delayedCall(gameObject, delayPerCard/2, () =>
            {
                counter++;
                CloseCard();
            });
        }
        else if (counter == cards.Count)
        {
            // After the last card, the chest closes and the panel deactivates 0.5 s later, which
            // runs OnDisable.
            chestAnim.SetTrigger("close");
            LeanTween.delayedCall(0.5f, () =>
            {
                gameObject.SetActive(false);
            });
        }
    }
}

/// <summary>
/// Inspector-editable data for one card: its transform, its fragment counts, and whether completion
/// plays.
/// </summary>
[System.Serializable]
public class Cards
{
    /// <summary>
    /// Kartu-kartu yang ingin digerakkan
    /// </summary>
    [Tooltip("Kartu-kartu yang ingin digerakkan")]
    public RectTransform card;
    /// <summary>
    /// Jumlah maximum fragment dari item ini
    /// </summary>
    [Tooltip("Jumlah maximum fragment dari item ini")]
    public float maxFragment;
    /// <summary>
    /// Fragment yang dimiliki player saat ini
    /// </summary>
    [Tooltip("Fragment yang dimiliki player saat ini")]
    public float currentFragment;
    /// <summary>
    /// Jumlah fragment yang ditambah
    /// </summary>
    [Tooltip("Jumlah fragment yang ditambah")]
    public float fragmentsAdded;
    /// <summary>
    /// Apakah item ini sudah komplit fragment nya
    /// </summary>
    [Tooltip("Apakah item ini sudah komplit fragment nya")]
    public bool isComplete;
}
