/*
 * Fills one daily-login reward card from a Daily entry and the player's current login day.
 * InitCard splits the entry's itemId into a type and an item id, picks the centred or numbered
 * icon layout, and looks up the name and sprite from the static item lists and resource tables. It
 * then decides whether the card is today's claimable one or a greyed past day. DailyloginControl
 * calls InitCard for each slot on refresh, and after a claim it calls SetAsInActive and uses the
 * public fields directly.
 */
using UnityEngine;
using UnityEngine.UI;

public class DailyCardControl : MonoBehaviour {

	public Text dayCount;

	public Text itemName;
	public GameObject itemCenter;
	public GameObject itemWithNum;
	public Image itemIconCenter;
	public Image itemIconWithNum;

	public GameObject shardFrame;
	public Image frame;

	public Text itemAmount;
	public Text itemAmountShard;

	public GameObject claimedImage;
	public GameObject todayImage;

	public Text txtDay;
	public Material grayscaleMat;

	public Image header;
	public Image bodyGrad;

	private string prizeId;
	private string[] items;
	private string prizeType;

	/// <summary>
	/// Holds whichever of the two icon images the current prize type uses, so sprite and scale
	/// changes go to the visible one.
	/// </summary>
	private Image itemIcon;

	// Use this for initialization
	void Start () {
	
	}

	// Update is called once per frame
	void Update () {
	
	}


	// load item from login pool
	public void InitCard(Daily dailyData, int day){

		prizeId = dailyData.itemId;
		// itemId is read as type;id, so "weapons;<id>" gives prizeType "weapons" and items[1] as
		// the lookup key; the gold case reads only items[0].
		items = prizeId.Split(';');
		prizeType = items[0];

		// Disabled up front so only the card that passes today's check below becomes clickable.
		GetComponent<Button>().interactable = false;

		switch (prizeType){
			case "heroes":
				itemCenter.SetActive(true);
				itemWithNum.SetActive(false);
				itemName.gameObject.SetActive(true);
				itemName.text = RoboList.GetRobo(items[1]).name+" Shard";
				itemIcon = itemIconCenter;
				itemIcon.sprite = ResourceManager._current.charaIcons[items[1]];
				itemAmountShard.text = dailyData.itemAmount.ToString();
				shardFrame.SetActive(true);
			break;
			case "weapons":
				itemCenter.SetActive(true);
				itemWithNum.SetActive(false);
				itemName.gameObject.SetActive(true);
				itemName.text = WeaponList.GetWeapon(items[1]).nama+" Shard";
				itemIcon = itemIconCenter;
				itemIcon.sprite = ResourceManager._current.weaponIcons[items[1]];
				itemAmountShard.text = dailyData.itemAmount.ToString();
				shardFrame.SetActive(true);
			break;
			case "pets":
				itemCenter.SetActive(true);
				itemWithNum.SetActive(false);
				itemName.gameObject.SetActive(true);
				itemName.text = PetList.GetPet(items[1]).nama+" Shard";
				itemIcon = itemIconCenter;
				itemIcon.sprite = ResourceManager._current.petIcons[items[1]];
				itemAmount.text = "X" + dailyData.itemAmount.ToString();
				itemAmountShard.text = dailyData.itemAmount.ToString();
				shardFrame.SetActive(true);
			break;
			case "gold":
				itemCenter.SetActive(false);
				itemWithNum.SetActive(true);
				itemName.gameObject.SetActive(true);
				itemName.text = "GOLD";
				itemIcon = itemIconWithNum;
				itemIcon.sprite = GameControl._current.coinsBigImg;
				itemAmount.text = dailyData.itemAmount.ToString() + "";
			break;	
			case "gacha":
				itemCenter.SetActive(true);
				itemWithNum.SetActive(false);
				itemName.gameObject.SetActive(true);
				itemAmountShard.gameObject.SetActive(false);
				// The three box ids map to tier names and " Box" is appended afterwards, so a
				// matched id yields a name such as "Silver Box".
				if(items[1]=="c001"){
					itemName.text = "Bronze";
				}else if(items[1]=="c002"){
					itemName.text = "Silver";
				}else if(items[1]=="c003"){
					itemName.text = "Gold";
				}
				itemName.text += " Box";

				itemIcon = itemIconCenter;
				itemIcon.sprite = ResourceManager._current.gachaShopImages[items[1]];
				itemIcon.GetComponent<RectTransform>().localScale = new Vector3(1.6f,1.6f,1.6f);

				shardFrame.SetActive(false);
			break;
		}

		// Today's card, while unclaimed, is clickable and marked, with its name hidden. Days 8 and
		// up are shown minus seven, so day 9 reads "DAY 2".
		if(dailyData.day == day && DailyloginControl.collected == false){
			GetComponent<Button>().interactable = true;
			todayImage.SetActive(true);
			dayCount.text = "DAY " + (dailyData.day >= 8 ? dailyData.day - 7 : dailyData.day);
			itemName.gameObject.SetActive(false);
		}else{
			todayImage.SetActive(false);
			dayCount.text = "DAY " + (dailyData.day >= 8 ? dailyData.day - 7 : dailyData.day);
		}

		// Earlier days, and today once collected, get the grayscale material.
		if(dailyData.day < day || (dailyData.day == day && DailyloginControl.collected == true)){
			SetAsInActive();
		}
	}

	public void SetAsInActive(){
		header.material = grayscaleMat;
		bodyGrad.material = grayscaleMat;
	}
}
