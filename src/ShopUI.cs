/*
 * Drives the client's shop screens. It fills a fixed pool of shop cards from the shop catalogue
 * lists, runs a confirm-and-unlock dialog for fighters, weapons and pets, plays chest reveals for
 * reward strings, and builds the gold package list. Each purchase is a round trip: a Buy method
 * sends a request over GameControl.client and shows the loading overlay, then the matching
 * listener registered in Start hides the overlay, updates local user data, and either starts the
 * success animation or closes the dialog with an alert. The isBuying flag is shared by the Buy
 * methods, the listeners and the dialog teardown, and it decides whether a success reply deducts
 * shards. The success animation has two stages, BuyDialogSuccess and then ShowPurchasedObject, and
 * only the second one wires the dismiss panel.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class ShopUI : MonoBehaviour 
{
    MainUI main;
    [Header("GetItemAnim")]
    public GameObject Get1ItemAnim;
    public GameObject Get3ItemAnim;
    public GameObject Get8ItemAnim;
    [Header("BuyDialog")]
    public GameObject buyDialog;
    public GameObject imgBuyItemIcon;
	public GameObject imgBuyItemiconFrame;
    public GameObject btnBuyDialogOk;
    public GameObject btnBuyDialogCancel;
    public GameObject txtBuyDialogItemName;
    public GameObject txtBuyDialogPrice;
    public GameObject txtBuyDialogWarning;
    public GameObject txtBuyDialogSuccess;
	public GameObject pnlBuyDialogSuccessDismiss;
	
	public GameObject buyDialogAuraLocked;
	public GameObject buyDialogAuraUnLocked;
	public GameObject buyDialogVfxUnlock;
    [Header ("ShopList")]
    public GameObject pnlList;
    public GameObject cardContainer;
    /// <summary>
    /// Pool of ten card instances built in Start; OpenShopList reuses and toggles them instead of
    /// creating cards per item.
    /// </summary>
    public List<GameObject> cards;
    public GameObject cardTemplate;
    public Text titleTxt;
	public Text tipsTxt;
    /// <summary>
    /// OpenShopList takes its own mode parameter, which hides this field inside that method.
    /// </summary>
    public int mode;

	public TimerUI specialShopTimer;
	/// <summary>
	/// Hidden whenever any list opens and shown again only for the special shop (mode 3).
	/// </summary>
	public GameObject[] specialShopResetObjects;

    [Header ("Misc")]
    public Sprite imgWatchAd;

    /// <summary>
    /// Set by the Buy methods and cleared by ShowPurchasedObject's delayed step or by
    /// DismissBuyDialog. Listeners deduct shards only while it is true, which is how SetGetItem's
    /// simulated replies avoid charging.
    /// </summary>
    private bool isBuying;
    /// <summary>
    /// Ids of the three tweens started by BuyDialogSuccess, kept so ShowPurchasedObject can cancel
    /// them before playing its settle tweens.
    /// </summary>
    private int[] ltID;
    private bool isBuyingGold;

    void Start () 
    {
        // Reply handlers are registered here, before any Buy call can run, because the listener is
        // what turns the loading overlay off after a request.
        GameControl.client.On("buycharactercb", BuyCharacterListener);
        GameControl.client.On("buyweaponcb", BuyWeaponListener);
        GameControl.client.On("buypetcb", BuyPetListener);
        GameControl.client.On("getgoldcb", GetGoldListener);
        cards = new List<GameObject>();
        // Ten cards are created under cardContainer with a reset local transform so the layout
        // positions them. This count caps a list at ten items, or nine in the gold shop, where
        // card 0 is taken by the watch-ad offer.
        for (int i = 0; i < 10; i++)
        {
            GameObject go = Instantiate(cardTemplate, cardContainer.transform);
            go.transform.localPosition = Vector3.zero;
            go.transform.localEulerAngles = Vector3.zero;
            go.transform.localScale = Vector3.one;
            cards.Add(go);
        }
    }
    /// <summary>
    /// Shows the list for a shop mode: 0 gold, 1 gem, 2 gacha, 3 special. The timer, the
    /// special-shop objects and the tips are hidden first so nothing from the previously opened
    /// shop carries over.
    /// </summary>
    public void OpenShopList(int mode)
    {
		specialShopTimer.gameObject.SetActive(false);
		foreach(GameObject go in specialShopResetObjects) go.SetActive(false);
        List<ShopControl.ShopItem> items = null;
		tipsTxt.gameObject.SetActive(false);
		// The prefix is reset on each call because every case appends to it; only the gacha case
		// makes the tips visible.
		tipsTxt.text = "TIPS : ";
        switch(mode)
        {
            case 0 : 
                items = GameControl._current.shopControl.goldShopItems;
                titleTxt.text = "GOLD SHOP";
				tipsTxt.text += string.Empty;
                break;
            case 1 : 
                items = GameControl._current.shopControl.gemShopItems;
                titleTxt.text = "GEM SHOP";
				tipsTxt.text += string.Empty;
                break;
            case 2 : 
                items = GameControl._current.shopControl.gachaShopItems;
                titleTxt.text = "GATCHA SHOP";
				tipsTxt.text += "Bronze, Silver, and Gold Chest each contains : 35% Shinobi Shard, 35% Weapon Shard, 20% Pet Shard, and 10% other items";
				tipsTxt.gameObject.SetActive(true);
                break;
			case 3:
				items = GameControl._current.shopControl.specialShopItems;
				titleTxt.text = "SPECIAL SHOP";
				tipsTxt.text += string.Empty;
				// Only requests the remaining time; the timer becomes visible when the reply
				// reaches GetSpecialShopCountdownListener.
				GetSpecialShopCountdown();
				foreach(GameObject go in specialShopResetObjects) go.SetActive(true);
				break;
        }

        // In the gold shop card 0 holds the watch-ad offer, so catalogue items shift one card to
        // the right.
        if(mode == 0)
        {
            cards[0].SetActive(true);
            cards[0].GetComponent<ShopCard>().SetCardWatchAdsforGold();
        }

        // The loop walks item indices. In mode 0 it runs i = 0..8 and writes card i+1, so item 0
        // lands on card 1; in the other modes i = 0..9 maps straight to card i. Cards past the end
        // of the list are hidden: with 4 gem items, cards 4 to 9 are turned off.
        for(int i=0; i < cards.Count - (mode == 0 ? 1 : 0); i++)
        {
            if(i < items.Count)
            {
                cards[mode == 0 ? i + 1 : i].SetActive(true);
                cards[mode == 0 ? i + 1 : i].GetComponent<ShopCard>().Set(items[i], false);
            }
            else
            {
                cards[mode == 0 ? i + 1 : i].SetActive(false);
            }
        }

        pnlList.SetActive(true);
        GameControl._current.OpenPanel(pnlList);
    }
    /// <summary>
    /// Closes the list, then reopens the panel at the head of activePanels and reactivates the
    /// recent panel; index 0 is read only after ClosePanel has run.
    /// </summary>
    public void ClosePnlList()
    {
        GameControl._current.ClosePanel(pnlList);
        GameControl._current.OpenPanel(GameControl._current.activePanels[0]);
        GameControl._current.ActivateRecentPanel();
    }

	private void GetSpecialShopCountdown()
    {
		GameControl.client.Send("getspecialcountdown", GameControl.myUserData.id);
	}
    /// <summary>
    /// Field 0 of the reply is the time left; the timer is made visible and started from it using
    /// local time.
    /// </summary>
    public void GetSpecialShopCountdownListener(string data)
    {
		int timeLeft = Data.GetInt(data, 0);
		specialShopTimer.gameObject.SetActive(true);
		specialShopTimer.Init(true, timeLeft, true, null, StopwatchType.localTime);
	}

    private void BuyCharacter(int idx)
    {
		// isBuying is set here and cleared once the unlock animation has finished or a refusal
		// dismissed the dialog.
		isBuying = true;
        // The payload is the user id and item index joined by a comma; the reply arrives through
        // the "buycharactercb" event in BuyCharacterListener.
        GameControl.client.Send("buycharacter", string.Empty + GameControl.myUserData.id + "," + idx);
        GameControl._current.loadingOverlay.SetActive(true);
    }

    /// <summary>
    /// Reply data is "success,idx" or a failure with an error code in field 1. The fighter's shards
    /// are reduced by the catalogue price here, not by a value from the reply.
    /// </summary>
    private void BuyCharacterListener(string data)
    {
        GameControl._current.loadingOverlay.SetActive(false);
        if(Data.GetString(data, 0) == "success")
        {
            // Only a real purchase, with isBuying set, deducts the catalogue price; simulated
            // replies skip this line.
            if(isBuying)
                GameControl.myUserData.robos[Data.GetInt(data, 1)].shardCount -= (int)RoboList.roboData.robos[Data.GetInt(data, 1)].price;
            GameControl.myUserData.robos[Data.GetInt(data, 1)].isUnlocked = true;
            GameControl._current.RefreshUIUserData(0, -1);
            // Category 0 of the selection list is rebuilt over the whole fighter catalogue after
            // the unlock.
            CharacterSelectControl._current.PopulateCardList(0,  RoboList.roboData.robos.Count);

			// Starts the first stage of the unlock animation; the achievement updates run right
			// after it is started.
			BuyDialogSuccess();
			GameControl.myUserData.UpdateAchievement(11, 1, false);
			GameControl.myUserData.UpdateAchievement(12, 1, false);
        }
        else
        {
            // On failure the dialog is closed first, which also clears isBuying, and then the
            // error code in field 1 becomes the alert text.
            DismissBuyDialog();
            string message = ErrorLog.GetErrorMessage( Data.GetInt(data, 1), "Character");
            GameControl._current.ShowAlert(0, "Failed!\n\n" + message, "Buy Character", true);
        }
    }
    /// <summary>
    /// Same round trip as BuyCharacter, sent as "buyweapon" and answered in BuyWeaponListener.
    /// </summary>
    private void BuyWeapon(int idx)
    {
		isBuying = true;
        GameControl.client.Send("buyweapon", string.Empty + GameControl.myUserData.id + "," + idx);
        GameControl._current.loadingOverlay.SetActive(true);
    }
    private void BuyWeaponListener(string data)
    {
        GameControl._current.loadingOverlay.SetActive(false);
        if(Data.GetString(data, 0) == "success")
        {
            // Here the unlock flag is set before the shard deduction; both happen in the same
            // pass, so the order has no visible effect.
            GameControl.myUserData.weapons[Data.GetInt(data, 1)].isUnlocked = true;
            if(isBuying)
                GameControl.myUserData.weapons[Data.GetInt(data, 1)].shardCount -= WeaponList.weaponData.weapons[Data.GetInt(data, 1)].price;
            GameControl._current.RefreshUIUserData(0, -1);
            // Category 1 of the selection list is rebuilt over the whole weapon catalogue.
            CharacterSelectControl._current.PopulateCardList(1, WeaponList.weaponData.weapons.Count);
			
			BuyDialogSuccess();
			GameControl.myUserData.UpdateAchievement(13, 1, false);
			GameControl.myUserData.UpdateAchievement(14, 1, false);
			GameControl.myUserData.UpdateAchievement(15, 1, false);
        }
        else
        {
            DismissBuyDialog();
            string message = ErrorLog.GetErrorMessage( Data.GetInt(data, 1), "Weapon");
            GameControl._current.ShowAlert(0, "Failed!\n\n" + message, "Buy Weapon", true);
        }
    }
    /// <summary>
    /// Same round trip as BuyCharacter, sent as "buypet" and answered in BuyPetListener.
    /// </summary>
    private void BuyPet(int idx)
    {
		Debug.Log("Buy Pet " + idx);
		isBuying = true;
        GameControl.client.Send("buypet", string.Empty + GameControl.myUserData.id + "," + idx);
        GameControl._current.loadingOverlay.SetActive(true);
    }
    private void BuyPetListener(string data)
    {
        GameControl._current.loadingOverlay.SetActive(false);
        if(Data.GetString(data, 0) == "success")
        {
            if(isBuying)
                GameControl.myUserData.pets[Data.GetInt(data, 1)].shardCount -= PetList.petData.pets[Data.GetInt(data, 1)].price;
            GameControl.myUserData.pets[Data.GetInt(data, 1)].isUnlocked = true;
            GameControl._current.RefreshUIUserData(0, -1);
            // Category 2 of the selection list is rebuilt over the whole pet catalogue.
            CharacterSelectControl._current.PopulateCardList(2, PetList.petData.pets.Count);
			
			BuyDialogSuccess();
			GameControl.myUserData.UpdateAchievement(23, 1, false);
			GameControl.myUserData.UpdateAchievement(24, 1, false);
        }
        else
        {
            DismissBuyDialog();
            string message = ErrorLog.GetErrorMessage( Data.GetInt(data, 1), "Pet");
            GameControl._current.ShowAlert(0, "Failed!\n\n" + message, "Buy Pet", true);
        }
    }

    /// <summary>
    /// Resets the dialog to its pre-purchase look: warning, OK and Cancel visible, success text
    /// hidden, frame at scale 1, locked aura on, unlock effects off, dismiss panel hidden. It also
    /// clears every OK listener, so ShowBuyDialog must call it before adding the listener for the
    /// current item, or one tap would buy earlier items as well.
    /// </summary>
    public void SetUIBuySuccess()
    {
        // Puts back the "SUCCESS" label, which SetGetItem replaces with "GET".
        txtBuyDialogSuccess.GetComponent<Text>().text = "SUCCESS";
        txtBuyDialogSuccess.SetActive(false);

        txtBuyDialogWarning.SetActive(true);
        btnBuyDialogOk.SetActive(true);
        btnBuyDialogCancel.SetActive(true);

        btnBuyDialogOk.GetComponent<Button>().onClick.RemoveAllListeners();

		imgBuyItemiconFrame.GetComponent<RectTransform>().localScale = Vector3.one;
		buyDialogAuraLocked.SetActive(true);
		buyDialogAuraUnLocked.SetActive(false);
		buyDialogVfxUnlock.SetActive(false);
		
		pnlBuyDialogSuccessDismiss.SetActive(false);
    }

    /// <summary>
    /// Returns a deferred buy for type 0, 1 or 2 (fighter, weapon, pet) and null for any other
    /// type, so callers must check for null before invoking. idx is captured by the closure, so the
    /// value passed to this call is the one bought.
    /// </summary>
    public System.Action GetItemButtonCallback(int type, int idx)
    {
        switch(type)
        {
            case 0:
                return () => { BuyCharacter(idx);};
            case 1:
                return () => { BuyWeapon(idx);};
            case 2:
                return () => { BuyPet(idx);};
        }
        return null;
    }
    
    public void ShowBuyDialog(int mode, int idx)
    {

		Debug.Log("Buy dialog " + mode + " " + idx);
        Sprite icon = null;
        float price = 0;
        string itemName = string.Empty;
        SetUIBuySuccess();
        // For modes 0 to 2 the switch below overwrites this price and name with catalogue values
        // and adds the OK listener. For any other mode these GameControl values are shown and OK
        // has no listener.
        price = float.Parse(GameControl._current.GetItemPrice(mode, idx));
        itemName = GameControl._current.GetItemName(mode, idx);

        switch(mode)
        {
            case 0:
                price = RoboList.roboData.robos[idx].price;
                itemName = RoboList.roboData.robos[idx].name;
                btnBuyDialogOk.GetComponent<Button>().onClick.AddListener(() => { BuyCharacter(idx);});
                break;
            case 1:
                price = WeaponList.weaponData.weapons[idx].price;
                itemName = WeaponList.weaponData.weapons[idx].nama;
                btnBuyDialogOk.GetComponent<Button>().onClick.AddListener(() => { BuyWeapon(idx);});
                break;
            case 2:
                price = PetList.petData.pets[idx].price;
                itemName = PetList.petData.pets[idx].nama;
                btnBuyDialogOk.GetComponent<Button>().onClick.AddListener(() => { BuyPet(idx);});
                break;
        }
        icon = ResourceManager._current.GetItemCardIcon(mode, idx);
        
		// The sephiaEffect material on the frame's third child and on the icon draws the item as
		// locked until ShowPurchasedObject clears both materials.
		imgBuyItemiconFrame.transform.GetChild(2).GetComponent<Image>().material = GameControl._current.sephiaEffect;
		imgBuyItemIcon.GetComponent<Image>().material = GameControl._current.sephiaEffect;
		
		imgBuyItemIcon.GetComponent<Image>().sprite = icon;
        txtBuyDialogPrice.GetComponent<Text>().text = string.Empty + price;
        txtBuyDialogItemName.GetComponent<Text>().text = string.Empty + itemName;


        buyDialog.SetActive(true);
        // The dialog is inserted at the head of activePanels directly rather than through
        // OpenPanel.
        GameControl._current.activePanels.Insert(0, buyDialog);
        BlurImageEffectScript._current.OpenPopUp(false);
    }
	
	/// <summary>
	/// Shows an item granted without payment by sending a made-up "success,idx" reply through the
	/// buy listeners, so the full unlock animation plays. isBuying is not set, so no price is
	/// taken.
	/// </summary>
	public void SetGetItem(int mode, int idx)
    {		
		Debug.Log("Buy dialog " + mode + " " + idx);
        Sprite icon = null;
        float price = 0;
        string itemName = string.Empty;

        switch(mode)
        {
            case 0:
                price = RoboList.roboData.robos[idx].price;
                itemName = RoboList.roboData.robos[idx].name;
                break;
            case 1:
                price = WeaponList.weaponData.weapons[idx].price;
                itemName = WeaponList.weaponData.weapons[idx].nama;
                break;
            case 2:
                price = PetList.petData.pets[idx].price;
                itemName = PetList.petData.pets[idx].nama;
                break;
        }
        icon = ResourceManager._current.GetItemCardIcon(mode, idx);
		
		// Shows "GET" instead of "SUCCESS"; the next SetUIBuySuccess restores the label.
		txtBuyDialogSuccess.GetComponent<Text>().text = "GET";
		
		imgBuyItemiconFrame.transform.GetChild(2).GetComponent<Image>().material = GameControl._current.sephiaEffect;
		imgBuyItemIcon.GetComponent<Image>().material = GameControl._current.sephiaEffect;
		
		imgBuyItemIcon.GetComponent<Image>().sprite = icon;
        txtBuyDialogPrice.GetComponent<Text>().text = string.Empty + price;
        txtBuyDialogItemName.GetComponent<Text>().text = string.Empty + itemName;
    
        // The listener runs before the dialog is activated, so the unlock, UI refresh,
        // achievements and the first animation stage are already under way when the panel appears.
        switch(mode)
        {
            case 0:
				BuyCharacterListener("success," + idx);
                break;
            case 1:
				BuyWeaponListener("success," + idx);
                break;
            case 2:
				BuyPetListener("success," + idx);
                break;
        }
		
        buyDialog.SetActive(true);
        GameControl._current.OpenPanel(buyDialog);
        BlurImageEffectScript._current.OpenPopUp(false);
    }
	
    /// <summary>
    /// Switches to the shop music, moves the background, plays the close animation of the current
    /// head of activePanels, then shows the shop and requests its items. activePanels[0] is read
    /// before OpenPanel, so it is still the panel being left.
    /// </summary>
    public void OpenNinjaShop()
    {
        GameControl._current.audioControl.ChangeBGM(GameControl._current.audioControl.shopBGM, true);
        GameControl._current.MoveBg(GameControl._current.pnlNinjaShop);
        GameControl._current.activePanels[0].GetComponent<ImageCloseAnimation>().CloseAnimation();

        GameControl._current.pnlNinjaShop.SetActive(true);
        GameControl._current.GetShopItems();

        GameControl._current.OpenPanel(GameControl._current.pnlNinjaShop);
    }

    /// <summary>
    /// Reverses OpenNinjaShop: restores the last music clip, closes the shop, reactivates the
    /// recent panel, then moves the background to whatever heads activePanels after that.
    /// </summary>
    public void DismissNinjaShop()
    {
        GameControl._current.audioControl.ChangeBGMLastClip();
        GameControl._current.ClosePanel(GameControl._current.pnlNinjaShop);
        GameControl._current.ActivateRecentPanel();
        GameControl._current.MoveBg(GameControl._current.activePanels[0]);
    }

    public void ShowGetItem(string items)
    {
        // Entries are separated by '#' and empty ones are dropped; each entry splits on ';' into
        // code, shards added and a completion flag. For example "A;5;0#B;3;1#C;2;0" gives three
        // entries and uses Get3ItemAnim.
        string[] itemEntries = items.Split(new char[] { '#' }, System.StringSplitOptions.RemoveEmptyEntries);

        OpenChestAnimationScript chestAnim = null;
        if(itemEntries.Length == 1)
        {
            chestAnim = Get1ItemAnim.GetComponent<OpenChestAnimationScript>();
        }
        if(itemEntries.Length == 3)
        {
            chestAnim = Get3ItemAnim.GetComponent<OpenChestAnimationScript>();
        }
        if(itemEntries.Length == 8)
        {
            chestAnim = Get8ItemAnim.GetComponent<OpenChestAnimationScript>();
        }
		
		for(int i = 0 ; i < itemEntries.Length; i++)
		{
            string[] itemData = itemEntries[i].Split(';');
			
			var card = chestAnim.cards[i].card.GetComponent<ChestCardAnimationScript>();
			
			int getMode = -1;
			int idx = -1;
			
			// The code is resolved into a category and index; categories 0 to 2 are shard items,
			// and anything else is shown as an avatar or emoji.
			GameControl._current.GetItemTypeAndIdx(itemData[0], out getMode, out idx);
			
			if(getMode >= 0 && getMode <= 2)
			{	
				
				// The bar starts at the count before this reward, capped at 25. With a total of 12
				// and 5 added it starts at 7 and shows +5; with a total of 30 it starts at 25.
				chestAnim.cards[i].maxFragment = 25f;
				chestAnim.cards[i].currentFragment = GameControl._current.GetItemShardCount(getMode, idx) - int.Parse(itemData[1]);
				
				if(GameControl._current.GetItemShardCount(getMode, idx) >= chestAnim.cards[i].maxFragment)
				{
					chestAnim.cards[i].currentFragment = chestAnim.cards[i].maxFragment;
				}
				
				chestAnim.cards[i].fragmentsAdded = int.Parse(itemData[1]);
				
                // A third field of "1" marks the item as completed by this reward.
                chestAnim.cards[i].isComplete = int.Parse(itemData[2]) == 1;
				
				card.imgIcon.sprite = ResourceManager._current.GetItemCardIcon(itemData[0]);
				card.txtName.text = GameControl._current.GetItemName(getMode, idx);
				
				 card.fragmentFrame.SetActive(true);
				 card.fragmentAmountText.gameObject.SetActive(true);
				 
				 card.fragmentAmountText.text = string.Empty + int.Parse(itemData[1]);
			}else
			{
				// Codes starting with "AV" take their sprite from avatarIcons; every other code is
				// looked up in emojiImages.
				if(itemData[0].StartsWith("AV"))
				{
					card.imgIcon.sprite = ResourceManager._current.avatarIcons[itemData[0]];
					 card.txtName.text = "Avatar";
				}else
				{
					card.imgIcon.sprite = ResourceManager._current.emojiImages[itemData[0]];
				    card.txtName.text = "Emoji";
				}
				
				 card.fragmentFrame.SetActive(false);
				 card.fragmentAmountText.gameObject.SetActive(false);
				
				// These cards are zeroed so their animation shows no shard progress.
				card.currentFragments = 0f;
				card.fragmentsAdded = 0f;
			}
		}
        // The reveal is activated only after every card has been filled, and the overlay left on
        // by the request is hidden.
        chestAnim.gameObject.SetActive(true);
        GameControl._current.loadingOverlay.SetActive(false);
    }
	
	/// <summary>
	/// First stage of the unlock animation. The confirm controls are hidden and the dismiss panel
	/// is shown with no listener, so taps do nothing yet. Three tweens start on the frame: a 0.05 s
	/// rotation ping-pong for 10 loops, a 1 s grow to 1.2x whose completion calls
	/// ShowPurchasedObject, and a shrink back to 1 delayed by 1 s.
	/// </summary>
	public void BuyDialogSuccess()
	{
        txtBuyDialogWarning.SetActive(false);
        btnBuyDialogCancel.SetActive(false);
        btnBuyDialogOk.SetActive(false);
		
		pnlBuyDialogSuccessDismiss.SetActive(true);
		pnlBuyDialogSuccessDismiss.GetComponent<Button>().onClick.RemoveAllListeners();
		
		// A fresh array on each call holds the ids that ShowPurchasedObject cancels.
		ltID = new int[3];
		ltID[0] = LeanTween.rotate(imgBuyItemiconFrame.GetComponent<RectTransform>(), 1f, 0.05f).setLoopPingPong(10).id;
		ltID[1] = LeanTween.scale(imgBuyItemiconFrame.GetComponent<RectTransform>(), Vector2.one * 1.2f, 1f).setOnComplete(() => 
		{
			ShowPurchasedObject();
		}).id;
		ltID[2] = LeanTween.scale(imgBuyItemiconFrame.GetComponent<RectTransform>(), Vector2.one, 0.1f).setDelay(1f).id;
	}

	/// <summary>
	/// Second stage: cancels the stage-one tweens, eases the frame back to scale 1 and rotation 0
	/// over 0.3 s, removes the sepia, swaps the auras and shows the success text.
	/// </summary>
	public void ShowPurchasedObject()
	{
		for(int i = 0; i < ltID.Length; i++)
		{
			LeanTween.cancel(ltID[i], false);
		}
		Debug.Log("Show PurchasedObject");
		LeanTween.scale(imgBuyItemiconFrame.GetComponent<RectTransform>(), Vector2.one, 0.3f).setEaseInOutSine();
		LeanTween.rotate(imgBuyItemiconFrame.GetComponent<RectTransform>(), 0, 0.3f).setEaseOutSine();
		imgBuyItemiconFrame.transform.GetChild(2).GetComponent<Image>().material = null;
		imgBuyItemIcon.GetComponent<Image>().material = null;
		
		buyDialogAuraLocked.SetActive(false);
		buyDialogAuraUnLocked.SetActive(true);
		buyDialogVfxUnlock.SetActive(true);
		
		txtBuyDialogSuccess.SetActive(true);
		txtBuyDialogSuccess.GetComponent<RectTransform>().localScale = Vector2.one;

		// The dismiss listener is added, and isBuying cleared, only after a further 1 s, so the
		// result stays on screen at least that long.
		LeanTween.delayedCall(1f, () => 
		{
			pnlBuyDialogSuccessDismiss.GetComponent<Button>().onClick.RemoveAllListeners();
			pnlBuyDialogSuccessDismiss.GetComponent<Button>().onClick.AddListener(() => DismissBuyDialog());
			isBuying = false;
		});
	}

	/// <summary>
	/// Clears isBuying and hides the dismiss panel. It then closes the popup blur over the dialog's
	/// ImageCloseAnimation duration and closes the panel in GameControl.
	/// </summary>
	public void DismissBuyDialog()
	{
		isBuying = false;
        pnlBuyDialogSuccessDismiss.SetActive(false);
		
        BlurImageEffectScript._current.ClosePopUp(buyDialog, buyDialog.GetComponent<ImageCloseAnimation>().animationTime);
        GameControl._current.ClosePanel(buyDialog);
	}
	
	public void OpenGoldShop()
	{
		// Child 0 of the container is the template. The list counts as built when the container
		// holds one child per gold package plus the template, so 3 packages mean 4 children;
		// otherwise a clone per package is appended.
		GameObject go = GameControl._current.goldShopListContainer.transform.GetChild(0).gameObject;
		if(GameControl._current.goldShopListContainer.transform.childCount != GoldShopList.goldShopData.golds.Count+1)
		{
			for(int i=0; i < GoldShopList.goldShopData.golds.Count; i++)
			{
				GameObject goClone = Instantiate(go);
				goClone.transform.SetParent(GameControl._current.goldShopListContainer.transform);
				goClone.transform.localScale = Vector3.one;
				goClone.transform.localEulerAngles = Vector3.zero;
			}
		}
        for(int i=0; i < GoldShopList.goldShopData.golds.Count; i++)
		{
			// Children from index 1 on are filled, skipping the template: child 0 is the icon, 1/0
			// the amount text, and 2 the buy button with its price text at 2/1/0.
			GameObject currentGo = GameControl._current.goldShopListContainer.transform.GetChild(i+1).gameObject;
			currentGo.transform.GetChild(0).GetComponent<Image>().sprite = GameControl._current.imgGoldShopIcons[i];
			currentGo.transform.GetChild(1).GetChild(0).GetComponent<Text>().text = string.Empty + GoldShopList.goldShopData.golds[i].gold;
			currentGo.transform.GetChild(2).GetChild(1).GetChild(0).GetComponent<Text>().text = "$ 1";
            // Copies i so each button's closure keeps its own package index instead of sharing the
            // loop variable.
            int idx = i;
			// Clearing first stops repeated openings from stacking handlers on the same button.
			currentGo.transform.GetChild(2).GetComponent<Button>().onClick.RemoveAllListeners();
            currentGo.transform.GetChild(2).GetComponent<Button>().onClick.AddListener(() =>
            {
                GameControl._current.ShowAlert(0, "Do you want to buy "+ GoldShopList.goldShopData.golds[idx].gold +" golds?", "Buy Gold", false);
                GameControl._current.noticePnl.okBtn.GetComponent<Button>().onClick.AddListener(() => 
                {
                });
                GameControl._current.noticePnl.noBtn.GetComponent<Button>().onClick.AddListener(
                        ()=>
                        {
                            BlurImageEffectScript._current.BringToFront(GameControl._current.pnlGoldShop);
                        }
                    );
                // The gold shop is sent behind the blur while the alert is up; the No button
                // brings it back to the front.
                BlurImageEffectScript._current.BringToBack(GameControl._current.pnlGoldShop);
            });
            // Cards are placed 300 units apart starting at x = 200: package 0 at 200, package 1 at
            // 500, package 2 at 800.
            currentGo.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(200 + (i*300), 0, 0);
			currentGo.SetActive(true);
		}
		
		GameControl._current.pnlGoldShop.SetActive(true);
		BlurImageEffectScript._current.OpenPopUp(false);
		GameControl._current.activePanels.Insert(0, GameControl._current.pnlGoldShop);
	}
	
	/// <summary>
	/// After a 0.3 s delay, a success reply adds the gold of the package indexed by field 1 to
	/// currency and shows a confirmation whose buttons bring the gold shop back in front.
	/// </summary>
	private void BuyGoldListener(string data)
    {
		Debug.Log(data);
		LeanTween.delayedCall(0.3f, () => 
		{
			if(Data.GetString(data, 0) == "success")
			{
				GoldShop gs = GoldShopList.goldShopData.golds[Data.GetInt(data, 1)];
				GameControl.myUserData.currency += gs.gold;
				GameControl._current.RefreshUIUserData(0, -1);
				GameControl._current.ShowAlert(0, "Successfully bought " + gs.gold + " golds", "Buy Gold", true);
                GameControl._current.noticePnl.closeBlur = false;
                GameControl._current.noticePnl.okBtn.GetComponent<Button>().onClick.AddListener(()=>BlurImageEffectScript._current.BringToFront(GameControl._current.pnlGoldShop));
                GameControl._current.noticePnl.noBtn.GetComponent<Button>().onClick.AddListener(()=>BlurImageEffectScript._current.BringToFront(GameControl._current.pnlGoldShop));
            }
			else
			{
				string message = "Something went wrong";
				GameControl._current.ShowAlert(0, "Failed!\n\n" + message, "Buy Gold", true);
				GameControl._current.noticePnl.okBtn.GetComponent<Button>().onClick.AddListener(() => BlurImageEffectScript._current.BringToFront(GameControl._current.pnlGoldShop));
			}
		});
	}
	
	/// <summary>
	/// Handles "getgoldcb". After 0.3 s, a success reply adds the amount in field 1 to currency and
	/// refreshes the UI; other replies change nothing.
	/// </summary>
	public void GetGoldListener(string data)
    {
		LeanTween.delayedCall(0.3f, () => 
		{
			if(Data.GetString(data, 0) == "success")
			{
				GameControl.myUserData.currency += Data.GetInt(data, 1);
				GameControl._current.RefreshUIUserData(1, 0);
			}
		});
	}
}
