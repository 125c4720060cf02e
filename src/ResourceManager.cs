/*
 * Loads the game's prefabs, effects, sprites and XML data once and pre-instantiates them, then
 * hands them out through lookups and small object pools. Init must run after
 * CharacterSelectControl._current and GameControl._current exist, because it parents previews and
 * popups under their containers and ends by asking the avatar control to build its cards. Battle
 * code then takes inactive instances from the projectile, trail, point and gold pools by
 * activating them. Other pooled effects come from the shared ObjectPool, whose prefab list Init
 * fills before calling PopulateThePool. The icon and animation helpers build dictionary keys from
 * codes plus skin suffixes.
 */
using System;
using System.Xml.Serialization;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.Networking;
public class ResourceManager : MonoBehaviour
{
	/// <summary>
	/// Set by the first Awake; other code reaches the manager through this field.
	/// </summary>
	public static ResourceManager _current;
	/// <summary>
	/// Maps each projectile prefab name to its 30 inactive instances, filled by Init and searched
	/// by GetProjectileByName and GetProjectileShoot.
	/// </summary>
	public Dictionary<string, List<GameObject>> projs;
	List<GameObject> projsList;
	List<GameObject> pointList;
	/// <summary>
	/// Pooled copies of pointTxt and goldTxt. A copy counts as free while it is inactive, and
	/// ShowPointGet and ShowGoldText take the first free one.
	/// </summary>
	List<GameObject> goldTxtList;
	/// <summary>
	/// RectTransform of the canvas that holds pointTxt, used to turn viewport positions into
	/// anchored positions for the popups.
	/// </summary>
	RectTransform pointCanvas;


	[Header ("Battle")]
	public GameObject playerPrefab;	//prefab untuk robo
	public GameObject playerHPPrefab;	//prefab jika player
	public GameObject enemyHPPrefab;	//prefab jika musuh
	public GameObject playerNamePrefab;	//prefab untuk nama player
	public GameObject targetingPrefab;

	public GameObject revengeMarker;

	public GameObject pointTxt;
	public GameObject goldTxt;
	public GameObject coinImage;
	public GameObject gemImage;
	public GameObject crystalImage;

	/// <summary>
	/// Maps each child name of buffEffectsContainer to its child index, filled in Init;
	/// GetBuffEffectIndex throws for a name that is not there.
	/// </summary>
	public Dictionary<string, int> buffContentIndex = new Dictionary<string, int>();

	public GameObject buffEffectsContainer;

	public ObjectPool pooler;
	[Header ("Pools")]
	public int hitEffectNeeded = 20;

	public Transform ProjectilePool;
	public Transform PUPool;
	public Transform PointPool;
	public Transform trailPool;

	public Transform karakterSkinContainer;
	public Transform weaponSkinContainer;
	public Transform accContainer;
	public Transform slashContainer;

	public List<GameObject> weapons;
	public List<GameObject> projectiles;
	public List<GameObject> shurikenTrails;
	List<GameObject> shuriTrails;

	/// <summary>
	/// Maps each shuriken trail prefab name to its 40 inactive instances under trailPool.
	/// </summary>
	public Dictionary<string, List<GameObject>> sTrail;
	public Dictionary<string, GameObject> roboDummy = new Dictionary<string, GameObject>();
	public Dictionary<string, GameObject> roboSkin = new Dictionary<string, GameObject>();
	public Dictionary<string, GameObject> charAcc = new Dictionary<string, GameObject>();
	public Dictionary<string, GameObject> weaponSkin = new Dictionary<string, GameObject>();
	public Dictionary<string, GameObject> petPrefabs = new Dictionary<string, GameObject> ();
	public List<GameObject> petPreviewPrefabs;
	public Dictionary<string, GameObject> weaponPreviewPrefabs = new Dictionary<string, GameObject> ();
	public Dictionary<string, GameObject> slashFX;
	List<GameObject> slashList;
	public Dictionary<string, GameObject> skillFx = new Dictionary<string, GameObject> ();

	[Header ("Animations")]
	public RuntimeAnimatorController baseAnim;
	public List<WeaponAnimType> waAnims2;
	public List<AnimationClip> losePoses;
	public List<AnimationClip> winPoses;

	[Space]
	public GameObject pointPrefab;
	public GameObject PUPrefab;	//prefab power up
	public List<GameObject> hitEffects;

	[Header ("Icons")]
	public Sprite[] projectileIcons;
	public Sprite[] spcProjIcons;
	Sprite[] sprites;
	public Dictionary<string, Sprite> charaIcons;	//dictionary code robo, icon nya
	public Dictionary<string, Sprite> weaponIcons;
	public Dictionary<string, Sprite> petIcons;
	public Dictionary<string, Sprite> achievementIcons;
	public Dictionary<string, Sprite> avatarIcons;
	public Dictionary<string, Sprite> endBattleCharIcons;
	public Dictionary<string, Sprite> emojiImages;
	public Dictionary<string, Sprite> gachaShopImages;
	public Dictionary<string, Sprite> goldShopImages;
	public Dictionary<string, Sprite> gemShopImages;
	public Dictionary<string, Sprite> skillIcons;
	public Sprite blankIcon;
	public Sprite[] rankTierIcons;

	public GameObject addStarEffect;
	public GameObject removeStarEffect;
	public GameObject defaultDashEffect;

	[Header ("Targeting")]
	public GameObject[] targeting;

	void Awake ()
	{
		// Only the first instance claims _current; later instances leave it unchanged.
		if (_current == null) {
			_current = this;
		} 
	}

	public void Init ()
	{
		projs = new Dictionary<string, List<GameObject>> ();

		GameObject[] prefabs = Resources.LoadAll<GameObject> ("Prefab/Dummy");
		foreach (GameObject g in prefabs) {
			GameObject a = GameObject.Instantiate (g);
			a.transform.SetParent (CharacterSelectControl._current.roboPreviewContainer.transform);
			a.transform.localPosition = Vector3.zero;
			a.transform.localEulerAngles = new Vector3 (0, 161, 0);
			a.transform.localScale = Vector3.one;
			a.GetComponent<DummyControl>().RefreshDefaultColor();
			InitRoboAnimator (a);
			// Instantiate appends "(Clone)" to the name, so a prefab named "X dummy" is stored
			// under "X". Add throws if two prefabs strip down to the same key.
			roboDummy.Add (a.name.Replace (" dummy(Clone)", string.Empty), a);
			// The first dummy loaded becomes the default preview, but only when none was set
			// before.
			if (CharacterSelectControl._current.dummy == null) {
				CharacterSelectControl._current.dummy = a;
			}
		}

		prefabs = Resources.LoadAll<GameObject> ("Prefab/Karakter");
		foreach (GameObject g in prefabs) {
			GameObject a = GameObject.Instantiate (g);
			// Skin copies are kept disabled, with their control script turned off, until other
			// code activates them.
			a.GetComponent<RoboObjectControl> ().enabled = false;
			a.transform.SetParent (karakterSkinContainer);
			a.transform.localPosition = Vector3.zero;
			a.transform.localEulerAngles = new Vector3 (0, 161f, 0);
			a.transform.localScale = Vector3.one;
			a.SetActive (false);
			roboSkin.Add (a.name.Replace ("(Clone)", string.Empty), a);
		}

		prefabs = Resources.LoadAll<GameObject> ("Prefab/Accesories");
		foreach (GameObject g in prefabs) {
			GameObject a = GameObject.Instantiate (g);
			a.transform.SetParent (accContainer);
			a.transform.localPosition = Vector3.zero;
			a.transform.localEulerAngles = new Vector3 (0, 161f, 0);
			a.transform.localScale = Vector3.one;
			a.SetActive (true);
			charAcc.Add (a.name.Replace ("(Clone)", string.Empty), a);
		}

		prefabs = Resources.LoadAll<GameObject> ("Special Effect/SkillFX");
		foreach (GameObject g in prefabs) {
			GameObject a = GameObject.Instantiate (g);
			a.transform.SetParent (accContainer);
			a.transform.localPosition = Vector3.zero;
			a.transform.localScale = Vector3.one;
			a.SetActive (false);
			skillFx.Add (a.name.Replace ("(Clone)", string.Empty), a);
		}

		shurikenTrails = Resources.LoadAll ("Special Effect/ShurikenTrails", typeof(GameObject)).Cast<GameObject> ().ToList ();
		projectiles = Resources.LoadAll ("Special Effect/Projectiles", typeof(GameObject)).Cast<GameObject> ().ToList ();
		slashList = Resources.LoadAll ("Special Effect/WeaponSLashFX", typeof(GameObject)).Cast<GameObject> ().ToList ();

		// Each projectile prefab gets 30 inactive instances. A new list is made for each prefab so
		// that dictionary entries don't share one list.
		for (int x = 0; x < projectiles.Count; x++) {
			projsList = new List<GameObject> ();
			for (int i = 0; i < 30; i++) {
				GameObject go = GameObject.Instantiate (projectiles [x]);
				go.transform.SetParent (ProjectilePool);
				go.SetActive (false);
				projsList.Add (go);
			}
			projs.Add (projectiles [x].name, projsList);
		}

		sTrail = new Dictionary<string, List<GameObject>> ();
		for (int x = 0; x < shurikenTrails.Count; x++) {
			shuriTrails = new List<GameObject> ();
			// Trails get 40 instances per prefab, which is more than the 30 made for each
			// projectile.
			for (int i = 0; i < 40; i++) {
				GameObject go = GameObject.Instantiate (shurikenTrails [x]);
				go.transform.SetParent (trailPool);
				go.SetActive (false);
				shuriTrails.Add (go);
			}
			sTrail.Add (shurikenTrails [x].name, shuriTrails);
		}
			
		slashFX = new Dictionary<string, GameObject> ();
		for (int x = 0; x < slashList.Count; x++) {
			GameObject go = GameObject.Instantiate (slashList [x]);
			go.transform.SetParent (slashContainer);
			go.SetActive (true);
			slashFX.Add (slashList [x].name, go);
		}

		// Each hit effect prefab is queued hitEffectNeeded times (20 by default) in the pooler's
		// prefab list; the pool is built from that list by PopulateThePool at the end of Init.
		foreach (GameObject eff in hitEffects) {
			for (int i = 0; i < hitEffectNeeded; i++) {
				pooler.objectPrefabs.Add (eff);
			}
		}

		pointList = new List<GameObject> ();
		goldTxtList = new List<GameObject> ();
		// Makes hitEffectNeeded / 2 point popups, so 10 with the default of 20, all under
		// pointTxt's own parent.
		for (int i = 0; i < hitEffectNeeded / 2; i++) {
			GameObject go = GameObject.Instantiate (pointTxt);
			go.transform.SetParent (pointTxt.transform.parent);
			go.transform.localEulerAngles = Vector3.zero;
			go.transform.localScale = Vector3.one;
			go.SetActive (false);
			pointList.Add (go);
		}
		// The bound is inclusive, so this makes four gold popups.
		for (int i = 0; i <= 3; i++) {
			GameObject go = GameObject.Instantiate (goldTxt);
			go.transform.SetParent (GameControl._current.pnlNama.transform);
			go.transform.localEulerAngles = Vector3.zero;
			go.transform.localScale = Vector3.one;
			go.SetActive (false);
			goldTxtList.Add (go);
		}

		// The robo list has to be loaded here, before the sprites array below takes its size from
		// the robo count.
		TextAsset xml = (TextAsset)Resources.Load ("XML/robo", typeof(TextAsset));
		RoboList.InitList (xml);

		xml = (TextAsset)Resources.Load ("XML/weapon", typeof(TextAsset));
		WeaponList.InitList (xml);

		xml = (TextAsset)Resources.Load ("XML/pet", typeof(TextAsset));
		PetList.InitList (xml);

		xml = (TextAsset)Resources.Load ("XML/achievement", typeof(TextAsset));
		AchievementList.InitList (xml);

		xml = (TextAsset)Resources.Load ("XML/goldshop", typeof(TextAsset));
		GoldShopList.InitList (xml);

		xml = (TextAsset)Resources.Load ("XML/dailylogin", typeof(TextAsset));
		DailyList.InitList (xml);

		xml = (TextAsset)Resources.Load ("XML/avatar", typeof(TextAsset));
		AvatarList.InitList (xml);

		xml = (TextAsset)Resources.Load ("XML/emoji", typeof(TextAsset));
		EmojiList.InitList (xml);

		xml = (TextAsset)Resources.Load ("XML/mission", typeof(TextAsset));
		MissionList.InitList (xml);


		// Weapon previews and weapon skin previews share one dictionary, so a name found in both
		// folders makes Add throw.
		prefabs = Resources.LoadAll<GameObject> ("Prefab/Weapons");
		foreach (GameObject g in prefabs) {
			GameObject a = GameObject.Instantiate (g);
			a.transform.SetParent (CharacterSelectControl._current.weaponPrefabContainer.transform);
			a.transform.localPosition = Vector3.zero;
			a.transform.localEulerAngles = Vector3.zero;
			a.transform.localScale = Vector3.one;
			a.SetActive (false);
			weaponPreviewPrefabs.Add (a.name.Replace ("(Clone)", string.Empty), a);
		}

		prefabs = Resources.LoadAll<GameObject> ("Prefab/SkinWeapon");
		foreach (GameObject g in prefabs) {
			GameObject a = GameObject.Instantiate (g);
			a.transform.SetParent (CharacterSelectControl._current.weaponPrefabContainer.transform);
			a.transform.localPosition = Vector3.zero;
			a.transform.localEulerAngles = Vector3.zero;
			a.transform.localScale = Vector3.one;
			a.SetActive (false);
			weaponPreviewPrefabs.Add (a.name.Replace ("(Clone)", string.Empty), a);
		}

		prefabs = Resources.LoadAll<GameObject> ("Prefab/Pets");
		foreach (GameObject g in prefabs) {
			GameObject a = GameObject.Instantiate (g);
			a.transform.SetParent (CharacterSelectControl._current.petPreviewContainer.transform);
			a.transform.localPosition = Vector3.zero;
			a.transform.localEulerAngles = new Vector3 (0, 161, 0);
			a.transform.localScale = Vector3.one;
			a.SetActive (false);
			// Pets are kept both by name, which CreatePet uses, and in load order in
			// petPreviewPrefabs.
			petPrefabs.Add (a.name.Replace ("(Clone)", string.Empty), a);
			petPreviewPrefabs.Add (a);
		}

		sprites = new Sprite[RoboList.roboData.robos.Count];
		charaIcons = new Dictionary<string, Sprite> ();
		weaponIcons = new Dictionary<string, Sprite> ();
		petIcons = new Dictionary<string, Sprite> ();
		achievementIcons = new Dictionary<string, Sprite> ();
		avatarIcons = new Dictionary<string, Sprite> ();
		endBattleCharIcons = new Dictionary<string, Sprite> ();
		emojiImages = new Dictionary<string, Sprite> ();
		gachaShopImages = new Dictionary<string, Sprite> ();
		goldShopImages = new Dictionary<string, Sprite> ();
		gemShopImages = new Dictionary<string, Sprite> ();
		skillIcons = new Dictionary<string, Sprite> ();

		// Each sprite folder is indexed by sprite name; a name repeated within one dictionary
		// makes Add throw.
		sprites = Resources.LoadAll<Sprite> ("UI/karakter");
		foreach (Sprite spr in sprites) {
			charaIcons.Add (spr.name, spr);
		}

		sprites = Resources.LoadAll<Sprite> ("UI/weapon");
		foreach (Sprite spr in sprites) {
			weaponIcons.Add (spr.name, spr);
		}

		sprites = Resources.LoadAll<Sprite> ("UI/pet");
		foreach (Sprite spr in sprites) {
			petIcons.Add (spr.name, spr);
		}
			
		sprites = Resources.LoadAll<Sprite> ("UI/Achievement");
		foreach (Sprite spr in sprites) {
			achievementIcons.Add (spr.name, spr);
		}

		sprites = Resources.LoadAll<Sprite> ("UI/avatar");
		foreach (Sprite spr in sprites) {
			avatarIcons.Add (spr.name, spr);
		}

		sprites = Resources.LoadAll<Sprite> ("UI/endbattlecharicon");
		foreach (Sprite spr in sprites) {
			endBattleCharIcons.Add (spr.name, spr);
		}

		sprites = Resources.LoadAll<Sprite> ("UI/emoji");
		foreach (Sprite spr in sprites) {
			emojiImages.Add (spr.name, spr);
		}

		sprites = Resources.LoadAll<Sprite> ("UI/gacha");
		foreach (Sprite spr in sprites) {
			gachaShopImages.Add (spr.name, spr);
		}

		sprites = Resources.LoadAll<Sprite> ("UI/skillicon");
		foreach (Sprite spr in sprites) {
			gachaShopImages.Add (spr.name, spr);
		}

		sprites = Resources.LoadAll<Sprite> ("UI/skillicon");
		foreach (Sprite spr in sprites) {
			skillIcons.Add (spr.name, spr);
		}

		sprites = Resources.LoadAll<Sprite> ("UI/_SLICING/goldshop/items");
		foreach (Sprite spr in sprites) {
			goldShopImages.Add (spr.name, spr);
		}
		sprites = Resources.LoadAll<Sprite> ("UI/_SLICING/gemshop");
		foreach (Sprite spr in sprites) {
			gemShopImages.Add (spr.name, spr);
		}

		// Coin, gem and crystal images are queued 30, 30 and 5 times, before the pool is
		// populated.
		for (int i = 0; i < 30; i++) {
			pooler.objectPrefabs.Add (coinImage);
		}
		for (int i = 0; i < 30; i++) {
			pooler.objectPrefabs.Add (gemImage);
		}
		for (int i = 0; i < 5; i++) {
			pooler.objectPrefabs.Add (crystalImage);
		}

		// Indexes the template container's children; containers made by CreateBuffContainer are
		// copies of it, so these indices point to the same children in them.
		for (int i = 0; i < buffEffectsContainer.transform.childCount; i++) {
			buffContentIndex.Add (buffEffectsContainer.transform.GetChild (i).name, i);
		}

		// Found from pointTxt's parent canvas, so pointTxt must sit under a Canvas.
		pointCanvas = pointTxt.GetComponentInParent<Canvas> ().gameObject.GetComponent<RectTransform> ();
			
		// Called only after every prefab entry above has been added to the pooler.
		pooler.PopulateThePool ();
		Debug.Log ("done init resource");
		// Called last, after all icon dictionaries are filled.
		GameControl._current.avatarSelectControl.GenerateCards ();
	}

	public GameObject CreatePlayer ()
	{
		// New players are placed under the same parent as playerPrefab, which BodyCheck later
		// scans.
		return GameObject.Instantiate (playerPrefab, Vector3.zero, Quaternion.identity, playerPrefab.transform.parent);
	}

	public GameObject CreateBuffContainer (Transform parent)
	{
		return GameObject.Instantiate (buffEffectsContainer, Vector3.zero, Quaternion.identity, parent);
	}

	public GameObject CreateHPBar (bool isMaster)
	{
		// The local player gets playerHPPrefab and everyone else gets enemyHPPrefab; the bar has
		// no parent.
		return GameObject.Instantiate ((isMaster ? playerHPPrefab : enemyHPPrefab));
	}

	public GameObject CreateNamePlate ()
	{
		// The name plate goes under the template's own parent.
		return GameObject.Instantiate (playerNamePrefab, playerNamePrefab.transform.parent);
	}

	public GameObject CreatePU (int enumIndex)
	{
		GameObject go = GameObject.Instantiate (PUPrefab);
		go.transform.SetParent (PUPool);
		// The type is set before RefreshPUObj is called; enumIndex is cast directly to
		// PowerUpType.
		go.GetComponent<PUCollision> ().type = (PowerUpType)enumIndex;
		go.GetComponent<PUCollision> ().RefreshPUObj ();
		return go;
	}

	public GameObject CreatePT ()
	{
		GameObject go = GameObject.Instantiate (pointPrefab);
		go.transform.SetParent (PointPool);
		return go;
	}

	public PetController CreatePet (int petId, int petSkinIdx)
	{
		// petId indexes both the pet data and the user's pet list, so the two lists must line up.
		Pet petRes = PetList.petData.pets [petId];
		Item item = GameControl.myUserData.pets [petId];
		PetSkin petSkin = petRes.petSkins [petSkinIdx];

		// Skin id "0" uses the bare pet id as the key; any other skin id appends "_" and the id,
		// so pet "P1" with skin "2" looks up "P1_2". A missing key throws.
		GameObject gameObjectPet = GameObject.Instantiate (petPrefabs [petRes.id + ((petSkin.id == "0") ? string.Empty : ("_" + petSkin.id))]);

		return gameObjectPet.GetComponent<PetController> ();
	}

	//GAME EFFECTS
	public GameObject GetHitEffect (string name)
	{
		return pooler.GetObjectForType (name, true);
	}

	public GameObject GetHitEffect (int index)
	{
		// Looks up the pooled effect by the name of the prefab at that index in hitEffects.
		return pooler.GetObjectForType (hitEffects [index].name, true);
	}

	public GameObject GetDestroyEffect ()
	{
		// Needs at least five hit effects, because it uses index 4.
		return pooler.GetObjectForType (hitEffects [4].name, true);
	}

	public GameObject GetPetTurnOffEffect ()
	{
		// Needs at least 21 hit effects, because it uses index 20.
		return pooler.GetObjectForType (hitEffects [20].name, true);
	}

	public GameObject GetAddStarEffect ()
	{
		return pooler.GetObjectForType (addStarEffect.name, true);
	}

	public int GetBuffEffectIndex (string name)
	{
		return buffContentIndex [name];
	}

	public GameObject GetRemoveStarEffect ()
	{
		return pooler.GetObjectForType (removeStarEffect.name, true);
	}

	public GameObject GetProjectileByName (string name)
	{
		// Returns the first inactive instance, or null when all 30 are active. A name with no
		// projectile pool throws KeyNotFoundException.
		foreach (GameObject item in projs[name]) {
			if (!item.activeInHierarchy)
				return item;
		}

		return null;
	}

	public ProjectileControl GetProjectileShoot (RoboControl player, Vector2 startPos, float distance, float duration, float atkAngle, string code = "", float magnitude = -1f)
	{
		// The trail index is reset on each shot and changed below only for a skill with a custom
		// trail.
		player.currTrail = 0;
		RoboObjectControl shooter = player.roboObj;
		string weaponName = string.Empty;
		// An empty code means the player's equipped weapon id picks the pool; otherwise code is
		// used as the pool name.
		if (code.Equals (string.Empty)) {
			weaponName = WeaponList.weaponData.weapons [player.weaponIdx].id;
		} else {
			weaponName = code;
		}
		foreach (GameObject item in projs[weaponName]) {
			if (!item.activeInHierarchy) {
				ProjectileControl proj = item.GetComponent<ProjectileControl> ();
				// The 2D start position maps onto the ground plane: its y becomes world z, and the
				// height is fixed at 2.
				Vector3 newPos = new Vector3 (startPos.x, 2f, startPos.y);
				item.transform.position = newPos;
				item.transform.eulerAngles = new Vector3 (0f, atkAngle, 0f);
				proj.dist = distance;
				// Duration is in milliseconds, so 1500 gives a life of 1.5 seconds.
				proj.life = duration / 1000.0f;
				// At an angle of 90 the sine is 1 and the cosine rounds to 0 at five decimals,
				// giving (1, y, 0). Rounding removes tiny floating-point leftovers; y comes from
				// this manager's own transform.
				proj.forward = new Vector3 ((float)Math.Round (Mathf.Sin (atkAngle * Mathf.Deg2Rad), 5), transform.forward.y, (float)Math.Round (Mathf.Cos (atkAngle * Mathf.Deg2Rad), 5));
				proj.shooterControl = shooter;

				// Magnitude is applied only to bomb projectiles and only when it is positive, so
				// the default of -1 leaves the projectile's value as it is.
				if (magnitude > 0f) {
					if (proj.isBomb) {
						proj.magnitude = magnitude;
					}
				}

				// custTrail replaces trail 0 only while the player is using a skill and the robo's
				// active skill sets a positive trail index.
				if (RoboList.GetRobo (player.code).activeskill.custTrail > 0 && player.isSkill) {
					player.currTrail = RoboList.GetRobo (player.code).activeskill.custTrail;
				}
				// Takes the first inactive trail of the shooter's chosen trail type, links it both
				// ways with the projectile, clears its spread flags and activates it. If no trail
				// is free, the projectile flies without one.
				foreach (GameObject trailEff in _current.sTrail[shooter.trails[player.currTrail].name]) {
					if (trailEff.GetComponent<ProjectileTrailControl>() != null && !trailEff.activeSelf) {
						trailEff.GetComponent<ProjectileTrailControl> ().isSpreadRight = false;
						trailEff.GetComponent<ProjectileTrailControl> ().isSpreadLeft = false;
						proj.trail = trailEff;
						trailEff.GetComponent<ProjectileTrailControl> ().parentProjectile = item;
						trailEff.SetActive (true);
						break;
					}
				}

				// The projectile is activated last, after all its fields are set. The method
				// returns null when every instance in the pool is busy.
				item.SetActive (true);
				return proj;
			}
		}

		return null;
	}

	public void BodyCheck ()
	{
		// Walks the children from last to index 1, so child 0 is never checked, and the reverse
		// order keeps the indices still to be visited unchanged.
		for (int i = playerPrefab.transform.parent.childCount - 1; i > 0; i--) {
			RoboControl r = playerPrefab.transform.parent.GetChild (i).GetComponent<RoboControl> ();
			// Any child whose RoboControl is not among the battle's players gets destroyed.
			if (!BattleController._current.players.ContainsValue (r)) {
				Destroy (playerPrefab.transform.parent.GetChild (i).gameObject);
			}
		}
	}

	public void ShowGoldText (string data)
	{
		// Reward ids 5, 10, 15, 20 and 25 give 1 + id/5 gold, so 15 gives 4; every other id up to
		// 25, and any id above 25, gives 1.
		int id = Data.GetInt (data, 4);
		int total = 1;
		if (id <= 25 && id % 5 == 0)
			total += (int)Mathf.Floor (id / 5);

		Vector3 worldPointPos;

		foreach (GameObject goldPopup in goldTxtList) {
			if (!goldPopup.activeSelf) {
				// The point 8 units above the robo is turned into a viewport position from 0 to 1
				// and then into canvas units measured from the pivot. On a 1920x1080 canvas with
				// pivot 0.5, viewport (0.75, 0.5) becomes (1440, 540) and then (480, 0).
				worldPointPos = GameControl._current.mainCamera.WorldToViewportPoint (BattleController._current.myRobo.transform.position + new Vector3(0f,8f,0f));
				worldPointPos.x *= pointCanvas.sizeDelta.x;
				worldPointPos.y *= pointCanvas.sizeDelta.y;
				worldPointPos.x -= pointCanvas.sizeDelta.x * pointCanvas.pivot.x;
				worldPointPos.y -= pointCanvas.sizeDelta.y * pointCanvas.pivot.y;
				worldPointPos.z = 0;
				goldPopup.GetComponent<RectTransform> ().anchoredPosition3D = worldPointPos;
				// The amount goes into the Text on the popup's second child.
				goldPopup.transform.GetChild (1).GetComponent<Text>().text = total.ToString();
				goldPopup.SetActive (true);
				break;
			}
		}

		// The gold is counted even when all four popups are busy and none is shown.
		BattleController._current.AddGoldCount(total);
	}

	public Sprite GetProjectileSprite (int proj, string code)
	{
		// Type 2 reads the special icon index from code with int.Parse, so code must be numeric;
		// any other type indexes projectileIcons directly.
		if (proj == 0) {
			return projectileIcons [0];
		} else if (proj == 2) {
			return spcProjIcons [int.Parse (code)];
		} else {
			return projectileIcons [proj];
		}
	}

	public void ShowPointGet (RoboControl myRobo, int score)
	{
		Vector3 worldPosition;
		Vector3 worldPointPos;
		worldPosition = new Vector3 ();
		Camera mainCamera = GameControl._current.mainCamera;
		string userId = myRobo.id;

		foreach (GameObject pointPopup in pointList) {
			if (!pointPopup.activeSelf) {
				worldPointPos = mainCamera.WorldToViewportPoint (myRobo.transform.position + new Vector3(0f,8f,0f));
				worldPointPos.x *= pointCanvas.sizeDelta.x;
				worldPointPos.y *= pointCanvas.sizeDelta.y;
				worldPointPos.x -= pointCanvas.sizeDelta.x * pointCanvas.pivot.x;
				worldPointPos.y -= pointCanvas.sizeDelta.y * pointCanvas.pivot.y;
				worldPointPos.z = 0;
				pointPopup.GetComponent<RectTransform> ().anchoredPosition3D = worldPointPos;
				// Shows the gain over the leaderboard score still stored for this user: a new
				// score of 150 against a stored 120 shows "+30". The user id must already be in
				// scoreList.
				pointPopup.GetComponent<Text>().text = "+" + (Mathf.FloorToInt(score) - BattleController._current.leaderboardControl.scoreList[userId].score);
				pointPopup.SetActive (true);
				break;
			}
		}
	}

	public Sprite GetItemCardIcon (int type, int index, int skin = 0)
	{
		// Skin 0 uses the bare code and skins 1 to 6 add "a" to "f", so skin 2 appends "b". A skin
		// above 6 throws. When a key is missing, or for an unknown type, this returns blankIcon.
		string[] suffix = { string.Empty, "a","b","c","d","e","f" };
		switch (type) {
		case 0:
			if (charaIcons.ContainsKey (RoboList.roboData.robos [index].code + suffix[skin]))
				return charaIcons [RoboList.roboData.robos [index].code + suffix[skin]];
			break;
		case 1:
			if (weaponIcons.ContainsKey (WeaponList.weaponData.weapons [index].id + suffix[skin]))
				return weaponIcons [WeaponList.weaponData.weapons [index].id + suffix[skin]];
			break;
		case 2:
			if (petIcons.ContainsKey (PetList.petData.pets [index].id + suffix[skin]))
				return petIcons [PetList.petData.pets [index].id + suffix[skin]];
			break;
		case 3:
			if (emojiImages.ContainsKey (EmojiList.emojiData.emojis [index].code))
				return emojiImages [EmojiList.emojiData.emojis [index].code];
			break;
		}
		return blankIcon;
	}

	public Sprite GetItemCardIcon (string code, int skin = 0)
	{
		string[] suffix = { string.Empty, "a","b","c","d","e","f" };
		int type = 0;
	    // The code's first letter picks the dictionary; a code that starts with any other letter
	    // is looked up among character icons. Unlike the int overload, a missing key throws
	    // instead of returning blankIcon.
	    if (code.StartsWith ("R")) type = 0;
		if (code.StartsWith ("W")) type = 1;
		if (code.StartsWith ("P")) type = 2;
		switch (type) {
		case 0:
				return charaIcons [code + suffix[skin]];
		case 1:
				return weaponIcons [code + suffix[skin]];
		case 2:
				return petIcons [code + suffix[skin]];
		}
		return null;
	}

	public Sprite GetEndItemCardIcon (string code, int skin = 0)
	{
		string[] suffix = { string.Empty, "a","b","c","d","e","f" };
		// Uses the same skin suffixes as GetItemCardIcon and throws when the key is missing.
		return endBattleCharIcons [code + suffix [skin]];
	}

	public AnimatorOverrideController GetAnim (string name, bool isBattle, AnimatorOverrideController ao, AltAnimator charSkill = null, AltAnimator weaponSkill = null)
	{
		// The integer Range excludes its upper bound, so rndm is 0, 1 or 2. winPoses and losePoses
		// each need at least three clips, and both use the same index.
		int rndm = UnityEngine.Random.Range (0, 3);

		// Every weapon type entry whose name matches applies its battle or menu overrides. The
		// skill overrides below run after these, so they replace any clip with the same name.
		foreach (var item in waAnims2) {
			if (item.type == name) {
				if (isBattle) {
					foreach (var altAnim in item.battle) {
						ao [altAnim.name] = altAnim.anim;
					}
				} else {
					foreach (var altAnim in item.menu) {
						ao [altAnim.name] = altAnim.anim;
					}
				}
			}
		}

		//set anims for skill
		if (charSkill != null) {
			ao [charSkill.name] = charSkill.anim;
		}

		//set anims for weapon skill
		if (weaponSkill != null) {
			ao [weaponSkill.name] = weaponSkill.anim;
		}

		ao["winEntry"] = winPoses[rndm];
		ao["loseEntry"] = losePoses[rndm];

		return ao;
	}

	public void InitRoboAnimator (GameObject obj)
	{
		// Each object gets its own override controller on top of baseAnim, so GetAnim changes made
		// for one robo don't reach the others.
		AnimatorOverrideController ao = new AnimatorOverrideController ();
		ao.runtimeAnimatorController = baseAnim;
		ao.name = obj.name + "_Override";
		obj.GetComponent<Animator> ().runtimeAnimatorController = ao;
		// The controller is also stored on whichever of RoboObjectControl or DummyControl the
		// object has, so later GetAnim calls can use it.
		if (obj.GetComponent<RoboObjectControl> () != null) {
			obj.GetComponent<RoboObjectControl> ().animOverride = ao;
		}
		if (obj.GetComponent<DummyControl> () != null) {
			obj.GetComponent<DummyControl> ().baseAnimator = ao;
		}
	}

	public GameObject GetTargetingPrefab(string name)
	{
		// Returns the matching array entry itself rather than a new instance, or null when no name
		// matches.
		foreach (var item in targeting) {
			if (item.name == name)
				return item;
		}
		return null;
	}
}
