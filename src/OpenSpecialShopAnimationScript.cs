using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// Script untuk animasi special shop, di-attach ke panel SPECIAL SHOP
/// </summary>
public class OpenSpecialShopAnimationScript : MonoBehaviour {
    /// <summary>
    /// Animator untuk menggerakkan sprite chest
    /// </summary>
    [Tooltip("Animator untuk menggerakkan sprite chest")]
    public Animator chestAnim;
    /// <summary>
    /// Kartu-kartu yang ingin digerakkan
    /// </summary>
    [Tooltip("Kartu-kartu yang ingin digerakkan")]
    public List<SpecialShopCards> cards;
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

    List<Vector2> endPos = new List<Vector2>();
    Vector2 endScale;

    public int counter = 0;

    // Use this for initialization
    void Start(){
        
    }

    /// <summary>
    /// Same capture as the chest panel, with three differences: cards start at 0.75 scale, they
    /// stay active, and the sequence starts at once. Needs at least one card.
    /// </summary>
    private void OnEnable()
    {
        endPos.Clear();
        counter = 0;

        endScale = cards[0].card.localScale;

        for (int i = 0; i < cards.Count; i++)
        {
            endPos.Add(cards[i].card.anchoredPosition);
            cards[i].card.anchoredPosition = Vector2.zero;
            cards[i].card.localScale = new Vector2(0.75f, 0.75f);
            // MoveBar moves the bar (child 1) and OnDisable does not restore it, so it is put back
            // at the centre and unit scale here.
            cards[i].card.transform.GetChild(1).GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
            cards[i].card.transform.GetChild(1).GetComponent<RectTransform>().localScale = Vector2.one;

            cards[i].card.gameObject.GetComponent<SpecialShopCardAnimationScript>().maxFragments = cards[i].maxFragment;
            cards[i].card.gameObject.GetComponent<SpecialShopCardAnimationScript>().currentFragments = cards[i].currentFragment;
            cards[i].card.gameObject.GetComponent<SpecialShopCardAnimationScript>().fragmentsAdded = cards[i].fragmentsAdded;

            // Makes this image fully opaque at the start of each run.
            Image bg = cards[i].card.transform.GetChild(2).transform.GetChild(0).transform.GetChild(2).GetComponent<Image>();
            Color temp = bg.color;
            temp.a = 1f;
            bg.color = temp;
        }
        // The card script turns on its parent's child 5 when its bar finishes. That is this object
        // only while cards are direct children of this panel.
        transform.GetChild(5).gameObject.SetActive(false);
        // Starts the reveal on every activation; no outside call is needed.
        OpenChest();
    }

    /// <summary>
    /// Cancels pending steps and restores the captured layout so the next OnEnable reads it again.
    /// </summary>
    private void OnDisable()
    {
        LeanTween.cancel(this.gameObject);
        foreach (SpecialShopCards card in cards)
        {
            LeanTween.cancel(card.card.gameObject);
            LeanTween.cancel(card.card.gameObject.transform.GetChild(2).transform.GetChild(0).transform.GetChild(2).gameObject);
            LeanTween.cancel(card.card.gameObject.transform.GetChild(1).gameObject);
        }
        
        for (int i = 0; i < cards.Count; i++)
        {
            cards[i].card.anchoredPosition = endPos[i];
            cards[i].card.localScale = endScale;
            
        }

        // Child 0's alpha is set only here; OnEnable leaves it as it is.
        Color temp = transform.GetChild(0).GetComponent<Image>().color;
        temp.a = 0.5f;
        transform.GetChild(0).GetComponent<Image>().color = temp;
    }

    public void OpenChest()
    {
        chestAnim.SetTrigger("open");
        
        LeanTween.delayedCall(gameObject, startTime, () =>
        {
            ShowCard();
        });
    }

    /// <summary>
    /// Same phases as the chest panel. With 2 cards, steps 0–1 fly the cards out, steps 2 and 3
    /// fill the bars, and step 4 ends.
    /// </summary>
    void ShowCard()
    {
        
        if (counter < cards.Count)
        {
            cards[counter].card.gameObject.SetActive(true);
            cards[counter].card.GetComponent<SpecialShopCardAnimationScript>().MoveCard(endPos[counter], endScale, moveTime);
            LeanTween.delayedCall(gameObject, delayPerCard, () =>
            {
                counter++;
                ShowCard();
            });
        }
        else if (counter == cards.Count)
        {
            cards[0].card.gameObject.SetActive(true);

            // The extra moveTime lets the last card finish flying before the bars fill.
            LeanTween.delayedCall(gameObject, delayPerCard + moveTime, () =>
            {
                cards[0].card.GetComponent<SpecialShopCardAnimationScript>().MoveBar(new Vector2(0, -85), moveTime, cards[0].isComplete);
                
                LeanTween.delayedCall(gameObject, delayPerCard/2, () =>
                {
                    counter++;
                    ShowCard();
                });
            });
            
        }
        else if(counter > cards.Count && counter < cards.Count*2)
        {
            cards[counter - cards.Count].card.gameObject.SetActive(true);

            cards[counter - cards.Count].card.GetComponent<SpecialShopCardAnimationScript>().MoveBar(new Vector2(0, -85), moveTime, cards[counter - cards.Count].isComplete);
            LeanTween.delayedCall(gameObject, delayPerCard/2, () =>
            {
                counter++;
                ShowCard();
            });
            
        }
        else if (counter >= cards.Count*2)
        {
            LeanTween.delayedCall(moveTime + 3.0f, () =>
            {
            });
        }
    }

    /// <summary>
    /// Only cards[0] is scaled out. The panel is disabled after moveTime, which triggers the reset
    /// in OnDisable.
    /// </summary>
    public void CloseSpecialShop()
    {
        transform.GetChild(5).gameObject.SetActive(false);
        chestAnim.SetTrigger("close");
        cards[0].card.GetComponent<SpecialShopCardAnimationScript>().CloseCard(moveTime);
        // Bound to gameObject, so a panel disabled before it runs (OnDisable cancels it) is not
        // closed again once reopened.
        LeanTween.delayedCall(gameObject, moveTime, () =>
        {
            gameObject.SetActive(false);
        });
    }
}

[System.Serializable]
public class SpecialShopCards
{
    /// <summary>
    /// Kartu-kartu yang ingin digerakkan
    /// </summary>
    public RectTransform card;
    /// <summary>
    /// Jumlah maximum fragment dari item ini
    /// </summary>
    public float maxFragment;
    /// <summary>
    /// Fragment yang dimiliki player saat ini
    /// </summary>
    public float currentFragment;
    /// <summary>
    /// Jumlah fragment yang ditambah
    /// </summary>
    public float fragmentsAdded;
    /// <summary>
    /// Apakah item ini sudah komplit fragment nya
    /// </summary>
    public bool isComplete;
}
