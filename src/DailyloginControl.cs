/*
 * Runs the daily-login panel: it maps the player's login day onto a two-week reward table, fills
 * seven card slots from it and handles claiming today's reward. SetTodayLogin must set loginDay
 * and startingCount before the panel is enabled, because OnEnable builds the card pool and
 * refreshes every slot from them. The static collected flag gates both the claimable card state
 * and CollectDailyLogin, which notifies the server, grants the reward by type and greys the card.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class DailyloginControl : MonoBehaviour {

	public GameObject container;
	public GameObject cardTemplate;
	public Button closeButton;

	private int childNeeded = 6;
	public int loginDay;
	public int startingCount;

	private AchievementCollectCoinScript coinEffect;
	/// <summary>
	/// Starts true, so nothing is claimable until it is set false.
	/// </summary>
	public static bool collected = true;


	// Use this for initialization
	void Start () {
	
		coinEffect = GameControl._current.GetComponent<AchievementCollectCoinScript>();
	}

	void OnEnable(){
    	PopulateLoginPool();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void SetTodayLogin(int day){

		loginDay = day;
		startingCount = 0;

		// Days from 14 on are folded into the second week, 8 to 14: day 20 gives (19%7)+8 = 13.
		// Any day above 7 then shows table entries 7 to 13.
		if((loginDay/7) > 1){
			loginDay = (((loginDay - 1)%7)+8);
        }

        if(loginDay > 7){
        	startingCount = 7;
        }
	}


	// generate login list
	public void PopulateLoginPool(){

		// Adds cards until the container has seven children. Each one goes before the existing
		// last child, which stays at index 6 as the seventh slot.
		for(int i = container.transform.childCount - 1; i < childNeeded; i++){
            GameObject card = Instantiate(cardTemplate);

            card.transform.SetParent(container.transform);
            card.SetActive(false);

            card.transform.SetSiblingIndex(card.transform.parent.childCount - 2);
        }

        RefreshLoginList();
	}

	// reload item from login pool
	public void RefreshLoginList(){
		
		// Slot i%7 shows table entry i, so loginDay 10 gives startingCount 7 and entries 7 to 13
		// fill slots 0 to 6.
		for(int i=startingCount; i<startingCount+7; i++){

			RectTransform itemRect = container.transform.GetChild(i%7).GetComponent<RectTransform>();
			DailyCardControl itemControl = itemRect.GetComponent<DailyCardControl>();

			Daily dailyData = DailyList.dailyData.dailies[i];

			itemControl.InitCard(dailyData,loginDay);

			// Slots 0 to 5 form a grid of three columns and two rows, so slot 4 lands in column 1,
			// row 1; slot 6 keeps its own position.
			if(i < startingCount+7-1){
				itemRect.anchoredPosition3D = new Vector3(74f+((itemRect.rect.width+35f)*((i%7)%3)),-((itemRect.rect.height+40f)*((i%7)/3)+161f),0f);
				itemRect.transform.localScale = Vector3.one;
			}

        	itemRect.gameObject.SetActive(true);
		}
	}

	public void CollectDailyLogin(){
		
		if(collected){
			return;
		}

		Debug.Log(loginDay);
		// Uses the same mapping as the refresh: loginDay 10 reads entry 9 and slot 2.
		string[] items = DailyList.dailyData.dailies[loginDay-1].itemId.Split(';');
		int itemAmount = DailyList.dailyData.dailies[loginDay-1].itemAmount;

		int todaySlot = ((loginDay-1) % 7);


		Debug.Log("korek "+items+itemAmount);
		DailyCardControl itemCtrl = container.transform.GetChild(todaySlot).GetComponent<DailyCardControl>();
		GameControl.client.Send("collectdaily","");


		// Heroes, weapons and pets pass a category number and the item's index in its list to the
		// shop UI.
		switch(items[0]){
			case "heroes":
				GameControl._current.shopControl.ui.SetGetItem(0, RoboList.roboData.robos.IndexOf(RoboList.GetRobo(items[1])));
			break;
			case "weapons":
				GameControl._current.shopControl.ui.SetGetItem(1, WeaponList.weaponData.weapons.IndexOf(WeaponList.GetWeapon(items[1])));
			break;
			case "pets":
				GameControl._current.shopControl.ui.SetGetItem(2, PetList.petData.pets.IndexOf(PetList.GetPet(items[1])));
			break;
			case "gold":

				Vector3 coinPos = RectTransformUtility.WorldToScreenPoint (null, itemCtrl.transform.GetChild(0).GetChild(3).GetComponent<RectTransform>().position);
			    coinEffect.MoveCoin(coinPos, 25, 0);

				GameControl._current.shopControl.ui.GetGoldListener("success,"+itemAmount);
			break;
			case "gacha":
				GameControl._current.loadingOverlay.SetActive(true);
			break;	
		}

		// Restyles today's card to the past-day look, with its label matching the refresh
		// numbering.
		collected = true;
		GameControl._current.notifDailyLogin.SetActive(false);
		container.transform.GetChild(todaySlot).GetComponent<Button>().interactable = false;
		itemCtrl.todayImage.SetActive(false);
		itemCtrl.dayCount.text = "DAY "+(todaySlot+1);
		itemCtrl.itemName.gameObject.SetActive(true);
		itemCtrl.SetAsInActive();
	}
}
