/*
 * Drives the character-select, item-detail, avatar and profile screens of a running game through
 * GameHarness, and checks each result on two sides: the client's screens and user data, and the
 * server's stored account read through h.MyAccount() or h.Server. Each test starts with Returning,
 * whose lambda edits the player's account and whose extra arguments add other accounts. It then
 * calls the scene's control methods or Tap, and steps time with h.Step or h.StepUntil so that
 * replies can arrive before the asserts. Some tests call h.Restart to show that a change outlives
 * a new start, and each test ends with h.Dispose.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static GameHarness;

// Jobs: character customisation, colours, skins, item detail, avatar and profile.
public class CustomiseTests
{
    /// <summary>
    /// This is a property, not a field, so every use reads _current again and the helpers below
    /// follow whichever control is current, including after h.Restart.
    /// </summary>
    static CharacterSelectControl Csc => CharacterSelectControl._current;

    /// <summary>
    /// These tests use the tab indexes as 0 fighters, 1 colours, 2 weapons, 3 pets and 4 emotes; i
    /// is the card's position in that tab's contentList, whether or not the card is active.
    /// </summary>
    static InventoryCard Card(int tab, int i) => Csc.tabButtons[tab].contentList[i];

    /// <summary>
    /// The dummy's first child carries the skinned mesh, and _Color1 on its material is the body
    /// colour that the colour tab sets.
    /// </summary>
    static Color BodyColor(GameObject dummy) => dummy.transform.GetChild(0).GetComponent<SkinnedMeshRenderer>().material.GetColor("_Color1");

    /// <summary>
    /// Skin cards are found by child position in the detail panel's skin container, so index 1 is
    /// the second skin of the item being shown.
    /// </summary>
    static InventoryCard SkinCard(int i) => Csc.detailPnl.skinContainer.transform.GetChild(i).GetComponent<InventoryCard>();

    /// <summary>
    /// Marks the Owned entry at idx as unlocked with the given shard count; Skins[0] gets an empty
    /// array, so skin 0 starts with no stored colour strings.
    /// </summary>
    static void Own(System.Collections.Generic.Dictionary<int, GameServer.Account.Owned> d, int idx, int shards = 0)
    {
        var o = GameServer.Account.Get(d, idx);
        o.Unlocked = true;
        o.Shards = shards;
        o.Skins[0] = new string[0];
    }

    [Fact]
    public void CustomiseSelectsFighterWeaponPetAndEmoteAndTheyComeBackNextLogin()
    {
        // Fighter 1, weapon 1, pet 0 and emote 2 are owned; fighter 2 stays unowned, and the
        // locked-card checks depend on that.
        var h = Returning(a => { Own(a.Robos, 1); Own(a.Weapons, 1); Own(a.Pets, 0); a.Emojis.Add(2); });
        Csc.OpenCharacterSelect();
        h.Step(1.5f);
        Assert.Equal(3, Csc.tabButtons[0].contentList.Count(c => c.gameObject.activeInHierarchy));
        Assert.True(Card(0, 0).equippedMark.activeSelf);
        Assert.False(Card(0, 2).isOwned);
        Assert.True(Card(0, 2).lockedMark.gameObject.activeSelf);

        // Previewing an unequipped fighter swaps the dummy to R002 and plays the poof under the
        // fighter preview. It also shows the stat differences against the equipped fighter (+300
        // HP, -3 speed), and the button reads Equip until it is tapped.
        Tap(Card(0, 1));
        Assert.Equal("R002 dummy", Csc.dummy.name.Replace("(Clone)", ""));
        Assert.True(Csc.poofFx.isPlaying);
        Assert.Same(Csc.roboPreviewContainer.transform, Csc.poofFx.transform.parent);
        Assert.Equal("+300", Csc.txtHpDiff.text);
        Assert.Equal("-3", Csc.txtSpeedDiff.text);
        Assert.Equal("Equip", Csc.equipBtnText.text);
        Assert.True(Csc.equipButton.gameObject.activeInHierarchy && Csc.txtHpDiff.gameObject.activeInHierarchy);
        Tap(Csc.equipButton);
        Assert.Equal("Equipped", Csc.equipBtnText.text);

        // Weapon 1 is equipped next, then pet 0, whose poof is expected under the pet preview
        // instead.
        Csc.OnTabButtonClicked(2);
        Tap(Card(2, 1));
        Tap(Csc.equipButton);
        Csc.OnTabButtonClicked(3);
        Tap(Card(3, 0));
        Assert.True(Csc.selectedPet.activeSelf);
        Assert.Same(Csc.petPreviewContainer.transform, Csc.poofFx.transform.parent);
        Tap(Csc.equipButton);
        // Waiting until the server holds pet 0 before removing the pet means the final Pet of -1
        // shows the removal took effect after the equip.
        h.StepUntil(() => h.MyAccount().Pet == 0);
        Tap(Csc.btnNoPet);
        Assert.Null(Csc.selectedPet);
        Csc.OnTabButtonClicked(4);
        Tap(Card(4, 2));
        Tap(Csc.equipButton);
        h.StepUntil(() => h.MyAccount().Emoji == 2);
        // The server ends with fighter 1, weapon 1 and no pet (-1); emote 2 was already awaited
        // above.
        var account = h.MyAccount();
        Assert.Equal((1, 1, -1), (account.Character, account.Weapon, account.Pet));

        Csc.ClosePanelAndSaveColor();
        h.Step(1f);
        Assert.True(h.Game.pnlMain.activeInHierarchy);

        // After a restart, the client's user data must hold the same four choices, so they outlive
        // a new start.
        h = h.Restart();
        var me = GameControl.myUserData;
        Assert.Equal((1, 1, -1, 2), (me.equippedCharacter, me.equippedWeapon, me.equippedPet, me.equippedEmoji));
        h.Dispose();
    }

    [Fact]
    public void ColourTabRecoloursTheFighterAndTheServerKeepsItForTheSkin()
    {
        var h = Returning(a => { });
        Csc.OpenCharacterSelect();
        h.Step(1.5f);
        Csc.OnTabButtonClicked(1);
        Csc.OnColorTabButtonClicked(0);
        Assert.False(Csc.equipButton.gameObject.activeSelf);
        // A red of 0.254 is expected back as 0.25 on the dummy, so the colour is rounded to two
        // decimals before use, the same precision as the server string checked below.
        Csc.OnColorSliderValueChangeBase(new Color(0.254f, 0.5f, 1f));
        Assert.Equal(new Color(0.25f, 0.5f, 1f), BodyColor(Csc.dummy));
        // Switching back to the fighter tab comes before the save is awaited. The wait ends when
        // skin 0's stored array has its three entries: the body colour string and two defaults.
        Csc.OnTabButtonClicked(0);
        h.StepUntil(() => h.MyAccount().Robos[0].Skins[0].Length == 3);
        Assert.Equal(new[] { "0.25;0.50;1.00", "default", "default" }, h.MyAccount().Robos[0].Skins[0]);

        // After a restart, the colour comes back into user data, onto the dummy and into the base
        // colour swatch.
        h = h.Restart();
        Assert.Equal(new Color(0.25f, 0.5f, 1f), GameControl.myUserData.robos[0].skins[0].color1);
        Csc.OpenCharacterSelect();
        h.Step(1.5f);
        Assert.Equal(new Color(0.25f, 0.5f, 1f), BodyColor(Csc.dummy));
        Assert.Equal(new Color(0.25f, 0.5f, 1f), Csc.baseColorImg.color);
        // closing on another fighter's preview, from its card or the detail's browsing, keeps the equipped one's colours
        Tap(Card(0, 1));
        Input.PressKey(KeyCode.Escape);
        h.Step(1.5f);
        Csc.OpenCharacterSelect();
        h.Step(1.5f);
        // The second round leaves through the detail panel: NextItem browses to another fighter,
        // and the two Escapes close first the detail and then the character panel.
        Tap(Csc.detailBtn);
        Csc.detailPnl.NextItem();
        h.Step(1);
        Input.PressKey(KeyCode.Escape);
        h.Step(1);
        Input.PressKey(KeyCode.Escape);
        h.Step(1.5f);
        // Both the client and the server must still hold the equipped fighter's saved colour after
        // other fighters were previewed.
        Assert.Equal(new Color(0.25f, 0.5f, 1f), GameControl.myUserData.robos[0].skins[0].color1);
        Assert.Equal("0.25;0.50;1.00", h.MyAccount().Robos[0].Skins[0][0]);
        h.Dispose();
    }

    [Fact]
    public void DetailPanelBrowsesItemsUnlocksASkinWithShardsAndEquipsIt()
    {
        // Fighter 1 is owned with 12 shards and equipped, so the detail opens on it as SELECTED
        // and shows 12 of 25 shards.
        var h = Returning(a => { Own(a.Robos, 1, 12); a.Character = 1; });
        Csc.OpenCharacterSelect();
        h.Step(1.5f);
        Tap(Csc.detailBtn);
        var detail = Csc.detailPnl;
        Assert.Equal("Iwa", detail.itemName.text);
        Assert.True(detail.itemName.gameObject.activeInHierarchy);
        Assert.Equal("12/25", detail.shardsText.text);
        Assert.Equal("SELECTED", detail.statusText.text);
        // Browsing from the equipped fighter: NextItem reaches Mizu, which is not owned; two
        // PrevItem calls go back past Iwa to Kaze; the last NextItem returns to Iwa before the
        // skin checks.
        detail.NextItem();
        Assert.Equal("Mizu", detail.itemName.text);
        Assert.Equal("UNLOCK CHARACTER FIRST", detail.statusText.text);
        detail.PrevItem();
        detail.PrevItem();
        Assert.Equal("Kaze", detail.itemName.text);
        detail.NextItem();

        // Skin 1 is previewed on the dummy as R002_1, and the Mask accessory from ResourceManager
        // is attached to the dummy's head.
        Tap(SkinCard(1));
        Assert.Equal("Iwa Masked", detail.itemName.text);
        Assert.Equal("R002_1 dummy", Csc.dummy.name.Replace("(Clone)", ""));
        var mask = ResourceManager._current.charAcc["Mask"].transform;
        Assert.Same(Csc.dummy.GetComponent<DummyControl>().head, mask.parent);
        Assert.Equal("UNLOCK SKIN", detail.actionButtonText.text);
        Assert.Equal("10", detail.txtPrice.text);
        // Unlocking asks for confirmation on the notice panel. After OK, the price of 10 leaves 12
        // - 10 = 2 shards on both the client and the server.
        Tap(detail.actionButton);
        Tap(h.Game.noticePnl.okBtn);
        h.StepUntil(() => h.Alert() == "Skin Unlocked!");
        Assert.Equal(2, GameControl.myUserData.robos[1].shardCount);
        Assert.Equal(2, h.MyAccount().Robos[1].Shards);
        Tap(h.Game.noticePnl.okBtn);

        // Once unlocked, the same card offers SELECT; selecting marks the card as equipped and
        // stores EquippedSkin 1 on the server.
        Tap(SkinCard(1));
        Assert.Equal("SELECT", detail.actionButtonText.text);
        Tap(detail.actionButton);
        Assert.Equal("SELECTED", detail.statusText.text);
        Assert.True(SkinCard(1).equippedMark.activeSelf);
        h.StepUntil(() => h.MyAccount().Robos[1].EquippedSkin == 1);
        // Escape closes the detail, then the character panel
        h.Step(1.5f);
        Input.PressKey(KeyCode.Escape);
        h.Step(1);
        Assert.False(detail.gameObject.activeSelf);
        Assert.Same(h.Game.pnlChar, h.Game.activePanels[0]);
        Assert.True(h.Game.pnlChar.activeSelf);
        Input.PressKey(KeyCode.Escape);
        h.Step(1);
        Assert.False(h.Game.pnlChar.activeSelf);
        Assert.DoesNotContain(h.Game.pnlChar, h.Game.activePanels);
        h.Dispose();
    }

    [Fact]
    public void AvatarPickerSelectsAnOwnedAvatarAndLocksTheOthers()
    {
        // Only avatar 2 is added, so of the four cards the second (index 1) is locked and the
        // third (index 2) can be picked.
        var h = Returning(a => a.Avatars.Add(2));
        var picker = h.Game.avatarSelectControl;
        h.Game.OpenMyProfile();
        h.Game.OpenAvatarSelect();
        Assert.Equal(4, picker.avatarCardList.Count);
        Assert.True(picker.container.activeInHierarchy && picker.avatarCardList[0].activeInHierarchy);
        Button Pick(int i) => picker.avatarCardList[i].transform.GetChild(0).GetComponent<Button>();
        Assert.False(Pick(1).interactable);
        Assert.True(Pick(2).interactable);
        // onClick is invoked directly. The chosen card's Image turns on and card 0's turns off,
        // and the profile shows AV003, the sprite these tests pair with index 2 (index 0 shows
        // AV001, index 3 shows AV004).
        Pick(2).onClick.Invoke();
        h.StepUntil(() => GameControl.myUserData.equippedAvatar == 2);
        Assert.True(picker.avatarCardList[2].GetComponent<Image>().enabled);
        Assert.False(picker.avatarCardList[0].GetComponent<Image>().enabled);
        Assert.Equal("AV003", h.Game.profileControl.imgAvatar.sprite.name);
        Assert.Equal(2, h.MyAccount().Avatar);
        h.Dispose();
    }

    [Fact]
    public void ProfileShowsTheOwnAndAFriendsCard()
    {
        // The player has 150 experience, 7 battles and 4 stars and is already friends with account
        // 77, Bob, who has 420 experience and avatar 3.
        var h = Returning(a => { a.Experience = 150; a.PlayCount = 7; a.Stars = 4; a.Friends.Add("77"); },
            new GameServer.Account { Id = "77", Name = "Bob", Avatar = 3, Experience = 420, PlayCount = 9 });
        var profile = h.Game.profileControl;
        h.Game.OpenMyProfile();
        Assert.True(profile.pnlProfile.activeInHierarchy);
        // These values fix the level display: 150 experience reads Lvl. 2 with the bar half full,
        // and 4 stars read Silver 3.
        Assert.Equal(("Ann", "Lvl. 2", 0.5f, "7"), (profile.txtName.text, profile.txtLevel.text, profile.imgProgressLevel.fillAmount, profile.txtTotalBattle.text));
        Assert.Equal("AV001", profile.imgAvatar.sprite.name);
        Assert.Equal("Silver 3", profile.rankBadge.txtTitle.text);
        Assert.True(profile.btnEditUsername.activeSelf);
        // On the player's own profile the edit-name button shows and the buttons for acting on
        // another player stay hidden.
        Assert.False(profile.buttons.activeSelf);

        h.Game.OpenFriendPanel();
        h.Step(0.5f);
        // The friend cards are searched under the standard card's parent, inactive ones included,
        // and Bob's card is picked by its name text.
        var card = h.Game.friendControl.standardFriendCard.transform.parent.GetComponentsInChildren<FriendCard>(true).First(c => c.usernameTxt.text == "Bob");
        Tap(card.profileBtn);
        // Bob's profile puts Lvl. 5 for 420 experience in the other-player level text and hides
        // name editing; because Bob is a friend, Remove shows and Add is hidden.
        h.StepUntil(() => profile.txtName.text == "Bob");
        Assert.Equal(("Lvl. 5", "9", "AV004"), (profile.txtLevelOther.text, profile.txtTotalBattle.text, profile.imgAvatar.sprite.name));
        Assert.False(profile.btnEditUsername.activeSelf);
        Assert.True(profile.removeButton.activeSelf);
        Assert.False(profile.addButton.activeSelf);
        h.Dispose();
    }

    [Fact]
    public void EditUsernameAnswersEachResult()
    {
        // Bob is seeded so that the lower-case "bob" below is refused as taken even though the
        // case differs.
        var h = Returning(a => { }, new GameServer.Account { Id = "77", Name = "Bob" });
        var profile = h.Game.profileControl;
        h.Game.OpenMyProfile();
        profile.OpenUsernameChange();
        // The name dialog opens filled with the current name, Ann.
        Assert.Equal("Ann", h.Game.usernamePnl.textInput.text);
        // Each refused name must raise its own alert; OK closes the alert, and half a second
        // passes before the next try.
        foreach (var (name, alert) in new[] { ("bob", "TRY DIFFERENT USERNAME!"), ("Admin2", "USERNAME CONTAINS FORBIDDEN WORD!"), (" ", "USERNAME CANNOT BE EMPTY!") })
        {
            h.Game.usernamePnl.textInput.text = name;
            Tap(h.Game.usernamePnl.okBtn);
            h.StepUntil(() => h.Alert() == alert);
            Tap(h.Game.noticePnl.okBtn);
            h.Step(0.5f);
        }
        // An accepted name updates the profile, the client's user data and the server account.
        h.Game.usernamePnl.textInput.text = "Zed";
        Tap(h.Game.usernamePnl.okBtn);
        h.StepUntil(() => profile.txtName.text == "Zed");
        Assert.Equal("Zed", GameControl.myUserData.username);
        Assert.Equal("Zed", h.MyAccount().Name);
        h.Dispose();
    }

    [Fact]
    public void SkinUnlockWithTooFewShardsIsRefusedAndDetailsShowTheirOwnItem()
    {
        // Weapon 0 has 3 shards and pet 0 has 6, both fewer than the skin prices met below.
        var h = Returning(a => { Own(a.Weapons, 0, 3); Own(a.Pets, 0, 6); });
        Csc.OpenCharacterSelect();
        h.Step(1.5f);
        Csc.OnTabButtonClicked(3);
        Tap(Card(3, 0));
        Tap(Csc.detailBtn);
        var detail = Csc.detailPnl;
        // The detail for the selected pet shows its name, its shards out of 25 and a skin section
        // titled for pets.
        Assert.Equal(("Fox", "6/25", "Pet Skins"), (detail.itemName.text, detail.shardsText.text, detail.pnlSkinTitle.text));
        detail.Close();
        Csc.OnTabButtonClicked(2);
        Tap(Card(2, 0));
        Tap(Csc.detailBtn);
        Assert.Equal(("3/25", "Weapon Skins"), (detail.shardsText.text, detail.pnlSkinTitle.text));
        Tap(SkinCard(1));
        // The weapon skin costs 8 and only 3 shards are held. After confirming, Not enough shards!
        // appears, and neither the shard count nor the server's skins change.
        Assert.Equal("8", detail.txtPrice.text);
        Tap(detail.actionButton);
        Tap(h.Game.noticePnl.okBtn);
        h.StepUntil(() => h.Alert() == "Not enough shards!");
        Assert.Equal(3, GameControl.myUserData.weapons[0].shardCount);
        Assert.False(h.MyAccount().Weapons[0].Skins.ContainsKey(1));
        // a refused fighter skin: the detail comes back on the equipped skin, worn by the dummy
        Tap(h.Game.noticePnl.okBtn);
        h.Step(0.5f);
        detail.Close();
        Csc.OnTabButtonClicked(0);
        Tap(Card(0, 0));
        Tap(Csc.detailBtn);
        Tap(SkinCard(1));
        // Fighter 0's skin 1 is previewed on the dummy as R001_1. After the refusal the detail
        // returns to Kaze's equipped skin and the dummy to R001, and closing the detail keeps
        // R001.
        Assert.Equal("R001_1 dummy", Csc.dummy.name.Replace("(Clone)", ""));
        Tap(detail.actionButton);
        Tap(h.Game.noticePnl.okBtn);
        h.StepUntil(() => h.Alert() == "Not enough shards!");
        Assert.Equal(("Kaze", "SELECTED", "R001 dummy"), (detail.itemName.text, detail.statusText.text, Csc.dummy.name.Replace("(Clone)", "")));
        detail.Close();
        Assert.Equal("R001 dummy", Csc.dummy.name.Replace("(Clone)", ""));
        h.Dispose();
    }

    [Fact]
    public void ALockedItemShowsItsShardsAndLeadsToTheShop()
    {
        // Fighter 2 gets an Owned entry with 5 shards but is not unlocked.
        var h = Returning(a => a.Robos[2] = new GameServer.Account.Owned { Shards = 5 });
        Csc.OpenCharacterSelect();
        h.Step(1.5f);
        Tap(Card(0, 2));
        Assert.False(Csc.equipButton.gameObject.activeSelf);
        Assert.True(Csc.fragmentBar.activeSelf);
        Assert.Equal("5/25", Csc.fragmentAmt.text);
        // 5 of 25 shards gives a fill of 5 / 25 = 0.2, compared to three decimal places.
        Assert.Equal(0.2f, Csc.fragmentProgressBar.GetComponent<Image>().fillAmount, 3);
        // Tapping the lock opens the shop as the front panel and hides the character panel.
        Tap(Card(0, 2).lockedMark);
        h.Step(1f);
        Assert.True(h.Game.pnlNinjaShop.activeInHierarchy);
        Assert.Same(h.Game.pnlNinjaShop, h.Game.activePanels[0]);
        Assert.False(h.Game.pnlChar.activeSelf);
        // Escape leaves the shop for the character panel again
        Input.PressKey(KeyCode.Escape);
        h.Step(1.5f);
        Assert.False(h.Game.pnlNinjaShop.activeSelf);
        Assert.Same(h.Game.pnlChar, h.Game.activePanels[0]);
        Assert.True(h.Game.pnlChar.activeSelf);
        h.Dispose();
    }

    [Fact]
    public void AnotherPlayersProfileShowsBlockOrUnblock()
    {
        // Account 88, Cid, is on the player's blocked list; account 77, Bob, is neither blocked
        // nor a friend.
        var h = Returning(a => a.Blocked.Add("88"),
            new GameServer.Account { Id = "77", Name = "Bob" }, new GameServer.Account { Id = "88", Name = "Cid" });
        var profile = h.Game.profileControl;
        h.Game.GetPlayerProfile("88");
        h.StepUntil(() => profile.txtName.text == "Cid");
        Assert.True(profile.unblockButton.activeSelf);
        Assert.False(profile.blockButton.activeSelf);
        // Bob's profile offers Block and Add Friend instead.
        h.Game.GetPlayerProfile("77");
        h.StepUntil(() => profile.txtName.text == "Bob");
        Assert.False(profile.unblockButton.activeSelf);
        Assert.True(profile.blockButton.activeSelf);
        Assert.True(profile.addButton.activeSelf);
        h.Dispose();
    }

    [Fact]
    public void AnAvatarUnlockedLaterCanBePicked()
    {
        var h = Returning(a => { });
        var picker = h.Game.avatarSelectControl;
        // Same lookup as in the picker test: each card's first child holds its Button.
        Button Pick(int i) => picker.avatarCardList[i].transform.GetChild(0).GetComponent<Button>();
        h.Game.OpenMyProfile();
        h.Game.OpenAvatarSelect();
        Assert.False(Pick(1).interactable);
        picker.CloseAvatarSelect();
        // Read hands the server's state to the lambda, which here adds avatar 1 to the account;
        // the push then tells the client through setavatardata with the value 1.
        h.Server.Read(s => s.Accounts[GameControl.myUserData.id].Avatars.Add(1));
        h.Server.Push(GameControl.myUserData.id, "setavatardata", "1");
        h.StepUntil(() => GameControl.myUserData.avatars[1].isUnlocked);
        // The picker was closed before the push and is opened again here, and the card is checked
        // on the reopened picker.
        h.Game.OpenAvatarSelect();
        Assert.True(Pick(1).interactable);
        Pick(1).onClick.Invoke();
        h.StepUntil(() => GameControl.myUserData.equippedAvatar == 1);
        h.Dispose();
    }
}
