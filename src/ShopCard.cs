/*
 * Fills one shop card's UI from a ShopControl.ShopItem: name, description, icon, buy button and
 * price. Set picks the description layout from the item's code prefix and the icon from its
 * content prefix. It then wires the buy button to a regular purchase, or to a gem purchase indexed
 * by position in gemShopItems, and shows the price by IAP, sold-out or currency rules.
 * SetCardWatchAdsforGold instead turns the card into a rewarded-ad offer.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class ShopCard : MonoBehaviour
{
	private ShopControl.ShopItem item;
	public Text txtName;
	public Image imgItem;
	public Text txtDesc;
	public GameObject imgDescShard;
	public GameObject btnBuy;
	public GameObject btnWatchAds;
	public Text txtPrice;

	public GameObject imgGold;
	public GameObject imgGem;
	public GameObject imgCrystal;
	public GameObject imgFragmentFrame;
	public Text txtShardAmount;

	// Use this for initialization
	void Start ()
	{
 
 
	}
	
	// Update is called once per frame
	void Update ()
	{
	 
	}

	public void Set (ShopControl.ShopItem item, bool isWatchAds = false)
	{
	    Debug.Log(item.code);
		this.item = item;
		txtName.text = item.nama;
	 
		// Each call first resets these shared elements, so a card reused for another item does not
		// keep the previous item's visibility.
		txtDesc.transform.parent.gameObject.SetActive(true);
		imgDescShard.SetActive (true);
		imgFragmentFrame.SetActive (false);
		txtShardAmount.gameObject.SetActive (false);
		if (item.code.StartsWith ("c0")) {
			// Content is semicolon-separated, and the third field is the count; for example
			// "a;b;5" gives "Contain 5 random\nshard/item".
			txtDesc.text = "Contain " + item.content.Split (';') [2] + " random\nshard/item";
	 
		} else if (item.code.StartsWith ("g0") || item.code.StartsWith ("d0")) {
			imgDescShard.SetActive (false);
			// Content holds the name first and the number second; for example a d0 item with
			// "Gem;3" reads "3 Gems", while g0 items never get the plural "s".
			txtDesc.text = item.content.Split (';') [1] + " " +item.content.Split (';') [0] +
			               (item.code.StartsWith ("d0") && int.Parse(item.content.Split (';') [1]) > 1 ? "s" :  string.Empty);
			txtDesc.transform.parent.gameObject.SetActive(false);
		}
        else if (item.code.StartsWith("spc"))
        {
            // The amount is the text after the first '#'; for example "X#4" shows 4.
            int amount = int.Parse(item.content.Split('#')[1]);
            txtName.text += " Shard";
            txtDesc.transform.parent.gameObject.SetActive(false);
            imgFragmentFrame.SetActive(true);
		    txtShardAmount.gameObject.SetActive (true);
			txtShardAmount.text = string.Empty+ amount;
        }
        else {
			imgFragmentFrame.SetActive (true);
			txtShardAmount.gameObject.SetActive (true);
			txtShardAmount.text = "1";
			imgDescShard.SetActive (false);
			txtDesc.text = "contains 1 shard";
		}

		// The icon is chosen by the content prefix; if none matches, the sprite from the previous
		// Set call stays.
		if (item.content.StartsWith ("R") || item.content.StartsWith ("W") || item.content.StartsWith ("P")) {
			string code = item.content.Split (';') [0].Split ('#') [0];
			imgItem.sprite = ResourceManager._current.GetItemCardIcon (code, 0);
		}
		else if(item.content.StartsWith("AV")){
			string code = item.content.Split (';') [0];
			imgItem.sprite = ResourceManager._current.avatarIcons [code];
		}
		else if (item.content.StartsWith ("EM")) {
			string code = item.content.Split (';') [0];
			imgItem.sprite = ResourceManager._current.emojiImages [code];
		}
		else if(item.content.StartsWith("gacha")){
			imgItem.sprite = ResourceManager._current.gachaShopImages[item.code];
		}
		else if(item.content.StartsWith("gold")){
			imgItem.sprite = ResourceManager._current.goldShopImages [item.code];
		}
		else if(item.content.StartsWith("gem")){
			imgItem.sprite = ResourceManager._current.gemShopImages [item.code];
		}

		if(isWatchAds){
			btnBuy.SetActive (false);
			btnWatchAds.SetActive (true);
		}
		else{
			btnBuy.SetActive (true);
			btnWatchAds.SetActive (false);
			// Clearing listeners keeps a reused card from firing an earlier item's purchase along
			// with the new one.
			btnBuy.GetComponent<Button> ().onClick.RemoveAllListeners ();

		    Debug.Log(item.code);
			// A sold special item is only greyed out and gets no listener, so clicking it does
			// nothing.
			if (item.code.StartsWith ("spc") && item.isSold) {
				btnBuy.GetComponent<Image> ().color = new Color32 (116, 117, 119, 255);
				btnBuy.transform.GetChild (0).GetComponent<Image> ().color = new Color32 (185, 185, 185, 255);
				btnBuy.transform.GetChild (1).GetComponent<Image> ().color = new Color32 (185, 185, 185, 255);
			}
			else{
				btnBuy.GetComponent<Image> ().color = new Color32 (190, 108, 4, 255);
			    btnBuy.transform.GetChild(0).GetComponent<Image> ().color = new Color32(254,215,50, 255);
			    btnBuy.transform.GetChild(1).GetComponent<Image> ().color = new Color32(254,215,50, 255);
			    if (!item.code.StartsWith ("d0"))
			    {
			        btnBuy.GetComponent<Button>().onClick.AddListener(() =>
			        {
			            GameControl._current.shopControl.BuyItem(item.code, gameObject);
			        });
			    }
			    else if (item.code.StartsWith("d0"))
			    {
			        btnBuy.GetComponent<Button>().onClick.AddListener(() =>
			        {
			            // The index comes from IndexOf, which yields -1 if this item is not found
			            // in gemShopItems.
			            GameControl._current.shopControl.GemPurchase(
			                GameControl._current.shopControl.gemShopItems.IndexOf(item), gameObject);
			        });
			    }
			}

		    // A non-blank gcode means a store-priced item, so the price text comes from the IAP
		    // lookup and all currency icons are hidden.
		    if (item.gcode.Trim ()!= string.Empty) {
				txtPrice.text = GameControl._current.shopControl.GetIAPPrice (item.gcode);
				imgGem.SetActive (false);
				imgGold.SetActive (false);
				imgCrystal.SetActive (false);
			}
			else if(item.code.StartsWith("spc") && item.isSold){
				txtPrice.text = "   SOLD OUT";
				imgGem.SetActive (false);
				imgGold.SetActive (false);
				imgCrystal.SetActive (false);
			}
			else{
				Debug.Log (item.pgold+" "+item.pgem+" "+item.pcrystal);
				// The currency shown goes gem, then crystal, then gold; for example pgold 100,
				// pgem 0 and pcrystal 20 shows "20" with the crystal icon.
				if (item.pgem > 0) {
					txtPrice.text = "" + item.pgem;
					imgGem.SetActive (true);
					imgGold.SetActive (false);
					imgCrystal.SetActive (false);
				}
				else if(item.pcrystal > 0){
					txtPrice.text = "" + item.pcrystal;
					imgGem.SetActive (false);
					imgGold.SetActive (false);
					imgCrystal.SetActive (true);
				}
				else{
					txtPrice.text = "" + item.pgold;
					imgGem.SetActive (false);
					imgGold.SetActive (true);
					imgCrystal.SetActive (false);
				}
			}
		}
	}
    /// <summary>
    /// Shows a fixed 25-gold ad offer, and its button only requests a rewarded ad; no gold is
    /// granted here.
    /// </summary>
    public void SetCardWatchAdsforGold()
    {
        txtName.text = "25 Gold";
        txtDesc.text = "Watch Ad to get 25 Gold";
        imgItem.sprite = GameControl._current.shopControl.ui.imgWatchAd;

        txtDesc.transform.parent.gameObject.SetActive(true);
        imgFragmentFrame.SetActive(false);
        txtShardAmount.gameObject.SetActive(false);
        imgDescShard.SetActive(false);
        btnBuy.SetActive(false);
        btnWatchAds.SetActive(true);
        // Without this, repeated calls would stack listeners, and one click would request several
        // ads.
        btnWatchAds.GetComponent<Button>().onClick.RemoveAllListeners();
        btnWatchAds.GetComponent<Button>().onClick.AddListener(() => {
            AdManager._current.ShowAd(AdType.reward);
        });
    }
}
