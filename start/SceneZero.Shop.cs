// Scene data of the shop (see SceneZero.cs).
using System.Linq;
using UnityEngine;

public static partial class SceneZero
{
    // the parts of the shop that start hidden (see SceneZero.cs)
    static readonly string[] shopHidden =
    {
        "GameControl.pnlGoldShop", "GameControl.pnlNinjaShop", "ShopUI.pnlList", "ShopUI.cardTemplate",
        "ShopUI.specialShopTimer", "ShopUI.tipsTxt", "ShopUI.buyDialog", "ShopUI.btnBuyDialogCancel",
        "ShopUI.btnBuyDialogOk", "ShopUI.buyDialogAuraLocked", "ShopUI.buyDialogAuraUnLocked",
        "ShopUI.buyDialogVfxUnlock", "ShopUI.pnlBuyDialogSuccessDismiss", "ShopUI.txtBuyDialogSuccess",
        "ShopUI.txtBuyDialogWarning", "ShopUI.Get1ItemAnim", "ShopUI.Get3ItemAnim", "ShopUI.Get8ItemAnim",
        "ShopCard.btnBuy", "ShopCard.btnWatchAds", "ShopCard.imgCrystal", "ShopCard.imgFragmentFrame",
        "ShopCard.imgGem", "ShopCard.imgGold", "ShopCard.txtShardAmount", "OpenChestAnimationScript.closeButton",
        "ChestCardAnimationScript.fragmentAmountText", "ChestCardAnimationScript.fragmentFrame"
    };

    static partial void ShopData(GameControl game)
    {
        // the chest reveal panels with their 1, 3 and 8 result cards and the inspector's timings
        var ui = game.shopControl.ui;
        foreach (var (panel, n) in new[] { (ui.Get1ItemAnim, 1), (ui.Get3ItemAnim, 3), (ui.Get8ItemAnim, 8) })
        {
            var chest = panel.GetComponent<OpenChestAnimationScript>();
            chest.moveTime = 0.3f;
            chest.delayPerCard = 0.2f;
            chest.cards = Parts<RectTransform>(chest, "Card", n).Select(c => new Cards { card = c }).ToList();
        }
        // the gold shop's pack icons
        game.imgGoldShopIcons = new[] { "g001", "g002", "g003" }.Select(n => new Sprite { name = n }).ToArray();
        // the shop's panels; the gold shop's back action lowers its blur and closes it
        Popup(ui.pnlList, ui.ClosePnlList);
        Popup(ui.buyDialog, ui.DismissBuyDialog);
        Popup(game.pnlNinjaShop, ui.DismissNinjaShop);
        Popup(game.pnlGoldShop, () => BlurImageEffectScript._current.ClosePopUp(game.pnlGoldShop), () => game.ClosePanel(game.pnlGoldShop));
    }
}
