/*
 * Exercises the shop through its UI on a harness whose server account starts with a chosen number
 * of gems. OpenShop logs a guest in and waits until the chest list has arrived, Buy taps a card
 * and waits out the reply and the count-up, and Alert waits for a notice by its title. Each test
 * compares the server account, the client's GameControl.myUserData and the on-screen counters, so
 * a purchase is checked on all three sides. Refusals are checked to leave all three unchanged. Gem
 * packs go through the store component, which lets a purchase through only after
 * AllowNextPurchase.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;
using static GameHarness;

// The shop jobs: lists, buying, chests, the special shop, the gold shop, gem packs, the reward ad and the unlock dialog.
public class ShopTests
{
    static ShopUI UI(GameHarness h) => h.Game.shopControl.ui;

    static ShopCard Card(GameHarness h, int i) => UI(h).cards[i].GetComponent<ShopCard>();

    static void Dismiss(GameHarness h)
    {
        Tap(h.Game.noticePnl.okBtn);
        h.Step(1);
        // Alert matches on the title alone, so without this two alerts in a row with the same
        // title would let the second wait end at once on the first.
        h.Game.noticePnl.noticeTitleTxt.text = ""; // so that the next alert is told from this one
    }

    /// <summary>Logs in, opens the main menu and the Ninja Shop; the server account starts with the given gems.</summary>
    static GameHarness OpenShop(int gems = 20)
    {
        var h = new GameHarness(configure: s => s.StartGem = gems);
        h.LoginGuest("Shopper");
        h.TapToStart();
        UI(h).OpenNinjaShop();
        // A filled chest list is the sign that the shop data has arrived.
        h.StepUntil(() => h.Game.shopControl.gachaShopItems.Count > 0);
        return h;
    }

    /// <summary>Taps a list card's buy button and waits for the reply and the counters' count-up.</summary>
    static void Buy(GameHarness h, int card)
    {
        Tap(Card(h, card).btnBuy);
        // The overlay goes off once the server has answered, and the two extra seconds cover the
        // counters counting up.
        h.StepUntil(() => !h.Game.loadingOverlay.activeSelf);
        h.Step(2);
    }

    /// <summary>Waits for the alert with that title and returns its text.</summary>
    static string Alert(GameHarness h, string title)
    {
        h.StepUntil(() => h.Game.noticePnl.gameObject.activeSelf && h.Game.noticePnl.noticeTitleTxt.text == title);
        return h.Game.noticePnl.noticeTxt.text;
    }

    [Fact]
    public void NinjaShopShowsEachListWithNamesIconsAndPrices()
    {
        using var h = OpenShop();
        Assert.True(h.Game.pnlNinjaShop.activeInHierarchy);
        var shop = h.Game.shopControl;
        // Lists are opened by index: 0 for gold, 1 for gems, 2 for chests and 3 for the special
        // shop, as the titles checked show.
        shop.OpenShop(0);
        Assert.Equal("GOLD SHOP", UI(h).titleTxt.text);
        Assert.Equal("25 Gold", Card(h, 0).txtName.text);
        // Only the first gold card offers the ad, which pays the 25 gold granted for watching.
        Assert.True(Card(h, 0).btnWatchAds.activeSelf);
        Assert.Equal(new[] { "Pouch of Gold", "Sack of Gold", "Chest of Gold" }, Enumerable.Range(1, 3).Select(i => Card(h, i).txtName.text));
        Assert.True(UI(h).cards[1].activeInHierarchy && Card(h, 1).txtName.gameObject.activeInHierarchy);
        Assert.Equal(("g002", "10"), (Card(h, 2).imgItem.sprite.name, Card(h, 2).txtPrice.text));
        Assert.True(Card(h, 2).imgGem.activeSelf);
        // The gold list has four entries, so the fifth card slot is hidden.
        Assert.False(UI(h).cards[4].activeSelf);
        shop.OpenShop(1);
        Assert.Equal("GEM SHOP", UI(h).titleTxt.text);
        Assert.Equal(("Sack of Gems", "d002", "550 gems"), (Card(h, 1).txtName.text, Card(h, 1).imgItem.sprite.name, Card(h, 1).txtDesc.text));
        shop.OpenShop(2);
        Assert.Equal("GATCHA SHOP", UI(h).titleTxt.text);
        Assert.Equal(("Bronze Chest", "c001", "300"), (Card(h, 0).txtName.text, Card(h, 0).imgItem.sprite.name, Card(h, 0).txtPrice.text));
        Assert.True(Card(h, 0).imgGold.activeSelf);
        Assert.Equal("Contain 8 random\nshard/item", Card(h, 2).txtDesc.text);
        shop.OpenShop(3);
        Assert.Equal("SPECIAL SHOP", UI(h).titleTxt.text);
        var deal = h.MyAccount().Special;
        for (int i = 0; i < deal.Count; i++)
        {
            int idx;
            // Each special offer's code is turned into an item type and index to build the
            // expected name. The card shows the shard count and the gem price from the client's
            // list.
            h.Game.GetItemTypeAndIdx(deal[i].Code, out int type, out idx);
            Assert.Equal(h.Game.GetItemName(type, idx) + " Shard", Card(h, i).txtName.text);
            Assert.Equal(deal[i].Count.ToString(), Card(h, i).txtShardAmount.text);
            Assert.Equal(shop.specialShopItems[i].pgem.ToString(), Card(h, i).txtPrice.text);
        }
    }

    [Fact]
    public void BuyingTakesThePriceAndGivesTheItemOrFailsWithBalancesUnchanged()
    {
        using var h = OpenShop(gems: 25);
        h.Game.shopControl.OpenShop(0);
        Buy(h, 1); // Pouch of Gold: 5 gems for 500 gold
        // Starting from 500 gold and 25 gems, the pouch leaves 1000 gold and 20 gems on the
        // server, on the counters and on the client.
        Assert.Equal((1000, 20), (h.MyAccount().Gold, h.MyAccount().Gem));
        Assert.Equal(("1000", "20"), (Counter(h.Game.GoldPnl), Counter(h.Game.greenCoinPnl)));
        Assert.Equal(1000, GameControl.myUserData.currency);

        // the mission shop's Kaze shards, paid in crystals: the fighter is owned, and they are kept for its locked skin
        h.Server.Read(s => s.Accounts[GameControl.myUserData.id].Crystal = GameControl.myUserData.crystal = 3);
        h.Game.shopControl.BuyItem("m001", UI(h).cards[0]);
        // The Kaze shards cost 2 crystals, leaving 1. The server's fighter 0 then holds 2 shards
        // and the gold stays at 1000.
        h.StepUntil(() => GameControl.myUserData.crystal == 1);
        Assert.Equal(2, GameControl.myUserData.robos[0].shardCount);
        Assert.Equal((1, 2, 1000), (h.MyAccount().Crystal, h.MyAccount().Robos[0].Shards, h.MyAccount().Gold));

        // a Gold Chest costs 30 gems: refused, nothing taken
        h.Game.shopControl.OpenShop(2);
        // The Gold Chest needs 30 gems against the 20 held, so the server refuses: the alert text
        // is the bare failure, the balances stay put and the eight-card animation never opens.
        Buy(h, 2);
        Assert.Equal("Failed!\n\n", Alert(h, "Buy Gold Chest"));
        Assert.Equal((1000, 20), (h.MyAccount().Gold, h.MyAccount().Gem));
        Assert.Equal(("1000", "20"), (Counter(h.Game.GoldPnl), Counter(h.Game.greenCoinPnl)));
        Assert.False(UI(h).Get8ItemAnim.activeSelf);
    }

    [Fact]
    public void ChestsRevealTheirCardsAndCompleteCardsTurnIntoGold()
    {
        using var h = OpenShop(gems: 60);
        h.Game.shopControl.OpenShop(2);
        // The first chest opens the one-card animation and the second opens the three-card one;
        // each panel shows a chest sprite named after the item's code.
        foreach (var (card, panel) in new[] { (0, UI(h).Get1ItemAnim), (1, UI(h).Get3ItemAnim) })
        {
            Buy(h, card);
            var chest = panel.GetComponent<OpenChestAnimationScript>();
            Assert.True(panel.activeSelf);
            Assert.Equal(h.Game.shopControl.gachaShopItems[card].code, chest.chestImage.sprite.name);
            chest.OpenChest();
            // The close button appears only after the reveal, and by then every card must be
            // shown.
            h.StepUntil(() => chest.closeButton.activeSelf);
            Assert.All(chest.cards, c => Assert.True(c.card.gameObject.activeSelf));
            chest.CloseMenu();
            h.StepUntil(() => !panel.activeSelf);
        }
        var account = h.MyAccount();
        // Fighters with no server entry must show 0 shards on the client.
        for (int i = 0; i < 3; i++)
            Assert.Equal(account.Robos.TryGetValue(i, out var o) ? o.Shards : 0, GameControl.myUserData.robos[i].shardCount);

        // with every fighter, weapon and pet unlocked with all its skins, the Gold Chest's shards come as 100 gold each
        h.Server.Read(s =>
        {
            foreach (var d in new[] { account.Robos, account.Weapons, account.Pets })
                for (int i = 0; i < 3; i++)
                    for (int skin = 0; skin < 4; skin++)
                        GameServer.Account.Get(d, i).Skins[skin] = new string[0];
            foreach (var o in new[] { account.Robos, account.Weapons, account.Pets }.SelectMany(d => d.Values))
                o.Unlocked = true;
            return 0;
        });
        int gold = GameControl.myUserData.currency;
        Buy(h, 2);
        var gold8 = UI(h).Get8ItemAnim.GetComponent<OpenChestAnimationScript>();
        gold8.OpenChest();
        h.StepUntil(() => gold8.closeButton.activeSelf);
        h.Step(1);
        var complete = gold8.cards.Where(c => c.isComplete).ToList();
        Assert.NotEmpty(complete);
        // Each complete card converts its shards at 100 gold each: a card that added 3 reads "+
        // 300 gold" and adds 300 to the currency.
        Assert.All(complete, c => Assert.Equal("+ " + 100 * c.fragmentsAdded + " gold", c.card.GetComponent<ChestCardAnimationScript>().txtName.text));
        Assert.Equal(gold + 100 * complete.Sum(c => c.fragmentsAdded), GameControl.myUserData.currency);
        Assert.Equal(h.MyAccount().Gold, GameControl.myUserData.currency);
        h.StepUntil(() => Counter(h.Game.GoldPnl) == h.MyAccount().Gold.ToString()); // the counter counts up after the coins land
    }

    [Fact]
    public void SpecialShopCountsDownSellsOutAndResetsForFiveGems()
    {
        using var h = OpenShop(gems: 30);
        h.Game.shopControl.OpenShop(3);
        var timer = UI(h).specialShopTimer;
        h.StepUntil(() => timer.gameObject.activeSelf);
        var start = System.TimeSpan.Parse(timer.timerTxt.text);
        Assert.InRange(start.TotalHours, 7.99, 8);
        h.Step(2.1f);
        // The timer text parses as a TimeSpan; after 2.1 seconds it reads exactly two seconds
        // less, since it shows whole seconds.
        Assert.Equal(start - System.TimeSpan.FromSeconds(2), System.TimeSpan.Parse(timer.timerTxt.text));

        // each of the four offers sells out on its own card
        int price = h.Game.shopControl.specialShopItems.Sum(i => i.pgem);
        for (int i = 0; i < 4; i++)
        {
            Buy(h, i);
            // Each purchase leaves a notice, which is dismissed before the next buy.
            Dismiss(h);
            Assert.Equal("   SOLD OUT", Card(h, i).txtPrice.text);
            Assert.True(h.Game.shopControl.specialShopItems[i].isSold);
        }
        Assert.Equal(30 - price, h.MyAccount().Gem);
        Assert.Equal((30 - price).ToString(), Counter(h.Game.greenCoinPnl));
        // The overlay staying off shows that no request was sent for the sold card.
        Tap(Card(h, 0).btnBuy); // a sold card's button does nothing
        Assert.False(h.Game.loadingOverlay.activeSelf);

        var before = h.MyAccount().Special;
        // Resetting costs 5 gems and replaces the server's offer list with a new one. The client's
        // offers must then match it as code#count pairs.
        h.Game.shopControl.ResetSpecialShop();
        h.StepUntil(() => !h.Game.loadingOverlay.activeSelf);
        h.Step(1);
        var after = h.MyAccount().Special;
        Assert.NotSame(before, after);
        // Gems fall from 30 - price to 25 - price.
        Assert.Equal(25 - price, h.MyAccount().Gem);
        Assert.Equal((25 - price).ToString(), Counter(h.Game.greenCoinPnl));
        Assert.Equal(after.Select(d => d.Code + "#" + d.Count), h.Game.shopControl.specialShopItems.Select(i => i.content));
        Assert.NotEqual("   SOLD OUT", Card(h, 0).txtPrice.text);
        Assert.Equal(4, Enumerable.Range(0, 4).Select(i => Card(h, i).txtName.text).Distinct().Count()); // four offers, four items
    }

    [Fact]
    public void ResetWithoutFiveGemsFails()
    {
        using var h = OpenShop(gems: 4);
        var deal = h.MyAccount().Special;
        // With 4 gems the 5-gem reset is refused, and the server keeps both the same offer list
        // and the gems.
        h.Game.shopControl.ResetSpecialShop();
        Assert.Equal("Failed!\n\n", Alert(h, "Reset Special Shop"));
        Assert.Same(deal, h.MyAccount().Special);
        Assert.Equal(4, h.MyAccount().Gem);
    }

    [Fact]
    public void GoldShopPopupShowsThePacksOfTheGoldShopData()
    {
        using var h = OpenShop();
        UI(h).OpenGoldShop();
        Assert.True(h.Game.pnlGoldShop.activeSelf);
        var packs = h.Game.goldShopListContainer.transform;
        Assert.True(h.Game.goldShopListContainer.activeInHierarchy);
        // Children 1 to 3 of the container are the three packs, and each pack's amount label is
        // the first child of its child 1.
        Assert.Equal(new[] { "500", "1200", "2500" }, Enumerable.Range(1, 3).Select(i => packs.GetChild(i).GetChild(1).GetChild(0).GetComponent<Text>().text));
        Assert.Equal("g003", packs.GetChild(3).GetChild(0).GetComponent<Image>().sprite.name);
    }

    [Fact]
    public void GemPacksGoThroughTheStoreOnlyWhenPaid()
    {
        // There is no using here because Restart replaces h, so the final harness is disposed
        // explicitly at the end.
        var h = OpenShop();
        Assert.True(h.Game.shopControl.buyBtn.interactable); // the store initialised with the gem packs
        h.Game.shopControl.OpenShop(1);
        // Without AllowNextPurchase the store declines: the ERROR alert carries the reason, the
        // overlay is off and the server gems stay at 20.
        Tap(Card(h, 0).btnBuy);
        Assert.Equal("PaymentDeclined", Alert(h, "ERROR"));
        Assert.False(h.Game.loadingOverlay.activeSelf);
        Assert.Equal(20, h.MyAccount().Gem);
        Dismiss(h);

        // The remove-ads purchase goes through the same store and is declined the same way.
        h.Game.shopControl.RemoveAdPurchase();
        Assert.Equal("PaymentDeclined", Alert(h, "ERROR"));

        // AllowNextPurchase lets one purchase through, and the 100-gem pack then takes the account
        // from 20 to 120 gems.
        StoreStandIn.AllowNextPurchase();
        Tap(Card(h, 0).btnBuy);
        h.StepUntil(() => !h.Game.loadingOverlay.activeSelf && GameControl.myUserData.gem == 120);
        h.Step(2);
        Assert.Equal(120, h.MyAccount().Gem);
        Assert.Equal("120", Counter(h.Game.greenCoinPnl));

        // the store numbers its receipts from 1 again in the next start: the server refuses the one it paid out
        h = h.Restart();
        UI(h).OpenNinjaShop();
        h.StepUntil(() => h.Game.shopControl.gachaShopItems.Count > 0);
        h.Game.shopControl.OpenShop(1);
        StoreStandIn.AllowNextPurchase();
        Tap(Card(h, 0).btnBuy);
        // The repeated receipt is refused with the Buy Gem alert, and the client keeps the 120
        // gems it had before the restart.
        Assert.Equal("Failed!\n\n", Alert(h, "Buy Gem"));
        Assert.False(h.Game.loadingOverlay.activeSelf);
        Assert.Equal(120, GameControl.myUserData.gem);
        h.Dispose();
    }

    [Fact]
    public void RewardAdCardGivesTheGoldTheServerGrants()
    {
        using var h = OpenShop();
        h.Game.shopControl.OpenShop(0);
        Tap(Card(h, 0).btnWatchAds);
        // Watching the ad adds the server's 25 gold to the starting 500, giving 525, and the ad
        // status is cleared.
        h.StepUntil(() => GameControl.myUserData.currency == 525);
        h.Step(2);
        Assert.Equal(525, h.MyAccount().Gold);
        Assert.Equal("525", Counter(h.Game.GoldPnl));
        Assert.False(AdManager._current.adStatus);
        // once the list is closed, a reward ad (the match's double reward) is no shop gold
        Input.PressKey(KeyCode.Escape);
        h.Step(1);
        Assert.False(UI(h).pnlList.activeInHierarchy);
        Assert.Same(h.Game.pnlNinjaShop, h.Game.activePanels[0]);
        // With the list closed, the same reward ad grants no gold, so the server stays at 525.
        AdManager._current.ShowAd(AdType.reward);
        h.Step(1);
        Assert.Equal(525, h.MyAccount().Gold);
    }

    [Fact]
    public void UnlockDialogUnlocksWithShardsOrShowsTheError()
    {
        using var h = OpenShop();
        var ui = UI(h);
        // Robo 1's shards are set to 27 on both sides, above the unlock price of 25.
        h.Server.Read(s => GameServer.Account.Get(s.Accounts[GameControl.myUserData.id].Robos, 1).Shards = GameControl.myUserData.robos[1].shardCount = 27);
        ui.ShowBuyDialog(0, 1);
        h.Step(0.5f);
        Input.PressKey(KeyCode.Escape); // declined
        h.Step(1.5f);
        Assert.False(ui.buyDialog.activeSelf);
        ui.ShowBuyDialog(0, 1);
        // The dialog names the fighter and shows its price in shards.
        Assert.Equal(("Iwa", "25"), (ui.txtBuyDialogItemName.GetComponent<Text>().text, ui.txtBuyDialogPrice.GetComponent<Text>().text));
        Tap(ui.btnBuyDialogOk);
        h.StepUntil(() => ui.txtBuyDialogSuccess.activeSelf);
        Assert.True(GameControl.myUserData.robos[1].isUnlocked);
        // Unlocking spends 25 of the 27 shards, leaving 2, and takes no gold, so the currency
        // stays at the starting 500.
        Assert.Equal(2, GameControl.myUserData.robos[1].shardCount);
        Assert.Equal((true, 2), (h.MyAccount().Robos[1].Unlocked, h.MyAccount().Robos[1].Shards));
        Assert.Equal(500, GameControl.myUserData.currency);
        Assert.Equal("500", Counter(h.Game.GoldPnl));
        h.Step(1.1f);
        Tap(ui.pnlBuyDialogSuccessDismiss);
        h.Step(1);

        // Mode 1 is the weapon dialog. The server answers index 1 with an error and index 0 as
        // already unlocked, and each reason is appended to the failure text.
        foreach (var (mode, idx, text) in new[] { (1, 1, "Weapon error"), (1, 0, "Weapon already unlocked") })
        {
            ui.ShowBuyDialog(mode, idx);
            Tap(ui.btnBuyDialogOk);
            Assert.Equal("Failed!\n\n" + text, Alert(h, "Buy Weapon"));
            // After a refusal, the dialog and the success text are never showing at the same time.
            Assert.False(ui.buyDialog.activeSelf && ui.txtBuyDialogSuccess.activeSelf);
            Dismiss(h);
            // The extra wait lets the dismissed notice close before the next dialog opens.
            h.Step(1);
        }
    }
}
