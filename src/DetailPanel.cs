/*
 * Fills a detail panel for one robot, weapon or pet chosen from an inventory card, where card.type
 * 0, 1 and 2 select the robot, weapon and pet lists, and drives the 3D preview held by the shared
 * CharacterSelectControl. OpenDetail builds the skin cards, stats and skill panels, then sets
 * previewSkinIdx; the ChangeCharacterSkin, ChangeWeaponSkin and ChangePetSkin methods move that
 * index and redraw the preview. RefreshButtonAction reads previewSkinIdx and the user's unlock
 * data to choose the action button state and rebinds it through GetButtonCallback. NextItem and
 * PrevItem cycle through the list and reopen the panel, and Close puts the preview back to the
 * equipped skins and returns to the character panel.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class DetailPanel : MonoBehaviour {

	/// <summary>
	/// Card whose detail is showing; NextItem, PrevItem, RefreshButtonAction and Close read its
	/// type and index, and the two navigation methods change its index in place.
	/// </summary>
	InventoryCard currCard;

	[Header("Middle")]
	public Text itemName;
	public Text shardsText;

	[Header("Bio")]
	public GameObject pnlBio;
	public Text pnlBioTitle;
	public Text itemBio;

	[Header("Status")]
	public GameObject pnlStatus;
	public Text pnlStatusTitle;
	public GameObject pnlStatusDesc, pnlStatusAttack, pnlStatusHealth, pnlStatusSpeed, pnlStatusStamina;
	public Text statusDesc, statusAttack, statusHealth, statusSpeed, statusStamina;

	[Header("Weapon Status")]
	public Text txtWeaponClass, txtWeaponDesc, txtWeaponCost;

	[Header("Passive")]
	public GameObject pnlPassive;
	public Text passiveDesc;
	public Image passiveIcon;

	[Header("Ulti")]
	public GameObject pnlUlti;
	public GameObject pnlSkin;
	public Text pnlSkinTitle;
	public Text skillName;
	public Text skillDesc;
	public Image skillIcon;

	[Header("Skin UIs")]
	public GameObject Skin;
	public GameObject skinContainer;

	/// <summary>
	/// Index of the skin drawn in the preview, shared by every method here: the Change*Skin methods
	/// skip work when asked for this same index, and both the highlight and the button state
	/// compare against it.
	/// </summary>
	public int previewSkinIdx;

	[Header("UI Components")]
	public Button actionButton;
	public Text txtPrice, actionButtonText;

	public CharacterSelectControl csc;

	public Text statusText;

	/// <summary>
	/// Overwritten in OpenDetail with the floored price of the shown item, e.g. a price of 24.7
	/// gives 24.
	/// </summary>
	int MAX_FRAGMENT = 25;
	
	/// <summary>
	/// csc is taken from the shared instance here, so OpenDetail and everything after it need Start
	/// to have run first.
	/// </summary>
	void Start(){		
		csc = CharacterSelectControl._current;
	}

	/// <summary>
	/// Makes sure skinContainer holds at least one card per skin of the given item, reusing
	/// existing children and instantiating only the shortfall; every card it touches is left hidden
	/// with no click listeners, for OpenDetail to bind and show.
	/// </summary>
	public void InitSkinPool (InventoryCard card) {
		int skinCount = 0;
		// Hides every existing card first, so cards left over from an item with more skins stay
		// hidden.
		foreach (Transform p in skinContainer.transform) {
			if(p != null)
				p.gameObject.SetActive(false);
		}

		if (card.type==0) {
			skinCount = RoboList.roboData.robos[card.index].roboSkins.Count;
		}

		if (card.type==1) {
			skinCount = WeaponList.weaponData.weapons[card.index].weaponSkins.Count;
		}

		if (card.type==2) {
			skinCount = PetList.petData.pets[card.index].petSkins.Count;
		}
		
		for (int i = 0; i < skinCount; i++) {
			GameObject skinCard=null;
			// Checked on each pass, so the pool grows one card at a time: with 0 children and 3
			// skins, passes 0, 1 and 2 each instantiate, and the pool ends with 3.
			if(skinContainer.transform.childCount < skinCount){
				skinCard = Instantiate(Skin, skinContainer.transform);
			}
			
			else{
				skinCard = skinContainer.transform.GetChild(i).gameObject;
			}
			
			// Resets scale, since a card instantiated under a UI parent can take on a non-unit
			// scale.
			skinCard.transform.localScale = Vector3.one;
			
			skinCard.gameObject.SetActive(false);
			skinCard.GetComponent<Button>().onClick.RemoveAllListeners();
		}
	}

	/// <summary>
	/// Sets up the preview containers and every text and subpanel for the card's type, binds one
	/// click listener per skin card, picks the starting preview skin, and finally refreshes the
	/// action button and highlight. The skin pool is built before the branches, because each branch
	/// indexes skinContainer children by skin index.
	/// </summary>
	public void OpenDetail(InventoryCard card){
		Debug.Log("op detail 1", null);
		currCard = card;
		DummyControl dcon = csc.dummy.GetComponent<DummyControl>();

		InitSkinPool(card);

		// Opens this panel through GameControl before the branch below hides pnlChar.
		GameControl._current.OpenPanel(gameObject);

		previewSkinIdx = 0;

		if(card.type == 0){
			
			csc.roboPreviewContainer.SetActive(true);
			csc.weaponPrefabContainer.SetActive(false);
			csc.petPreviewContainer.SetActive(false);

			// Takes any weapon out of the dummy's hand so the robot preview shows no weapon.
			csc.RemoveWeaponInHand(dcon);
			
			dcon.PosePreview();

			Robo rob = RoboList.roboData.robos[card.index];

			GameControl._current.pnlChar.SetActive(false);

			gameObject.SetActive(true);

			// shards

			itemName.text = rob.name;

			MAX_FRAGMENT = Mathf.FloorToInt(RoboList.roboData.robos[card.index].price);
			
			shardsText.text = "" + GameControl.myUserData.robos[card.index].shardCount + "/" + 25;

			pnlBio.SetActive(true);
			
			pnlBioTitle.text = "Character Bio";
			itemBio.text = rob.bio;

			// Stats
			pnlStatusTitle.text = "Basic Status";

			pnlStatusDesc.SetActive(false);
			pnlStatusAttack.SetActive(false);

			pnlStatusHealth.SetActive(true);
			pnlStatusSpeed.SetActive(true);
			pnlStatusStamina.SetActive(true);

			
			statusHealth.text = ""+rob.hp;
			statusSpeed.text = ""+rob.speed;
			statusStamina.text = "" + rob.stamina;

			 // WeaponStatus
			txtWeaponClass.transform.parent.gameObject.SetActive(false);

			txtWeaponDesc.transform.parent.gameObject.SetActive(false);

			txtWeaponCost.transform.parent.gameObject.SetActive(false);

	        // Ulti
	        pnlUlti.SetActive(true);
	        skillName.text = rob.activeskill.name;
	        // Turns each [b] marker into a line break, e.g. "Dash[b]Strike" shows on two lines.
	        skillDesc.text = rob.activeskill.desc.Replace("[b]", "\n");
	        
	        skillIcon.sprite = Resources.Load<Sprite>("UI/skillicon/"+rob.activeskill.icon);
	        // Forces an immediate layout pass on the second child of pnlUlti so its size fits the
	        // new skill text in this frame.
	        LayoutRebuilder.ForceRebuildLayoutImmediate((RectTransform)pnlUlti.transform.GetChild(1).transform);


	        // Robots without a passive skill hide the passive panel instead of showing stale text
	        // from the last item.
	        if(rob.passiveskill != null)
	        {
	          pnlPassive.SetActive(true);
	          passiveDesc.text = rob.passiveskill.desc;
	          passiveIcon.sprite = Resources.Load<Sprite>("UI/skillicon/"+rob.passiveskill.icon);
			} else {
	          pnlPassive.SetActive(false);
			}

			pnlSkinTitle.text = "Character Skins";

			pnlSkin.SetActive(true);

			// Locked robots always preview skin 0; unlocked ones start on their equipped skin.
			if(GameControl.myUserData.robos[card.index].isUnlocked){
				previewSkinIdx = GameControl.myUserData.robos[card.index].equippedSkin;
			} else {
				previewSkinIdx = 0;
			}

			for (int i = 0; i < RoboList.roboData.robos[card.index].roboSkins.Count; i++) {

				// The item and skin indices are copied per pass because a C# for loop shares one i
				// across iterations; each listener then keeps its own values.
				int roboIdx = card.index;
				int skinIdx = i;

				skinContainer.transform.GetChild(skinIdx).GetComponent<InventoryCard>().InitSkinCard(0, roboIdx, skinIdx);

				skinContainer.transform.GetChild(skinIdx).GetComponent<Button>().onClick.AddListener(delegate {
					csc.detailPnl.ChangeCharacterSkin (roboIdx, skinIdx);
					RefreshSkinHighlight();
				});
			}

			// ChangeCharacterSkin returns at once for the skin already previewed, so the preview is
			// cleared first and the skin set above is drawn.
			int skinToPreview = previewSkinIdx;
			previewSkinIdx = -1;
			ChangeCharacterSkin(card.index, skinToPreview);

		}

		else if(card.type == 1){
			csc.roboPreviewContainer.SetActive(false);
			csc.weaponPrefabContainer.SetActive(true);
			csc.petPreviewContainer.SetActive(false);

			csc.RemoveWeaponInHand(dcon);

			// Every weapon preview prefab is moved under the weapon container, hidden and
			// repositioned, so only the one turned on below stays visible.
			foreach(var p in ResourceManager._current.weaponPreviewPrefabs.Values){
				p.transform.SetParent(csc.weaponPrefabContainer.transform);
				p.SetActive(false);
				p.GetComponent<WeaponPositioning>().InitWeaponPosPreview();
			}
			Weapon weapon = WeaponList.weaponData.weapons[card.index];
			Item weaponItem = GameControl.myUserData.weapons[card.index];
			// The preview model follows the equipped skin from the user's data, whether or not the
			// weapon is unlocked.
			WeaponSkin ws = weapon.weaponSkins[weaponItem.equippedSkin];

			// Builds the prefab key from the weapon code plus a skin suffix: skin id "0" uses the
			// bare code, and skin id "2" appends "_2".
			string code = WeaponList.GetCode(card.index) + (ws.id == "0" ? "" : "_" + ws.id);
			ResourceManager._current.weaponPreviewPrefabs[code].SetActive(true);
						

			GameControl._current.pnlChar.SetActive(false);

			gameObject.SetActive(true);

			// shards

			itemName.text = weapon.nama;

			MAX_FRAGMENT = Mathf.FloorToInt(WeaponList.weaponData.weapons[card.index].price);
			
			shardsText.text = "" + GameControl.myUserData.weapons[card.index].shardCount + "/" + 25;

			pnlBio.SetActive(true);
			
			pnlBioTitle.text = "Weapon Bio";
			itemBio.text = weapon.bio;

			

			// Stats
			pnlStatusDesc.SetActive(false);

			pnlStatusAttack.SetActive(true);

			pnlStatusHealth.SetActive(false);
			pnlStatusSpeed.SetActive(false);
			pnlStatusStamina.SetActive(false);			

			pnlStatusTitle.text = "Weapon Status";
			
			statusAttack.text = "" + weapon.attack;

			 // WeaponStatus
			txtWeaponClass.transform.parent.gameObject.SetActive(true);
			txtWeaponDesc.transform.parent.gameObject.SetActive(true);
			txtWeaponCost.transform.parent.gameObject.SetActive(true);

			// Any weapon type other than shuriken or melee is labelled Bomb.
			string wepClass = weapon.type==WeaponType.shuriken ? "Shuriken" : (weapon.type==WeaponType.melee?"Sword" : "Bomb");
			txtWeaponClass.text = "Weapon Class : " + wepClass;
			txtWeaponDesc.text = weapon.desc;
			txtWeaponCost.text = "Cost : " + weapon.cost + " Chakra";
	        
	        // Ulti
	        pnlUlti.SetActive(true);
	        skillName.text = weapon.activeskill.name;
	        skillDesc.text = weapon.activeskill.desc.Replace("[b]", "\n");
	        
	        skillIcon.sprite = Resources.Load<Sprite>("UI/skillicon/"+weapon.activeskill.icon);
	        LayoutRebuilder.ForceRebuildLayoutImmediate((RectTransform)pnlUlti.transform.GetChild(1).transform);


	        if(weapon.passiveskill != null)
	        {
	          pnlPassive.SetActive(true);
	          passiveDesc.text = weapon.passiveskill.desc;
	          passiveIcon.sprite = Resources.Load<Sprite>("UI/skillicon/"+weapon.passiveskill.icon);
			} else {
	          pnlPassive.SetActive(false);
			}

		    pnlSkinTitle.text = "Weapon Skins";

			pnlSkin.SetActive(true);

			if(GameControl.myUserData.weapons[card.index].isUnlocked){
				previewSkinIdx = GameControl.myUserData.weapons[card.index].equippedSkin;
			} else {
				previewSkinIdx = 0;
			}

			for (int i = 0; i < WeaponList.weaponData.weapons[card.index].weaponSkins.Count; i++) {

				int weaponIdx = card.index;
				int skinIdx = i;
				WeaponSkin s = WeaponList.weaponData.weapons[weaponIdx].weaponSkins[skinIdx];
				
				Transform skinCard = skinContainer.transform.GetChild(skinIdx);

				skinCard.GetComponent<InventoryCard>().InitSkinCard(1, weaponIdx, skinIdx);
				// Listeners are cleared before adding one, so reopening the panel never leaves a
				// card firing more than one handler.
				skinCard.GetComponent<Button>().onClick.RemoveAllListeners();

				skinCard.GetComponent<Button>().onClick.AddListener(delegate {
					ChangeWeaponSkin (weaponIdx, skinIdx);
					RefreshSkinHighlight();
				});

				skinCard.gameObject.SetActive(true);
			}

			ChangeCharacterSkin(card.index, previewSkinIdx);
		}

		else if(card.type == 2){

			csc.roboPreviewContainer.SetActive(false);
			csc.weaponPrefabContainer.SetActive(false);
			csc.petPreviewContainer.SetActive(true);
			float totalHeight = 0f;

			Pet pet = PetList.petData.pets[card.index];

			// Pets are shown at 1.5 times scale while this panel is open; Close sets the scale
			// back to one.
			csc.petPreviewContainer.transform.localScale = Vector3.one * 1.5f;

			GameControl._current.pnlChar.SetActive(false);

			gameObject.SetActive(true);

			// shards

			itemName.text = pet.nama;

			MAX_FRAGMENT = Mathf.FloorToInt(PetList.petData.pets[card.index].price);
			
			shardsText.text = "" + GameControl.myUserData.pets[card.index].shardCount + "/" + 25;

			// Pets have no bio, so the bio panel is hidden.
			pnlBio.SetActive(false);
			
			// Stats
			pnlStatusTitle.text = "Pet Status";
			
			// Each stat row is shown only for a value above zero, so a pet with only health shows
			// a single row.
			if(pet.attack > 0){
				pnlStatusAttack.SetActive(true);
				statusAttack.text = ""+pet.attack;

			} else {
				pnlStatusAttack.SetActive(false);

			}

			if(pet.health > 0){
				pnlStatusHealth.SetActive(true);
				statusHealth.text = ""+pet.health;

			} else {
				pnlStatusHealth.SetActive(false);
				
			}

			if(pet.speed > 0){
				pnlStatusSpeed.SetActive(true);
				statusSpeed.text = ""+pet.speed;

			} else {
				pnlStatusSpeed.SetActive(false);
				
			}

			if(pet.stamina > 0){
				pnlStatusStamina.SetActive(true);
				statusStamina.text = ""+pet.stamina;

			} else {
				pnlStatusStamina.SetActive(false);
				
			}

			pnlStatusDesc.SetActive(true);

			string desc = "";

			// Builds the sentence tail: a pet with any stat above zero and a passive skill gives
			// "X will give you Status Boost and Passive Skill", and a pet with neither gives just
			// "X will give you".
			if(pet.attack > 0 || pet.health > 0 || pet.stamina > 0 || pet.speed > 0){
				  desc += " Status Boost";
				  if(pet.passiveskill!=null)
				  {
					  desc += " and Passive Skill";
				  }
			}

			else{
				if(pet.passiveskill!=null)
				  {
					  desc += " Passive Skill";
				  }
			}

			statusDesc.text = pet.nama + " will give you" + desc;

			 // WeaponStatus
			txtWeaponClass.transform.parent.gameObject.SetActive(false);

			txtWeaponDesc.transform.parent.gameObject.SetActive(false);

			txtWeaponCost.transform.parent.gameObject.SetActive(false);

			// Pets have no active skill, so the ultimate panel stays hidden.
			pnlUlti.SetActive(false);

			if(pet.passiveskill != null)
			{
			  totalHeight += 152;
	          pnlPassive.SetActive(true);
	          passiveDesc.text = pet.passiveskill.desc;
	          passiveIcon.sprite = Resources.Load<Sprite>("UI/skillicon/"+pet.passiveskill.icon);
		  
			} else {
	          pnlPassive.SetActive(false);
			}

			// Same rule as for robots and weapons: a locked pet always previews skin 0.
			if(GameControl.myUserData.pets[card.index].isUnlocked){
				previewSkinIdx = GameControl.myUserData.pets[card.index].equippedSkin;
			} else {
				previewSkinIdx = 0;
			}

			pnlSkinTitle.text = "Pet Skins";

			pnlSkin.SetActive(true);

			for (int i = 0; i < PetList.petData.pets[card.index].petSkins.Count; i++) {

				int petIdx = card.index;
				int skinIdx = i;
				
				Transform skinCard = skinContainer.transform.GetChild(skinIdx);

				skinCard.GetComponent<InventoryCard>().InitSkinCard(2, petIdx, skinIdx);
				skinCard.GetComponent<Button>().onClick.RemoveAllListeners();

				skinCard.GetComponent<Button>().onClick.AddListener(delegate {
					ChangePetSkin (petIdx, skinIdx);
					RefreshSkinHighlight();
				});

				skinCard.gameObject.SetActive(true);
			}

			ChangeCharacterSkin(card.index, previewSkinIdx);
		}

		RefreshButtonAction();
		RefreshSkinHighlight();
	}

	/// <summary>
	/// Turns on the selected frame only on cards whose index matches previewSkinIdx and turns it
	/// off on all the rest, hidden pool cards included.
	/// </summary>
	void RefreshSkinHighlight() {

		for (int i = 0; i < skinContainer.transform.childCount; i++) {
			if(skinContainer.transform.GetChild(i).GetComponent<InventoryCard>().index==previewSkinIdx){
				skinContainer.transform.GetChild(i).GetComponent<InventoryCard>().selectedFrame.SetActive(true);
			} else {
				skinContainer.transform.GetChild(i).GetComponent<InventoryCard>().selectedFrame.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Passes each card whether its index equals previewSkinIdx; GetButtonCallback calls this after
	/// a skin change is sent.
	/// </summary>
	void RefreshSelectedSkin(){
		for (int i = 0; i < skinContainer.transform.childCount; i++) {
			skinContainer.transform.GetChild(i).GetComponent<InventoryCard>().ToggleSelected(skinContainer.transform.GetChild(i).GetComponent<InventoryCard>().index==previewSkinIdx);				
		}
	}

	/// <summary>
	/// Moves to the next item of the same type, wrapping from the last index back to 0, re-inits
	/// the card and reopens the detail; robots also refresh the dummy preview and pets the pet
	/// preview.
	/// </summary>
	public void NextItem() {

		if(currCard.type==0){
			// With 5 robots, index 4 wraps to 0 and any lower index goes up by one.
			if(currCard.index >= RoboList.roboData.robos.Count-1) {
				currCard.index = 0;
			} else {
				currCard.index += 1;
			}

			csc.ChangeCharacterPreview (currCard.index);
			csc.RestartDummyAnimation();

			currCard.Init(currCard.type, currCard.index);

			OpenDetail (currCard);
		}

		if(currCard.type==1){
			if(currCard.index >= WeaponList.weaponData.weapons.Count-1) {
				currCard.index = 0;
			} else {
				currCard.index += 1;
			}

			currCard.Init(currCard.type, currCard.index);

			OpenDetail (currCard);
		}

		if(currCard.type==2){
			if(currCard.index >= PetList.petData.pets.Count-1) {
				currCard.index = 0;
			} else {
				currCard.index += 1;
			}

			currCard.Init(currCard.type, currCard.index);

			csc.ShowPetPreview(currCard.index);

			OpenDetail (currCard);
		}
	}

	/// <summary>
	/// Mirror of NextItem: steps back one item, wrapping from index 0 to the last index of that
	/// type's list.
	/// </summary>
	public void PrevItem() {

		if(currCard.type==0){
		if(currCard.index <= 0) {
				currCard.index = RoboList.roboData.robos.Count-1;
			} else {
				currCard.index -= 1;
			}

			csc.ChangeCharacterPreview (currCard.index);
			csc.RestartDummyAnimation();

			currCard.Init(currCard.type, currCard.index);

			OpenDetail (currCard);
		}

		if(currCard.type==1){
		if(currCard.index <= 0) {
				currCard.index = WeaponList.weaponData.weapons.Count-1;
			} else {
				currCard.index -= 1;
			}

			currCard.Init(currCard.type, currCard.index);

			OpenDetail (currCard);
		}

		if(currCard.type==2){
		if(currCard.index <= 0) {
				currCard.index = PetList.petData.pets.Count-1;
			} else {
				currCard.index -= 1;
			}

			currCard.Init(currCard.type, currCard.index);

			csc.ShowPetPreview(currCard.index);

			OpenDetail (currCard);
		}
	}

	/// <summary>
	/// Picks one of four states from the user's data: item locked hides the button and shows an
	/// "unlock first" note; skin locked shows UNLOCK SKIN with the skin price; skin unlocked and
	/// equipped hides the button and shows SELECTED; skin unlocked but not equipped shows SELECT.
	/// </summary>
	public void RefreshButtonAction(){

		// Visibility is reset first, so each branch only turns on what its state needs.
		actionButton.gameObject.SetActive(true);
		statusText.gameObject.SetActive(false);
		txtPrice.gameObject.SetActive(false);

		if(currCard.type==0){
			if(GameControl.myUserData.robos[currCard.index].isUnlocked){

				if(GameControl.myUserData.robos[currCard.index].skins[previewSkinIdx].unlocked) {
					actionButtonText.text = "SELECT";

					if(previewSkinIdx==GameControl.myUserData.robos[currCard.index].equippedSkin){					
						actionButton.gameObject.SetActive(false);
						statusText.gameObject.SetActive(true);
						statusText.text = "SELECTED";
					} else {
						statusText.gameObject.SetActive(false);
					}
				} else {
					actionButtonText.text = "UNLOCK SKIN";
					txtPrice.gameObject.SetActive(true);
					txtPrice.text = "" + RoboList.roboData.robos[currCard.index].roboSkins[previewSkinIdx].price;
				}
				
			} else {
				actionButton.gameObject.SetActive(false);
				statusText.gameObject.SetActive(true);
				statusText.text = "UNLOCK CHARACTER FIRST";

			}
		} 

		else if(currCard.type==1){
			if(GameControl.myUserData.weapons[currCard.index].isUnlocked){

				if(GameControl.myUserData.weapons[currCard.index].skins[previewSkinIdx]) {
					actionButtonText.text = "SELECT";

					if(previewSkinIdx==GameControl.myUserData.weapons[currCard.index].equippedSkin){					
						actionButton.gameObject.SetActive(false);
						statusText.gameObject.SetActive(true);
						statusText.text = "SELECTED";
					} else {
						statusText.gameObject.SetActive(false);
					}
				} else {
					actionButtonText.text = "UNLOCK SKIN";
					txtPrice.gameObject.SetActive(true);
					txtPrice.text = "" + WeaponList.weaponData.weapons[currCard.index].weaponSkins[previewSkinIdx].price;
				}
				
			} else {
				actionButton.gameObject.SetActive(false);
				statusText.gameObject.SetActive(true);
				statusText.text = "UNLOCK WEAPON FIRST";

			}
		} 

		else if(currCard.type==2){
			
			if(GameControl.myUserData.pets[currCard.index].isUnlocked){
				if(GameControl.myUserData.pets[currCard.index].skins[previewSkinIdx]) {
					actionButtonText.text = "SELECT";

					if(previewSkinIdx==GameControl.myUserData.pets[currCard.index].equippedSkin){					
						actionButton.gameObject.SetActive(false);
						statusText.gameObject.SetActive(true);
						statusText.text = "SELECTED";
					} else {
						statusText.gameObject.SetActive(false);
					}
				} else {
					actionButtonText.text = "UNLOCK SKIN";
					txtPrice.gameObject.SetActive(true);
					txtPrice.text = "" + PetList.petData.pets[currCard.index].petSkins[previewSkinIdx].price;
				}
				
			} else {
				actionButton.gameObject.SetActive(false);
				statusText.gameObject.SetActive(true);
				statusText.text = "UNLOCK PET FIRST";

			}
		} 

		// The old listener is removed before binding a fresh one, so one click runs one action
		// built for the current card.
		actionButton.onClick.RemoveAllListeners();
		actionButton.onClick.AddListener(GetButtonCallback(currCard));
	}
	
	static UnityEngine.Events.UnityAction aee = null;

	/// <summary>
	/// Redraws the robot preview for the given skin and updates the name and button; it returns at
	/// once when that skin is already previewed.
	/// </summary>
	public void ChangeCharacterSkin (int roboIdx, int skinIdx) {
		if(previewSkinIdx==skinIdx) return;
		previewSkinIdx = skinIdx;

		RoboSkin skin = RoboList.roboData.robos[roboIdx].roboSkins[skinIdx];

		itemName.text = skin.name;
		
		// Swaps the dummy's model through GameControl by robot code and skin id, then re-poses it
		// and applies the skin's accessory.
		GameControl._current.ChangeCharacterSkin(RoboList.roboData.robos[roboIdx].code, skin.id);
		csc.dummy.GetComponent<DummyControl>().PosePreview();
        
		GameControl._current.ChangeAcc(csc.dummy, skin.acc);

		// Custom colours from the user's skin data are applied only to unlocked skins: _Color1 and
		// _Color2 on the first child mesh, and color3 as _Color1 on the second.
		if(GameControl.myUserData.robos[roboIdx].skins[skinIdx].unlocked) {
			csc.dummy.transform.GetChild(0).GetComponent<SkinnedMeshRenderer>().material.SetColor(
				"_Color1", GameControl.myUserData.robos[roboIdx].skins[skinIdx].color1);
			csc.dummy.transform.GetChild(0).GetComponent<SkinnedMeshRenderer>().material.SetColor(
				"_Color2", GameControl.myUserData.robos[roboIdx].skins[skinIdx].color2);
			csc.dummy.transform.GetChild(1).GetComponent<SkinnedMeshRenderer>().material.SetColor(
				"_Color1", GameControl.myUserData.robos[roboIdx].skins[skinIdx].color3);
		}
        
		RefreshButtonAction();
	}

	/// <summary>
	/// Swaps the weapon preview through GameControl by weapon id and skin id; unlike the robot
	/// version it leaves the name text as it is.
	/// </summary>
	public void ChangeWeaponSkin(int weaponIdx, int skinIdx){
		if(previewSkinIdx==skinIdx) return;
		previewSkinIdx = skinIdx;
		WeaponSkin skin = WeaponList.weaponData.weapons[weaponIdx].weaponSkins[skinIdx];
				
		GameControl._current.ChangeWeaponSkinS(WeaponList.weaponData.weapons[weaponIdx].id, skin.id);

		RefreshButtonAction();
	}

	
	public void ChangePetSkin(int petIdx, int skinIdx){
		// An index of -1 on either argument skips the change, which lets Close pass -1 when no pet
		// is previewed.
		if(previewSkinIdx==skinIdx ||petIdx == -1 || skinIdx == -1) return;
		previewSkinIdx = skinIdx;
		Debug.Log("PET IDX + SKIN " + petIdx + " | " + skinIdx);
        
		PetSkin skin = PetList.petData.pets[petIdx].petSkins[skinIdx];

		itemName.text = skin.nama;
		
		GameControl._current.ChangePetSkin(PetList.petData.pets[petIdx].id, skin.id);
		
		// Resets the pet preview's rotation so each new skin is shown from the same angle.
		csc.petPreviewContainer.transform.localEulerAngles = Vector3.zero;
		
		RefreshButtonAction();
	}	

	/// <summary>
	/// Builds the action for the button. An owned card whose previewed skin is unlocked sends that
	/// skin as the choice for the item's type and then refreshes the selection marks and button;
	/// any other card opens a purchase confirmation.
	/// </summary>
	public UnityEngine.Events.UnityAction GetButtonCallback(InventoryCard card){
		if(card.isOwned){
			if((card.type==0 && GameControl.myUserData.robos[card.index].skins[previewSkinIdx].unlocked) ||
				(card.type==1 && GameControl.myUserData.weapons[card.index].skins[previewSkinIdx]) ||
				(card.type==2 && GameControl.myUserData.pets[card.index].skins[previewSkinIdx])) 
			{
				switch(card.type){
					case 0:
						// The delegate reads previewSkinIdx when clicked, not when built, so it
						// sends whatever skin is previewed at that moment.
						return delegate{
							csc.SendChangeCharacterSkin(card.index, previewSkinIdx);
							RefreshSelectedSkin();
							RefreshButtonAction();
						};
					case 1:
						return delegate{
							csc.SendChangeWeaponSkin(card.index, previewSkinIdx);
							RefreshSelectedSkin();
							RefreshButtonAction();
						};
					case 2:
						return delegate{
							csc.SendChangePetSkin(card.index, previewSkinIdx);
							RefreshSelectedSkin();
							RefreshButtonAction();
						};
				}
			} else {
				// Shows the confirmation notice and adds a listener on its OK button that asks
				// GameControl to unlock this type, item and previewed skin.
				return delegate{
				GameControl._current.ShowAlert(0, "Are you sure you want to buy this skin?", "Confirmation", false);
					GameControl._current.noticePnl.okBtn.GetComponent<Button>().onClick.AddListener(delegate{
						GameControl._current.ConfirmUnlockSkin(card.type, card.index, previewSkinIdx);
					});
				};
			}
		}
		else
			return delegate{
				GameControl._current.ShowAlert(0, "Are you sure you want to buy this skin?", "Confirmation", false);
					GameControl._current.noticePnl.okBtn.GetComponent<Button>().onClick.AddListener(delegate{
						GameControl._current.ConfirmUnlockSkin(card.type, card.index, previewSkinIdx);
					});
			};
		// Reached only when an owned card with an unlocked skin has a type outside 0 to 2.
		return null;
	}

	/// <summary>
	/// Restores the preview to the equipped skin of the item csc is previewing, brings back the
	/// containers and character panel, reapplies weapon and pet placement, and rebinds the back
	/// button to the character panel's back actions.
	/// </summary>
	public void Close(){
		Debug.Log("close", null);
		switch(currCard.type){
			case 0:
					ChangeCharacterSkin(csc.currentPreview, GameControl.myUserData.robos[csc.currentPreview].equippedSkin);
			break;
			
			case 1:
				
					ChangeWeaponSkin(csc.currentWeaponPreview, GameControl.myUserData.weapons[csc.currentWeaponPreview].equippedSkin);
				break;

			case 2:
				// A negative currentPetPreview means no pet, so skin 0 is passed and ChangePetSkin
				// returns on the -1 index.
				ChangePetSkin(csc.currentPetPreview, csc.currentPetPreview>=0 ? GameControl.myUserData.pets[csc.currentPetPreview].equippedSkin : 0);
				csc.RefreshPet();
				break;
		}

		csc.CameraPosSelection(1);
		csc.roboPreviewContainer.SetActive(true);
		csc.petPreviewContainer.SetActive(true);
		csc.weaponPrefabContainer.SetActive(false);

		GameControl._current.pnlChar.SetActive(true);
		GameControl._current.ClosePanel(gameObject);

		csc.WeaponPlacement(csc.currentWeaponPreview);
		csc.RefreshPet();
		csc.OnTabButtonClicked(csc.currentTab, false);

		// Undoes the 1.5 times pet scale set when a pet was opened.
		csc.petPreviewContainer.transform.localScale = Vector3.one;
		GameControl._current.BG.MoveToScreenX(0.5f, 2);

		// Back button listeners are cleared before the character panel's handler is added, so a
		// press runs only that handler.
		GameControl._current.ClearBackButtonListener();
		GameControl._current.backPanel.transform.GetChild(0).GetComponent<Button>().onClick.AddListener(delegate{
			GameControl._current.pnlChar.GetComponent<BackOperation>().actions.Invoke();
		});

		
	}
}
