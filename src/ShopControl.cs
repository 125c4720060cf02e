/*
 * Runs the in-game shop: players buy gold, gem, gacha and special-shop items through socket
 * messages, and gem packages through Unity IAP. Each buy action sends a request, sets currCard and
 * shows the loading overlay, and the matching "cb" listener registered in Start applies the
 * server's reply to GameControl.myUserData and the UI. InitializePurchasing registers one
 * consumable per gem shop item from its gcode, and ProcessPurchase forwards receipts for those
 * products to the server. The special shop list is rebuilt from the server's reset reply.
 */
using SocketIO;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Purchasing;
using UnityEngine.UI;

public class ShopControl : MonoBehaviour, IStoreListener
{
    [Serializable]
    public class ShopItem
    {
        /// <summary>
        /// Used as the lookup key in BuyItem and SetChestImageAnimation; special items get "spc;"
        /// plus their slot.
        /// </summary>
        public string code;
        public string nama;
        /// <summary>
        /// Store product id for gem packages, and empty for special items.
        /// </summary>
        public string gcode;
        public int pgold;
        public int pgem;
        public int pcrystal;
        public float discPct;
        public string content;
        public bool isSold;

        /// <summary>
        /// Reads the '#'-separated fields in the order code, nama, gcode, content, pgold, pgem,
        /// pcrystal, discPct, so the input must have at least eight fields. For example,
        /// "g1#Pack#gp1#gold;500#0#10#0#0.5" costs 10 gem, gives content "gold;500", and has
        /// discPct 0.5.
        /// </summary>
        public ShopItem(string param)
        {
            string[] p = param.Split('#');
            code = p[0];
            nama = p[1];
            gcode = p[2];
            content = p[3];
            pgold = int.Parse(p[4]);
            pgem = int.Parse(p[5]);
            pcrystal = int.Parse(p[6]);
            // The invariant culture makes "0.5" parse the same whatever the device locale's
            // decimal separator is.
            discPct = float.Parse(p[7], System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// code is "id#count". The id must exist in the matching list, and the count sets the
        /// price: robo and weapon cost 2 gem at count 1 and 5 otherwise, while pet costs 3 or 6.
        /// For example, "P4#1" gives pgem 3. A code starting with any other letter keeps nama null
        /// and pgem 0.
        /// </summary>
        public ShopItem(int slot, string code, bool isSold)
        {
            this.code = "spc;" + slot;
            this.content = code;
            this.isSold = isSold;
            if(code.StartsWith("R"))
            {
                nama = RoboList.roboData.robos.Find(item => item.code == code.Split('#')[0]).name;
                if (int.Parse(code.Split('#')[1]) == 1)
                    pgem = 2;
                else
                    pgem = 5;
            }
            if(code.StartsWith("W"))
            {
                nama = WeaponList.weaponData.weapons.Find(item => item.id == code.Split('#')[0]).nama;
                if (int.Parse(code.Split('#')[1]) == 1)
                    pgem = 2;
                else
                    pgem = 5;
            }
            if(code.StartsWith("P"))
            {
                nama = PetList.petData.pets.Find(item => item.id == code.Split('#')[0]).nama;
                if (int.Parse(code.Split('#')[1]) == 1)
                    pgem = 3;
                else
                    pgem = 6;
            }
            this.gcode = string.Empty;
        }
    }

    public List<ShopItem> goldShopItems;
    public List<ShopItem> gemShopItems;
    public List<ShopItem> gachaShopItems;
    public List<ShopItem> specialShopItems;

    GameControl gcontrol;
    AdManager adManager;
    
    /// <summary>
    /// These store handles are static, so they are shared by every ShopControl and stay set across
    /// instances; IsInitialized reads only these.
    /// </summary>
    static IStoreController m_StoreController;
    static IExtensionProvider m_StoreExtensionProvider;
    static string kProductID = "removeAds";
    static string kProductName = "remove_ads";
    /// <summary>
    /// Static and never cleared, so every pass through the builder path in InitializePurchasing
    /// appends the gcodes again; ProcessPurchase only tests membership.
    /// </summary>
    static List<string> productIDs = new List<string>();

    ConfigurationBuilder builder;
    bool initingPurchase;

    public Button buyBtn;

    [Header("References")]
    public ShopUI ui;
    public Sprite gemSprite;

    bool isBuying = false;
    bool isBuyingGold = false;
    GameObject currCard;

    private void Start()
    {
        GameControl.client.On("buyshopcb", BuyItemCallback);
        GameControl.client.On("buygempackagecb", BuyGemPackageCallback);
        GameControl.client.On("resetspecialshopcb", ResetSpecialShopListener);

        gcontrol = GameControl._current;
        adManager = AdManager._current;
    }

    public void OpenShop(int mode)
    {
        ui.OpenShopList(mode);
    }

    public void InitializePurchasing()
    {
        // The flag is cleared by OnInitialized, OnInitializeFailed or RefreshShop. An early return
        // on an already initialized store leaves it true, so RefreshShop clears it before calling
        // again.
        if (initingPurchase) return;

        initingPurchase = true;
        
        if (IsInitialized())
        {
            return;
        }

        builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        builder.AddProduct(kProductID, ProductType.NonConsumable, new IDs()
                {
                    { kProductName, GooglePlay.Name },
                });

        // gemShopItems must already be filled before this runs, because their gcodes become the
        // consumable product ids.
        foreach (ShopControl.ShopItem item in gemShopItems)
        {
            builder.AddProduct(item.gcode, ProductType.Consumable, new IDs()
                {
                    { item.gcode, GooglePlay.Name },
                });
            productIDs.Add(item.gcode);
        }

        UnityPurchasing.Initialize(this, builder);
    }

    private bool IsInitialized()
    {
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }
    
    public void OnInitialized(IStoreController controller, IExtensionProvider extensionProvider)
    {
        m_StoreController = controller;
        m_StoreExtensionProvider = extensionProvider;
        initingPurchase = false;
        
        CheckPurchaseStatus();
        // buyBtn is enabled only once the store handles are set, which lets the purchase calls
        // below pass their IsInitialized checks.
        buyBtn.interactable = true;
    }
    
    public void OnInitializeFailed(InitializationFailureReason error)
    {
        buyBtn.interactable = false;
        initingPurchase = false;
    }
    
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        string productID = args.purchasedProduct.definition.id;
        // Commas in the receipt become ';' so the comma-joined param keeps a fixed field order:
        // device type, user id, gem item index, receipt.
        string receipt = args.purchasedProduct.receipt.Replace(',', ';');
        Debug.Log("Belibeli " + args.purchasedProduct.receipt);

        string param = ", " + UserData.GetDeviceType().ToString() + "," + SaveData._current.userId + "," +
                        gemShopItems.FindIndex(item => item.gcode == productID) + "," + receipt;
        Debug.Log("sendData " + param);
        if (productID != kProductID && productIDs.Contains(productID))
        {
            //kirim receipt
            GameControl.client.Send("buygempackage", param);
        }

        CheckPurchaseStatus();

        // Complete is returned whatever the branch above did, so Unity IAP does not deliver this
        // purchase again; the gems are credited later by BuyGemPackageCallback.
        return PurchaseProcessingResult.Complete;
    }
    
    public void OnPurchaseFailed(Product product, PurchaseFailureReason error)
    {
        Debug.Log("produk id " + product.definition.storeSpecificId);
        Debug.Log(gemShopItems.Any(item => item.gcode == product.definition.storeSpecificId));
        // Clearing the gem buy state here hides the overlay that GemPurchase showed.
        if (gemShopItems.Any(item => item.gcode == product.definition.storeSpecificId))
        {
            BuyGemDone();
        }

        gcontrol.ShowAlert(0, error.ToString(), "ERROR", true);
        gcontrol.noticePnl.okBtn.GetComponent<Button>().onClick.AddListener(delegate ()
        {
            return;
        });
    }

    public void RemoveAdPurchase()
    {
        if (IsInitialized())
        {
            m_StoreController.InitiatePurchase(m_StoreController.products.WithID(kProductID));
        }
    }
    
    /// <summary>
    /// idx indexes gemShopItems. The 0.25 s delay lets the overlay show before the store UI opens,
    /// and if the store was never initialized the overlay is cleared at once.
    /// </summary>
    public void GemPurchase(int idx, GameObject card)
    {
        BuyGem();
        currCard = card;
        LeanTween.delayedCall(0.25f, () =>
        {
            if (IsInitialized())
            {
                m_StoreController.InitiatePurchase(m_StoreController.products.WithID(gemShopItems[idx].gcode));
            }
            else
            {
                BuyGemDone();
            }
        }); 
    }

    /// <summary>
    /// Resetting initingPurchase first lets InitializePurchasing run even if an earlier attempt
    /// left the flag set.
    /// </summary>
    public void RefreshShop()
    {
        initingPurchase = false;
        if (!IsInitialized())
        {
            InitializePurchasing();
        }
    }

    void CheckPurchaseStatus()
    {
    }

    /// <summary>
    /// m_StoreController is set only in OnInitialized, so callers need the store initialized before
    /// asking for a localized price.
    /// </summary>
    public string GetIAPPrice(string code)
    {
        return m_StoreController.products.WithID(code).metadata.localizedPriceString;
    }

    /// <summary>
    /// Only codes beginning with "c0" are looked up in gachaShopItems to set up the chest animation
    /// sprites.
    /// </summary>
    public void BuyItem(string code, GameObject card)
    {
        isBuying = true;
        GameControl._current.BuyShopItem(code);
        currCard = card;
        GameControl._current.loadingOverlay.SetActive(true);
        if(code.StartsWith("c0"))
        {
            SetChestImageAnimation(code);
        }
    }

    void BuyItemCallback(string data)
    {
        Debug.Log(data);
        // The reply fields are status (0 means success), content, pgem, pgold and pcrystal.
        bool isSukses = Data.GetInt(data, 0) == 0 ? true : false;

        string content = Data.GetString(data, 1);
        int pgem = Data.GetInt(data, 2);
        int pgold = Data.GetInt(data, 3);
        int pcrystal = Data.GetInt(data, 4);

        string[] items = null;

        if (isSukses)
        {
            // Every purchase, special ones too, subtracts the prices the server echoes back.
            //isi uang dan gem pemain
            GameControl.myUserData.currency -= pgold;
            GameControl.myUserData.gem -= pgem;
            GameControl.myUserData.crystal -= pcrystal;
            // The second argument marks the currency paid: 0 if any gold was paid, otherwise 1 for
            // gem, 2 for crystal, or -1 for a free item.
            GameControl._current.RefreshUIUserData(-1, pgold > 0 ? 0 : pgem > 0 ? 1 : pcrystal > 0 ? 2 : -1);

            //cek isi dari item
            //update datanya player
            //bikinin pop up
            if (content.Split(';')[0] == "gold")
            {// cek gold
                GameControl.myUserData.currency += int.Parse(content.Split(';')[1]);
            }
            else if (content.Split(';')[0] == "gem")
            {
                //cek gem
                GameControl.myUserData.gem += int.Parse(content.Split(';')[1]);
            }
            else
            {//cek mobil, senjata, emoji
                // Each entry is "code;count;flag". Flag 0 adds count shards to the owned item; any
                // other flag converts it to 100 gold per count. For example, "W2;3;1" adds 300
                // currency. EM and AV entries only unlock.
                items = content.Split(new[] { '#' }, StringSplitOptions.RemoveEmptyEntries);
                foreach(string code in items)
                {
                    if(code.StartsWith("R"))
                    {
                        if(int.Parse(code.Split(';')[2]) == 0)
                        {
                            //robo
                            GameControl.myUserData.robos.Find(x => x.code == code.Split(';')[0]).shardCount += int.Parse(code.Split(';')[1]);
                        }
                        else { GameControl.myUserData.currency += 100 * int.Parse(code.Split(';')[1]); }
                    }
                    else if(code.StartsWith("W"))
                    {
                        if (int.Parse(code.Split(';')[2]) == 0)
                        {
                            //weapon
                            GameControl.myUserData.weapons.Find(x => x.code == code.Split(';')[0]).shardCount += int.Parse(code.Split(';')[1]);
                        }
                        else { GameControl.myUserData.currency += 100 * int.Parse(code.Split(';')[1]); }
                    }
                    else if(code.StartsWith("P"))
                    {
                        if (int.Parse(code.Split(';')[2]) == 0)
                        {
                            //pet
                            GameControl.myUserData.pets.Find(x => x.code == code.Split(';')[0]).shardCount += int.Parse(code.Split(';')[1]);
                        }
                        else { GameControl.myUserData.currency += 100 * int.Parse(code.Split(';')[1]); }
                    }
                    else if(code.StartsWith("EM"))
                    {
                        //emoji
                        GameControl.myUserData.emojis.Find(x => x.code == code.Split(';')[0]).isUnlocked = true;
                    }
                    else if(code.StartsWith("AV"))
                    {
                        //avatar
                        GameControl.myUserData.avatars.Find(x => x.code == code.Split(';')[0]).isUnlocked = true;
                    }
                }
            }

            if (content.Split(';')[0] == "gold" || content.Split(';')[0] == "gem")
            {
                // The coins fly from the bought card's third child, so currCard must be the card
                // passed to BuyItem; the value 25 is passed to MoveCoin.
                GameControl._current.coinAnim.MoveCoin(RectTransformUtility.WorldToScreenPoint(GameControl._current.menuCamera, currCard.transform.GetChild(2).GetComponent<RectTransform>().position), 25,
                    content.Split(';')[0] == "gold" ? 0 : 1); //gold,gem
                GameControl._current.RefreshUIUserData(1, content.Split(';')[0] == "gold" ? 0 : 1);
                GameControl._current.loadingOverlay.SetActive(false);
            }
            else
            {
                // The loading overlay is not turned off in this branch.
                ui.ShowGetItem(content);
            }

            //refresh shopnya
            if(items != null)
            {
                // A single reward is matched to a special slot by id, count and both prices. For
                // example, slot content "R3#1" matches reward "R3;1;0" when pgem is 2 and pgold is
                // 0. The first match is marked sold and its card redrawn at the same index.
                if(items.Length == 1)
                {
                    //ini item jualan dari spcialnya
                    foreach(var item in specialShopItems)
                    {
                        if(item.content.Split('#')[0] == items[0].Split(';')[0] && item.content.Split('#')[1] == items[0].Split(';')[1]
                            && item.pgem == pgem && item.pgold == pgold)
                        {
                            item.isSold = true;

                            int id = specialShopItems.IndexOf(item);
                            ui.cards[id].GetComponent<ShopCard>().Set(specialShopItems[id]);
                            break;
                        }
                    }
                }
            }
        }
        else
        {
            //gagal
            string reason = string.Empty;
            
            GameControl._current.ShowAlert(0, "Failed!\n\n" + reason, "Buy " + content, true);
            GameControl._current.loadingOverlay.SetActive(false);
        }
    }

    public void BuyGemPackageCallback(string data)
    {
        Debug.Log(data);

        bool isSukses = Data.GetInt(data, 0) == 0 ? true : false;
        // Field 1 is the number of gems granted. The animation reuses the card that GemPurchase
        // stored in currCard.
        int gem = Data.GetInt(data, 1);

        if (isSukses)
        {

            GameControl._current.coinAnim.MoveCoin(RectTransformUtility.WorldToScreenPoint(GameControl._current.menuCamera,
                currCard.transform.GetChild(2).GetComponent<RectTransform>().position), 25, 1); //gold,gem
            GameControl.myUserData.gem += gem;
            GameControl._current.RefreshUIUserData(1, 1);

            BuyGemDone();
        }
        else
        {
            BuyGemDone();
            GameControl._current.ShowAlert(0, "Failed!\n\n", "Buy Gem", true);
        }
    }

    public void BuyGem()
    {
        isBuyingGold = true;
        GameControl._current.loadingOverlay.SetActive(true);
    }

    public void BuyGemDone()
    {
        isBuyingGold = false;
        GameControl._current.loadingOverlay.SetActive(false);

        LeanTween.delayedCall(0.05f, () =>
        {
        });
    }

    /// <summary>
    /// The third ';' field of the gacha content picks the 1-, 3- or 8-item animation, and any other
    /// value leaves _anim null. The sprites are looked up by item code, and by code plus "a" for
    /// the opened chest.
    /// </summary>
    public void SetChestImageAnimation(string code)
    {
        OpenChestAnimationScript _anim = null;
        int idx = gachaShopItems.FindIndex(item => item.code == code);
        string contentItem = gachaShopItems[idx].content;

        if (contentItem.Split(';')[2] == "1") _anim = ui.Get1ItemAnim.GetComponent<OpenChestAnimationScript>();
        else if (contentItem.Split(';')[2] == "3") _anim = ui.Get3ItemAnim.GetComponent<OpenChestAnimationScript>();
        else if (contentItem.Split(';')[2] == "8") _anim = ui.Get8ItemAnim.GetComponent<OpenChestAnimationScript>();

        _anim.chestImage.sprite = ResourceManager._current.gachaShopImages[gachaShopItems[idx].code];
        _anim.openedChestImage.sprite = ResourceManager._current.gachaShopImages[gachaShopItems[idx].code + "a"];
    }

    #region Special Shop
    public void ResetSpecialShop()
    {
        GameControl._current.loadingOverlay.SetActive(true);
        GameControl.client.Send("resetspecialshop", GameControl.myUserData.id);
    }

    public void ResetSpecialShopListener(string data)
    {
        // On success, 5 gem are deducted locally.
        bool isSukses = Data.GetInt(data, 0) == 0 ? true : false;
        
        if (isSukses)
        {
            GameControl.myUserData.gem -= 5;
            GameControl._current.RefreshUIUserData(-1, 1);

            string content = Data.GetString(data, 1);

            //spcial
            specialShopItems = new List<ShopItem>();
            // The content holds '|'-separated "code;sold" entries, where "1" marks a slot as sold.
            // Slots are numbered from 1, so the first entry gets the code "spc;1".
            string[] spcItems = content.Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
            for(int i=0;i<spcItems.Length;i++)
            {
                specialShopItems.Add(new ShopItem(i + 1, spcItems[i].Split(';')[0], spcItems[i].Split(';')[1].Equals("1")));
            }

            // Mode 3 reopens the special shop list so it shows the new specialShopItems.
            ui.OpenShopList(3);
            GameControl._current.loadingOverlay.SetActive(false);
        }
        else
        {
            GameControl._current.loadingOverlay.SetActive(false);
            GameControl._current.ShowAlert(0, "Failed!\n\n", "Reset Special Shop", true);
        }
    }
    #endregion

}
