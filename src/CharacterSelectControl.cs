/*
 * Runs the character customisation screen. It keeps a 3D preview of the chosen robo (the dummy
 * model), the weapon in its hand and its pet. The player can browse card lists per tab, recolour
 * the dummy and equip owned items. Browsing goes through HighlightCard, which moves the preview
 * with the Show*Preview methods and redraws stat totals and diffs in RefreshStatusPreview. Equip
 * actions from GetButtonCallback write the choice into GameControl.myUserData and send a named
 * message on GameControl.client. Colour edits stay on the dummy's materials until SaveColorChange
 * compares them with the saved skin colours and sends any change.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// One instance is reached through _current. Every preview, colour and equip state lives here, so
/// later methods assume Init has cached detailPnl and that dummy points at a model with two
/// SkinnedMeshRenderer children.
/// </summary>
public class CharacterSelectControl : MonoBehaviour 
{
    /// <summary>
    /// Cache behind _current, filled on first access.
    /// </summary>
    private static CharacterSelectControl curr;

    #region Selected Robo
    [Header("Selected Robo")]
    public GameObject dummy;
    public GameObject roboPreviewContainer;
    /// <summary>
    /// Index into RoboList.roboData.robos of the robo in the preview; ShowCharacterPreview skips
    /// all work when asked for this same index.
    /// </summary>
    public int currentPreview;
    public GameObject selectedRotater;
    public Text mainRoboNameTxt;
    #endregion

    #region Weapon
    [Header("Weapon")]
    public GameObject weaponPrefabContainer;
    /// <summary>
    /// Index of the weapon in the preview; PopulateCardList also highlights this card on the weapon
    /// tab.
    /// </summary>
    public int currentWeaponPreview;
    #endregion

    #region Pet
    [Header("Pet")]
    public int currentPetPreview;
    public GameObject petPreviewContainer;
    /// <summary>
    /// Pet model now active in the preview, or null when none is shown; it is compared by reference
    /// to decide whether the poof effect plays.
    /// </summary>
    public GameObject selectedPet;
    #endregion

    #region Emote
    [Header("Emote")]
    public GameObject emotePrefabContainer;
    public int currentEmotePreview;
    #endregion

    #region Inputs
    [Header("Inputs")]
    public InputField nameinput;
    public Text nameText;
    public InputField roomInput;
    #endregion

    #region Coloring
    [Header("Coloring")]
    public ColorPicker colorPickerBase;
    public ColorPicker colorPickerSec;
    public ColorPicker colorPickerHair;
    public Image baseColorImg;
    public Image secColorImg;
    public Image hairColorImg;
    /// <summary>
    /// Swatch images that mirror the base colour; every colour path writes the same value into each
    /// entry.
    /// </summary>
    public Image[] pickerColorImgBase;
    public Slider hueSliderBase;
    public Image[] pickerColorImgSec;
    public Slider hueSliderSec;
    public Image[] pickerColorImgHair;
    public Slider hueSliderHair;
    /// <summary>
    /// Snapshot of the dummy's three material colours taken by SetCurrentColor, put back by
    /// CheckColorChange and ResetCurrentDummyColor.
    /// </summary>
    public Color currentColor1;
    public Color currentColor2;
    public Color currentColorHair;
    #endregion

    #region RoboSelection
    [Header("RoboSelection")]
    public RoboDescriptionUI descriptionUI;
    #endregion

    #region panels
    [Header("panels")] [Space]
    public TabButton[] tabButtons;
    public GameObject pnlColor1;
    public GameObject pnlColor2;
    public GameObject pnlColorhair;
    public GameObject btnColor1;
    public GameObject btnColor2;
    public GameObject btnColorhair;
    public TabButton[] colorTabButtons;
    public TabButton[] WeaponSortingTabButtons;
    #endregion

    /// <summary>
    /// Three slots: 0 for the robo's passive, 1 for the weapon's, 2 for the pet's.
    /// </summary>
    public GameObject[] passiveIcons;

    #region Status Preview
    [Header("Status Preview")]
    public Text txtHp;
    [Header("Status Preview")]
    public Text txtHpDiff;
    public Text txtAttack;
    public Text txtAttackDiff;
    public Text txtSpeed;
    public Text txtSpeedDiff;
    public Text txtStamina;
    public Text txtStaminaDiff;
    [Header("Lists")]
    public GameObject charCardTemplate;
    public GameObject charContent;

    public GameObject weaponCardTemplate;
    public GameObject weaponCardContainer;

    public GameObject petCardContainer;
    #endregion

    public List<RectTransform> WeaponContainers;
    public ScrollRect wpScrollRect;

    #region Camera and stuffs
    [Header("Camera and stuffs")]
    public GameObject myCam;
    public GameObject MovingContainer;
    /// <summary>
    /// Local X of MovingContainer while the detail panel shows a robo or weapon card; pet cards use
    /// cameraDetailXPet.
    /// </summary>
    public float cameraDetailX;
    public float cameraDetailXPet;
    #endregion

    #region Details
    [Header("Details")]
    public GameObject characterDetailPanel;
    public Button detailBtn;
    public Button equipButton;
    public Text equipBtnText;
    public Text itemName;
    public GameObject fragmentBar;
    public GameObject fragmentProgressBar;
    public Text fragmentAmt;
    #endregion

    [Header ("other")]
    public ParticleSystem poofFx;

    /// <summary>
    /// Card standing for "no pet"; its selected frame is switched together with the pet list.
    /// </summary>
    public InventoryCard btnNoPet;

    #region main menu model
    [Header("main menu model")]
    public Vector3 dummyPos;
    public Vector3 dummyAngle;
    public Vector3 dummyScale;
    [Space]
    public Vector3 petPos;
    public Vector3 petAngle;
    public Vector3 petScale;
    #endregion

    public DetailPanel detailPnl;

    public ScrollRect rtTest;

    /// <summary>
    /// Set by RotateStage so the tap that ends a drag does not also fire PlayActionAnim.
    /// </summary>
    private bool isDragged = false;
    private int dragObjType;
    private LTDescr delayAnim;

    private int childNeeded;

    [HideInInspector]
    public int currentTab;

    /// <summary>
    /// Local X that CameraPosSelection slides MovingContainer to, whatever tab is chosen.
    /// </summary>
    public float cameraSelectionX = -550f;

    /// <summary>
    /// The first read takes the component from GameControl's pnlCharSelect and caches it, so
    /// GameControl._current must exist by then.
    /// </summary>
    public static CharacterSelectControl _current
    {
        get
        {
            if (curr == null) {
                curr = GameControl._current.pnlCharSelect.GetComponent<CharacterSelectControl>();
            }
            return curr;
        }
    }

    /// <summary>
    /// Fills the colour pickers from the current dummy's materials, then caches the DetailPanel.
    /// SelectWeapon, SelectPet and others read detailPnl.gameObject.activeSelf, so this must run
    /// before them.
    /// </summary>
    public void Init(){
        SetMainMenuRoboName();
        SetCurrColor();
        detailPnl = characterDetailPanel.GetComponent<DetailPanel>();
    }

    void OnEnable() {
        // Multi-touch is off while this screen is enabled, so one finger drives RotateStage;
        // OnDisable turns it back on.
        Input.multiTouchEnabled = false;
        if (GameControl._current != null)
            BattleController._current.pnlKillScreen.SetActive (false);

        if (myCam != null) {
            myCam.SetActive(true);
        }
    }

    /// <summary>
    /// Reverses OnEnable and shows the battle canvas again.
    /// </summary>
    void OnDisable(){
        Input.multiTouchEnabled = true;
        if (myCam != null) {
            myCam.SetActive(false);
        }
        if (BattleController._current.canvasBattle != null)
        {
            BattleController._current.canvasBattle.SetActive(true);
        }
    }

    public void EnablingObject()
    {
        // The parent is activated first, because an object under an inactive parent stays inactive
        // in the hierarchy.
        transform.parent.gameObject.SetActive(true);
        myCam.SetActive(true);
        gameObject.SetActive(true);
        BattleController._current.canvasBattle.SetActive(false);

		// The main panel is opened only in the callback, once the loading screen has been
		// dismissed.
		GameControl._current.loadingSceneControl.DismissLoading (() => {
			GameControl._current.pnlMain.SetActive(true);
			GameControl._current.OpenPanel(GameControl._current.pnlMain);
        });
    }

    /// <summary>
    /// Drag handler: each pointer event turns a preview about Y by minus its horizontal delta, so a
    /// 12-pixel drag to the right turns it by -12 degrees.
    /// </summary>
    public void RotateStage(BaseEventData bed)
    {
        isDragged = true;

        PointerEventData ped = (PointerEventData)bed;
        // While child 0 of this panel is active the robo always turns. Otherwise the tab picks the
        // model, and tabs 1 and 4 turn nothing.
        if (transform.GetChild(0).gameObject.activeSelf)
        {
            roboPreviewContainer.transform.localEulerAngles += Vector3.up * -ped.delta.x;
        }
        else
        {
            if (currentTab == 0)
                roboPreviewContainer.transform.localEulerAngles += Vector3.up * -ped.delta.x;
            if (currentTab == 2)
                weaponPrefabContainer.transform.eulerAngles += Vector3.up * -ped.delta.x;
            if (currentTab == 3)
                petPreviewContainer.transform.localEulerAngles += Vector3.up * -ped.delta.x;
        }
    }

    public void ChangeDragTypeObj(int objType)
    {
        dragObjType = objType;
    }

    public void SetString()
    {
        nameText.text = nameinput.text;
    }

    public void MoveDummysY(float y)
    {       
        // Tweens the dummy's local Y to y over 0.2 seconds.
        LeanTween.moveLocalY(dummy, y, 0.2f);
    }

    #region Coloring
    /// <summary>
    /// Copies the dummy's live colours into the swatches and pickers. Child 0's renderer holds
    /// _Color1 (base) and _Color2 (secondary); child 1's holds hair in _Color1. Renderer.material
    /// gives each renderer its own material instance, so reads and writes here touch this dummy
    /// only.
    /// </summary>
    public void SetCurrColor()
    {
        for (int i=0;i<pickerColorImgBase.Length;i++){
            pickerColorImgBase[i].color = dummy.transform.GetChild(0).GetComponent<SkinnedMeshRenderer>().material.GetColor("_Color1");
        }
        colorPickerBase.CurrentColor = dummy.transform.GetChild(0).GetComponent<SkinnedMeshRenderer>().material.GetColor("_Color1");

        for (int i = 0; i < pickerColorImgSec.Length; i++)
        {
            pickerColorImgSec[i].color = dummy.transform.GetChild(0).GetComponent<SkinnedMeshRenderer>().material.GetColor("_Color2");
        }
        colorPickerSec.CurrentColor = dummy.transform.GetChild(0).GetComponent<SkinnedMeshRenderer>().material.GetColor("_Color2");

        for (int i = 0; i < pickerColorImgHair.Length; i++)
        {
            pickerColorImgHair[i].color = dummy.transform.GetChild(1).GetComponent<SkinnedMeshRenderer>().material.GetColor("_Color1");
        }
        colorPickerHair.CurrentColor = dummy.transform.GetChild(1).GetComponent<SkinnedMeshRenderer>().material.GetColor("_Color1");
    }

    /// <summary>
    /// Returns base, secondary and hair colour, in that order.
    /// </summary>
    public Color[] GetCurrentColor(){
        Color color1 = dummy.transform.GetChild(0).GetComponent<SkinnedMeshRenderer>().material.GetColor("_Color1");
        Color color2 = dummy.transform.GetChild(0).GetComponent<SkinnedMeshRenderer>().material.GetColor("_Color2");
        Color color3 = dummy.transform.GetChild(1).GetComponent<SkinnedMeshRenderer>().material.GetColor("_Color1");

        return new Color[3]{color1,color2,color3};
    }

    /// <summary>
    /// Picks a random base colour and derives the other two from it, writing each to the swatches,
    /// the picker and the material. For example, base (0.2, 0.6, 0.8) gives secondary (g, r, b/2) =
    /// (0.6, 0.2, 0.4). Hair is then (b, r/2, g) of that, which is (0.4, 0.3, 0.2). Each step is
    /// rounded to two decimals.
    /// </summary>
    public void SetRandomColor()
    {
        //COLOR BASE
        Color rColor = new Color(Random.Range(0.0f,1.0f), Random.Range(0.0f,1.0f), Random.Range(0.0f,1.0f));
        rColor = RoundColor(rColor);
            
        for (int i=0;i<pickerColorImgBase.Length;i++){
            pickerColorImgBase[i].color = rColor;
        }
        colorPickerBase.CurrentColor = rColor;
        dummy.transform.GetChild(0).GetComponent<SkinnedMeshRenderer>().material.SetColor("_Color1",rColor);

        //COLOR SEKUNDER
        rColor = new Color(rColor.g, rColor.r, rColor.b / 2);
        rColor = RoundColor(rColor);

        for (int i = 0; i < pickerColorImgSec.Length; i++)
        {
            pickerColorImgSec[i].color = rColor;
        }
        colorPickerSec.CurrentColor = rColor;
        dummy.transform.GetChild(0).GetComponent<SkinnedMeshRenderer>().material.SetColor("_Color2", rColor);

        //COLOR HAIR
        rColor = new Color(rColor.b, rColor.r / 2, rColor.g);
        rColor = RoundColor(rColor);

        for (int i = 0; i < pickerColorImgHair.Length; i++)
        {
            pickerColorImgHair[i].color = rColor;
        }
        colorPickerHair.CurrentColor = rColor;
        dummy.transform.GetChild(1).GetComponent<SkinnedMeshRenderer>().material.SetColor("_Color1", rColor);
    }
    /// <summary>
    /// Writes the three DummyControl defaults into the swatches, pickers and materials; these exact
    /// values are what SaveColorChange reports as "default".
    /// </summary>
    public void SetDefaultColor()
    {
        Color defaultColor = dummy.GetComponent<DummyControl>().defaultColor1;
        //COLOR BASE
        for (int i = 0; i < pickerColorImgBase.Length; i++)
        {
            pickerColorImgBase[i].color = defaultColor;
        }
        colorPickerBase.CurrentColor = defaultColor;
        dummy.transform.GetChild(0).GetComponent<SkinnedMeshRenderer>().material.SetColor("_Color1", defaultColor);

        //COLOR SEKUNDER
        defaultColor = dummy.GetComponent<DummyControl>().defaultColor2;

        for (int i = 0; i < pickerColorImgSec.Length; i++)
        {
            pickerColorImgSec[i].color = defaultColor;
        }
        colorPickerSec.CurrentColor = defaultColor;
        dummy.transform.GetChild(0).GetComponent<SkinnedMeshRenderer>().material.SetColor("_Color2", defaultColor);

        //COLOR HAIR
        defaultColor = dummy.GetComponent<DummyControl>().defaultColor3;

        for (int i = 0; i < pickerColorImgHair.Length; i++)
        {
            pickerColorImgHair[i].color = defaultColor;
        }
        colorPickerHair.CurrentColor = defaultColor;
        dummy.transform.GetChild(1).GetComponent<SkinnedMeshRenderer>().material.SetColor("_Color1", defaultColor);
    }   

    /// <summary>
    /// Rounds each channel to two decimals, so 0.456 becomes 0.46. The three-argument constructor
    /// sets alpha to 1.
    /// </summary>
    public Color RoundColor(Color color)
    {
        return new Color
                (
                    Mathf.Round(color.r * 100) / 100,
                    Mathf.Round(color.g * 100) / 100,
                    Mathf.Round(color.b * 100) / 100
                );
    }
    /// <summary>
    /// Picker callback for the base colour. A value equal to defaultColor1 stays unrounded so it
    /// still matches the default in SaveColorChange; any other value is rounded first. Updates the
    /// swatches, the preview image and the material, but not currentColor1.
    /// </summary>
    public void OnColorSliderValueChangeBase(Color color)
    {
        if (color != dummy.GetComponent<DummyControl>().defaultColor1)
        {
            color = RoundColor(color);
        }
        for (int i=0;i<pickerColorImgBase.Length;i++){
            pickerColorImgBase[i].color = color;
        }
        baseColorImg.color = color;
        dummy.transform.GetChild(0).GetComponent<SkinnedMeshRenderer>().material.SetColor("_Color1",color);
    }

    /// <summary>
    /// Same steps as the base handler, for the secondary colour against defaultColor2.
    /// </summary>
    public void OnColorSliderValueChangeSec(Color color)
    {
        if (color != dummy.GetComponent<DummyControl>().defaultColor2)
        {
            color = RoundColor(color);
        }
        for (int i = 0; i < pickerColorImgSec.Length; i++)
        {
            pickerColorImgSec[i].color = color;
        }
        secColorImg.color = color;
        dummy.transform.GetChild(0).GetComponent<SkinnedMeshRenderer>().material.SetColor("_Color2", color);
    }

    /// <summary>
    /// Same steps for hair, on child 1's material, against defaultColor3.
    /// </summary>
    public void OnColorSliderValueChangeHair(Color color)
    {
        if (color != dummy.GetComponent<DummyControl>().defaultColor3)
        {
            color = RoundColor(color);
        }
        for (int i = 0; i < pickerColorImgHair.Length; i++)
        {
            pickerColorImgHair[i].color = color;
        }
        hairColorImg.color = color;
        dummy.transform.GetChild(1).GetComponent<SkinnedMeshRenderer>().material.SetColor("_Color1", color);
    }

    /// <summary>
    /// Puts the snapshot colours back on the dummy and re-syncs the pickers, discarding edits made
    /// since SetCurrentColor.
    /// </summary>
    public void CheckColorChange() {
        Color cbase, csek, chair;

        cbase = dummy.transform.GetChild(0).GetComponent<SkinnedMeshRenderer>().material.GetColor("_Color1");
        csek = dummy.transform.GetChild(0).GetComponent<SkinnedMeshRenderer>().material.GetColor("_Color2");
        chair = dummy.transform.GetChild(1).GetComponent<SkinnedMeshRenderer>().material.GetColor("_Color1");

        dummy.transform.GetChild(0).GetComponent<SkinnedMeshRenderer>().material.SetColor("_Color1", currentColor1);
        dummy.transform.GetChild(0).GetComponent<SkinnedMeshRenderer>().material.SetColor("_Color2", currentColor2);
        dummy.transform.GetChild(1).GetComponent<SkinnedMeshRenderer>().material.SetColor("_Color1", currentColorHair);
        SetCurrColor();
    }

    /// <summary>
    /// Puts the snapshot colours back on the materials only; pickers and swatches keep what they
    /// show.
    /// </summary>
    public void ResetCurrentDummyColor()
    {
        dummy.transform.GetChild(0).GetComponent<SkinnedMeshRenderer>().material.SetColor("_Color1", currentColor1);
        dummy.transform.GetChild(0).GetComponent<SkinnedMeshRenderer>().material.SetColor("_Color2", currentColor2);
        dummy.transform.GetChild(1).GetComponent<SkinnedMeshRenderer>().material.SetColor("_Color1", currentColorHair);
    }

    /// <summary>
    /// Takes the snapshot that CheckColorChange and ResetCurrentDummyColor restore.
    /// </summary>
    public void SetCurrentColor()
    {
        currentColor1 = dummy.transform.GetChild(0).GetComponent<SkinnedMeshRenderer>().material.GetColor("_Color1");
        currentColor2 = dummy.transform.GetChild(0).GetComponent<SkinnedMeshRenderer>().material.GetColor("_Color2");
        currentColorHair = dummy.transform.GetChild(1).GetComponent<SkinnedMeshRenderer>().material.GetColor("_Color1");
    }
    #endregion

    #region Methods
    void SetMainMenuRoboName(){
        string name = dummy.name;
        string idx = name.Substring(0,4);
    }

    /// <summary>
    /// Leaves the screen. Restores the earlier music and refreshes stats, then saves colours while
    /// dummy is still the previewed model. Closes the panel last, before the delayed teardown in
    /// RemoveDummyPreview swaps the dummy.
    /// </summary>
    public void ClosePanelAndSaveColor(){
        GameControl._current.audioControl.ChangeBGMLastClip();        
        RefreshStatusPreview();
        SaveColorChange();        
        GameControl._current.ClosePanel(GameControl._current.pnlChar);
        RemoveDummyPreview();
    }

    /// <summary>
    /// Fires isSpawned unless the animator is already in "exit". After 0.6 seconds it switches back
    /// to the equipped robo, hides both preview containers and returns the hand weapon to
    /// weaponPrefabContainer. It then restores the previous panel and background and sends
    /// "customdone" with an empty payload.
    /// </summary>
    public void RemoveDummyPreview()
    {
        Animator anim = dummy.GetComponent<Animator>();

        if(!anim.GetCurrentAnimatorStateInfo(0).IsName("exit"))
            anim.SetTrigger("isSpawned");

        LeanTween.delayedCall (0.6f, () => {
            SetSelected(GameControl.myUserData.equippedCharacter);
            petPreviewContainer.SetActive(false);
            roboPreviewContainer.SetActive(false);
            RemoveWeaponInHand(dummy.GetComponent<DummyControl>());
            GameControl._current.ActivateRecentPanel();
            GameControl._current.MoveBg(GameControl._current.activePanels[0]);
            GameControl.client.Send("customdone", string.Empty);
        });
    }
    public void OnRoboSelected()
    {
        SetSelected(GameControl.myUserData.equippedCharacter);
    }
    /// <summary>
    /// Makes the robo at idx, in its equipped skin, the active dummy. Models are keyed by code,
    /// plus "_" and the skin id unless that id is "0": code R001 with skin "2" gives "R001_2". All
    /// other dummies are hidden first, and the save file is written at the end.
    /// </summary>
    public void SetSelected(int idx){
        Robo currentRobo = RoboList.roboData.robos[idx];
        Item rInfo = GameControl.myUserData.robos[idx];

        RoboSkin skin = currentRobo.roboSkins[rInfo.equippedSkin];
        string name = currentRobo.code + (skin.id == "0" ? "" : "_" + skin.id);

        foreach(GameObject g in ResourceManager._current.roboDummy.Values)
            g.SetActive(false);
        
        dummy = ResourceManager._current.roboDummy[name];
        dummy.SetActive(true);
        selectedRotater.SetActive(true);

        SetMainMenuRoboName();


        SaveLoad.Save();
    }

    public void RestartDummyAnimation()
    {
        // Turning the dummy off and on again reruns its disable and enable, which by default
        // resets its Animator.
        dummy.SetActive(false);
        dummy.SetActive(true);
    }

    /// <summary>
    /// Savenama.
    /// </summary>
    public void SaveNama(){     
        //main menu
        SaveData._current.savedName = nameinput.text;
        SaveLoad.Save();
    }
        
    /// <summary>
    /// Slides MovingContainer to cameraSelectionX over 0.5 seconds with sine easing; every mode
    /// gives the same target.
    /// </summary>
    public void CameraPosSelection(int mode)
    {
        float posx = cameraSelectionX;
        LeanTween.moveLocalX(MovingContainer, posx, 0.5f).setEaseInOutSine();
    }

    /// <summary>
    /// Mode is the card type: 2 (pet) targets cameraDetailXPet, while robo and weapon cards target
    /// cameraDetailX.
    /// </summary>
    public void CameraPosDetail(int mode)
    {
        float posx = cameraDetailX;
        if (mode == 2)
            posx = cameraDetailXPet;
        LeanTween.moveLocalX(MovingContainer, posx, 0.5f).setEaseInOutSine();
    }

    /// <summary>
    /// Switches music and background, plays the close animation of the top panel, opens pnlChar and
    /// then builds the preview.
    /// </summary>
    public void OpenCharacterSelect()
    {
        GameControl._current.audioControl.ChangeBGM(GameControl._current.audioControl.charSelectBGM, true);
        GameControl._current.MoveBg(GameControl._current.pnlChar);
        GameControl._current.activePanels[0].GetComponent<ImageCloseAnimation>().CloseAnimation ();
        GameControl._current.pnlChar.SetActive(true);
        GameControl._current.OpenPanel(GameControl._current.pnlChar);
        SetDummyPreview();
    }

    /// <summary>
    /// Builds the preview for the equipped loadout. Weapon and pet are set at once, and stats
    /// refresh at the end of this call. The robo part waits 0.8 seconds, then puts the "R001" dummy
    /// under roboPreviewContainer and swaps in the equipped robo. It copies that robo's colours
    /// into the three preview images and takes the colour snapshot.
    /// </summary>
    public void SetDummyPreview()
    {
        currentPreview = GameControl.myUserData.equippedCharacter;
        WeaponPlacement(GameControl.myUserData.equippedWeapon);
        RefreshPet();
        LeanTween.delayedCall(0.8f, () =>
        {
            Transform tempDummy = ResourceManager._current.roboDummy["R001"].transform;
            selectedRotater.SetActive(false);
            tempDummy.SetParent(roboPreviewContainer.transform);
            ChangeCharacterPreview(GameControl.myUserData.equippedCharacter);
            baseColorImg.color = dummy.transform.GetChild(0).GetComponent<SkinnedMeshRenderer>().material.GetColor("_Color1");
            secColorImg.color = dummy.transform.GetChild(0).GetComponent<SkinnedMeshRenderer>().material.GetColor("_Color2");
            hairColorImg.color = dummy.transform.GetChild(1).GetComponent<SkinnedMeshRenderer>().material.GetColor("_Color1");
            SetCurrentColor();
            // Resets the preview to the equipped items and fills the robo cards, which the next
            // line indexes by the equipped robo.
            OnTabButtonClicked(0);
            RefreshFrontInfos(tabButtons[0].contentList[GameControl.myUserData.equippedCharacter]);
        });

        RefreshStatusPreview();
    }

    /// <summary>
    /// Back-button target after the shop: it clears the shop's back actions, then rebuilds the
    /// preview.
    /// </summary>
    public void OpenCharSelectFromShop()
    {
        GameControl._current.pnlNinjaShop.GetComponent<BackOperation>().actions.RemoveAllListeners();
        SetDummyPreview();
    }

    /// <summary>
    /// Equips robo characterIdx locally, sends "selectcharacter" with its index and marks only that
    /// card as selected.
    /// </summary>
    public void SelectCharacter(int characterIdx)
    {
        GameControl.myUserData.equippedCharacter = characterIdx;
        GameControl.client.Send("selectcharacter", GameControl.myUserData.equippedCharacter.ToString());

        for (int i = 0; i < tabButtons[0].contentList.Count; i++)
        {
            tabButtons[0].contentList[i].ToggleSelected(i == characterIdx);
        }
    }

    /// <summary>
    /// Changes the equipped skin only when that skin is unlocked; otherwise data and network are
    /// left alone. The payload is "robo,skin", such as "3,1".
    /// </summary>
    public void SendChangeCharacterSkin(int roboIdx, int skinIdx)
    {
        if (GameControl.myUserData.robos[roboIdx].skins[skinIdx].unlocked)
        {
            GameControl.myUserData.robos[roboIdx].equippedSkin = skinIdx;
            GameControl.client.Send("selectcharacterskin", roboIdx + "," + skinIdx);
        }
    }

    /// <summary>
    /// Equips weapon idx, sends it and re-marks the weapon cards (tab 2). If the detail panel is
    /// open, its buttons are refreshed too.
    /// </summary>
    public void SelectWeapon(int idx)
    {
        GameControl.myUserData.equippedWeapon = idx;
        GameControl.client.Send("selectweapon", GameControl.myUserData.equippedWeapon.ToString());

        for (int i = 0; i < tabButtons[2].contentList.Count; i++)
        {
            tabButtons[2].contentList[i].ToggleSelected(i == idx);
        }
        if (detailPnl.gameObject.activeSelf)
        {
            detailPnl.RefreshButtonAction();
        }
    }

    /// <summary>
    /// Weapon skins are stored as flags; only a true flag equips the skin and sends
    /// "weaponIdx,skinIdx".
    /// </summary>
    public void SendChangeWeaponSkin(int weaponIdx, int skinIdx)
    {
        if (GameControl.myUserData.weapons[weaponIdx].skins[skinIdx])
        {
            GameControl.myUserData.weapons[weaponIdx].equippedSkin = skinIdx;
            GameControl.client.Send("selectweaponskin", weaponIdx + "," + skinIdx);
        }
    }

    /// <summary>
    /// Writes stat totals for the equipped loadout and, when a card is given, the change equipping
    /// it would make. HP, speed and stamina add robo and pet; attack adds pet and weapon. Example:
    /// robo hp 100 with pet health 20 shows 120. A robo card with hp 90 gives hpDiff -10, so the
    /// total reads 110 with a red "-10".
    /// </summary>
    public void RefreshStatusPreview(InventoryCard card = null)
    {

        int tempHp, tempAttack, tempSpeed, tempStamina;

        Robo currentRobo = RoboList.roboData.robos[GameControl.myUserData.equippedCharacter];

        Robo selectedRobo = null;

        Weapon currentWeapon = WeaponList.weaponData.weapons[GameControl.myUserData.equippedWeapon];
        Weapon selectedWeapon = null;

        Pet currentPet = null;
        Pet selectedPet = null;

        // With equippedPet below 0, a zero-stat "No Pet" stands in, so the sums below need no null
        // checks.
        if (GameControl.myUserData.equippedPet >= 0)
            currentPet = PetList.petData.pets[GameControl.myUserData.equippedPet];
        else
        {
            currentPet = new Pet();
            currentPet.nama = "No Pet";
            currentPet.health = currentPet.attack = currentPet.speed = currentPet.stamina = 0;
        }

        // The equipped emote only feeds the item name on tab 4.
        Emoji currentEmoji = EmojiList.emojiData.emojis[GameControl.myUserData.equippedEmoji];

        // Robo hp and speed are cast to int, which drops any fraction: 99.7 becomes 99.
        tempHp = (int)currentRobo.hp + currentPet.health;
        tempAttack = currentPet.attack + currentWeapon.attack;
        tempSpeed = (int)currentRobo.speed + currentPet.speed;
        tempStamina = currentRobo.stamina + currentPet.stamina;

        txtHp.text = "" + tempHp;
        txtAttack.text = "" + tempAttack;
        txtSpeed.text = "" + tempSpeed;
        txtStamina.text = "" + tempStamina;

        // Every call starts with all diff labels hidden; only non-zero diffs show theirs again.
        txtHpDiff.transform.parent.gameObject.SetActive(false);
        txtAttackDiff.transform.parent.gameObject.SetActive(false);
        txtSpeedDiff.transform.parent.gameObject.SetActive(false);
        txtStaminaDiff.transform.parent.gameObject.SetActive(false);


        if (card != null)
        {
            int hpDiff = 0, attkDiff = 0, spdDiff = 0, stmDiff = 0;
            // Type 0 compares robos, 1 weapons (attack only), 2 pets (all four stats) and 3 emotes
            // (name only, so no diff shows).
            switch (card.type)
            {
                case 0:
                    selectedRobo = RoboList.roboData.robos[card.index];

                    // The difference is taken before the int cast, so a gap of 2.5 shows as 2.
                    hpDiff = (int)(selectedRobo.hp - currentRobo.hp);
                    spdDiff = (int)(selectedRobo.speed - currentRobo.speed);
                    stmDiff = selectedRobo.stamina - currentRobo.stamina;
                    itemName.text = "Shinobi : "+selectedRobo.name;

                    if(selectedRobo.passiveskill != null)
                        passiveIcons[0].GetComponent<Image>().sprite = Resources.Load<Sprite>("UI/skillicon/" + selectedRobo.passiveskill.icon);
                    break;

                case 1:
                    selectedWeapon = WeaponList.weaponData.weapons[card.index];

                    attkDiff = selectedWeapon.attack - currentWeapon.attack;

                    itemName.text = "Weapon : "+selectedWeapon.nama;

                    if(selectedWeapon.passiveskill != null)
                        passiveIcons[1].GetComponent<Image>().sprite = Resources.Load<Sprite>("UI/skillicon/" + selectedWeapon.passiveskill.icon);
                    break;

                case 2:
                    selectedPet = PetList.petData.pets[card.index];

                    hpDiff = selectedPet.health - (currentPet == null ? 0 : currentPet.health);
                    attkDiff = selectedPet.attack - (currentPet == null ? 0 : currentPet.attack);
                    spdDiff = selectedPet.speed - (currentPet == null ? 0 : currentPet.speed);
                    stmDiff = selectedPet.stamina - (currentPet == null ? 0 : currentPet.stamina);

                    itemName.text = "Pet : "+selectedPet.nama;

                    if(selectedPet.passiveskill != null)
                        passiveIcons[2].GetComponent<Image>().sprite = Resources.Load<Sprite>("UI/skillicon/" + selectedPet.passiveskill.icon);
                    break;

                case 3:
                    itemName.text = "Emote : " + EmojiList.emojiData.emojis [card.index].nama;
                    break;
            }

            // Green marks gains and red marks losses; both are parsed on every call.
            Color colPos, colNeg;
            ColorUtility.TryParseHtmlString("#77c158", out colPos);
            ColorUtility.TryParseHtmlString("#de1f34", out colNeg);

            if (hpDiff != 0)
            {
                // The total shows the result of equipping the card: tempHp 120 with hpDiff -10
                // reads 110.
                txtHp.text = "" + (tempHp + hpDiff);
                if (hpDiff > 0)
                {
                    txtHpDiff.text = "+" + hpDiff;
                    txtHpDiff.color = colPos;
                }
                else
                {
                    txtHpDiff.text = "" + hpDiff;
                    txtHpDiff.color = colNeg;
                }
                txtHpDiff.transform.parent.gameObject.SetActive(true);
            }

            if (attkDiff != 0)
            {
                txtAttack.text = "" + (tempAttack + attkDiff);
                if (attkDiff > 0)
                {
                    txtAttackDiff.text = "+" + attkDiff;
                    txtAttackDiff.color = colPos;
                }
                else
                {
                    txtAttackDiff.text = "" + attkDiff;
                    txtAttackDiff.color = colNeg;
                }
                txtAttackDiff.transform.parent.gameObject.SetActive(true);
            }

            if (spdDiff != 0)
            {
                txtSpeed.text = "" + (tempSpeed + spdDiff);
                if (spdDiff > 0)
                {
                    txtSpeedDiff.text = "+" + spdDiff;
                    txtSpeedDiff.color = colPos;
                }
                else
                {
                    txtSpeedDiff.text = "" + spdDiff;
                    txtSpeedDiff.color = colNeg;
                }
                txtSpeedDiff.transform.parent.gameObject.SetActive(true);
            }

            if (stmDiff != 0)
            {
                txtStamina.text = "" + (tempStamina + stmDiff);
                if (stmDiff > 0)
                {
                    txtStaminaDiff.text = "+" + stmDiff;
                    txtStaminaDiff.color = colPos;
                }
                else
                {
                    txtStaminaDiff.text = "" + stmDiff;
                    txtStaminaDiff.color = colNeg;
                }
                txtStaminaDiff.transform.parent.gameObject.SetActive(true);
            }

            // With a card, only that card's own slot can show a passive icon; the other two are
            // hidden.
            passiveIcons[0].SetActive(selectedRobo != null && selectedRobo.passiveskill != null);
            passiveIcons[1].SetActive(selectedWeapon != null && selectedWeapon.passiveskill != null);
            passiveIcons[2].SetActive(selectedPet != null && selectedPet.passiveskill != null);
        }
        else
        {
            // Without a card the name follows the tab, and the colour tab (1) names the robo.
            if(currentTab == 0 || currentTab == 1)
                itemName.text = "Shinobi : "+currentRobo.name;
            if(currentTab == 2)
                itemName.text = "Weapon : "+currentWeapon.nama;
            if(currentTab == 3)
                itemName.text = "Pet : "+currentPet.nama;
            if(currentTab == 4)
                itemName.text = "Emote : "+currentEmoji.nama;
    
            SetPassiveIcon(currentRobo, currentWeapon, currentPet);            
        }
    }

    /// <summary>
    /// Shows each passive slot only for an item with a passive skill, loading its sprite from
    /// Resources at "UI/skillicon/" plus the skill's icon name. A null item hides its slot.
    /// </summary>
    public void SetPassiveIcon(Robo robo, Weapon weapon, Pet pet)
    {
        passiveIcons[0].SetActive(robo != null && robo.passiveskill != null);
        passiveIcons[1].SetActive(weapon != null && weapon.passiveskill != null);
        passiveIcons[2].SetActive(pet != null && pet.passiveskill != null);
        
        if(robo != null && robo.passiveskill != null)
            passiveIcons[0].GetComponent<Image>().sprite = Resources.Load<Sprite>("UI/skillicon/" + robo.passiveskill.icon);

        if(weapon != null && weapon.passiveskill != null)
            passiveIcons[1].GetComponent<Image>().sprite = Resources.Load<Sprite>("UI/skillicon/" + weapon.passiveskill.icon);

        if(pet != null && pet.passiveskill != null)
            passiveIcons[2].GetComponent<Image>().sprite = Resources.Load<Sprite>("UI/skillicon/" + pet.passiveskill.icon);
    }

    /// <summary>
    /// Re-marks the weapon cards to match the equipped weapon without changing the equipped weapon.
    /// </summary>
    public void SelectWeapon()
    {
        for (int i = 0; i < tabButtons[2].contentList.Count; i++)
        {
            tabButtons[2].contentList[i].ToggleSelected(i == GameControl.myUserData.equippedWeapon);
        }
    }

    /// <summary>
    /// Hangs the preview model of weapon idx, in its equipped skin, on the dummy. The previous
    /// weapon goes back to weaponPrefabContainer first; bombs use mWeaponSlot and other weapons use
    /// weaponSlot. The dummy's animator controller is then replaced by one built from the weapon's
    /// animator and the dummy's base animator.
    /// </summary>
    public void WeaponPlacement(int idx)
    {
        Weapon weapon = WeaponList.weaponData.weapons[idx];
        Item wItem = GameControl.myUserData.weapons[idx];

        WeaponSkin skin = weapon.weaponSkins[wItem.equippedSkin];
        // Key is the weapon code plus "_" and the skin id, or the code alone for skin "0".
        string name = WeaponList.GetCode(idx) + (skin.id == "0" ? "" : "_"+skin.id);

        GameObject weaponPref;
        DummyControl dm = dummy.GetComponent<DummyControl>();     

        weaponPref = ResourceManager._current.weaponPreviewPrefabs[name];       

        RemoveWeaponInHand(dm);      

        if (weapon.type == WeaponType.bomb)
        {
            weaponPref.transform.SetParent(dm.mWeaponSlot.transform);                 
        }
        else
        {
            weaponPref.transform.SetParent(dm.weaponSlot.transform);                 
        }

        weaponPref.GetComponent<WeaponPositioning>().InitWeaponPos();
        dummy.GetComponent<Animator>().runtimeAnimatorController = ResourceManager._current.GetAnim(weapon.animator, false, dm.baseAnimator, null, null);
        ResourceManager._current.weaponPreviewPrefabs[name].GetComponent<WeaponPositioning>().ReInitParent();     
    }
    /// <summary>
    /// Fires weaponSelected unless the animator is already in WeaponSelected or firstSpawn, so
    /// quick changes do not restart either one.
    /// </summary>
    public void PlayWeaponChangedAnim()
    {
        Animator anim = dummy.GetComponent<Animator>();
        if(!anim.GetCurrentAnimatorStateInfo(0).IsName("WeaponSelected") && !anim.GetCurrentAnimatorStateInfo(0).IsName("firstSpawn"))
            anim.SetTrigger("weaponSelected");
    }

    /// <summary>
    /// Only the first child of each hand slot is moved back to weaponPrefabContainer.
    /// </summary>
    public void RemoveWeaponInHand(DummyControl dm){
        if (dm.weaponSlot.transform.childCount > 0) {            
            dm.weaponSlot.transform.GetChild(0).SetParent(weaponPrefabContainer.transform);
        }
        if(dm.mWeaponSlot.transform.childCount > 0){            
            dm.mWeaponSlot.transform.GetChild(0).SetParent(weaponPrefabContainer.transform);
        }
    }

    /// <summary>
    /// Equips pet idx, where -1 means no pet: list frames are cleared and the no-pet card is
    /// selected. "selectpet" carries the raw index, so no pet is sent as "-1".
    /// </summary>
    public void SelectPet(int idx)
    {
        currentPetPreview = idx;

        Debug.Log("Pet " + idx);
        GameControl.myUserData.equippedPet = idx;
        for (int i = 0; i < tabButtons[3].contentList.Count; i++)
        {
            Debug.Log("pet ke-" + i + " " + (i == idx));
            tabButtons[3].contentList[i].ToggleSelected(i == idx);
        }

        if (idx > -1)
        {
            btnNoPet.ToggleSelected(false);
        }
        else {
            RemoveHighlightCard(tabButtons[3].contentList);
            btnNoPet.ToggleSelected(true);
            btnNoPet.selectedFrame.SetActive(true);
        }

        GameControl.client.Send("selectpet", GameControl.myUserData.equippedPet .ToString());

        if (detailPnl.gameObject.activeSelf)
        {
            detailPnl.RefreshButtonAction();
        }
    }

    /// <summary>
    /// Same flag check as for weapon skins; the detail panel's buttons refresh even when the skin
    /// is locked.
    /// </summary>
    public void SendChangePetSkin(int petIdx, int skinIdx)
    {
        if (GameControl.myUserData.pets[petIdx].skins[skinIdx])
        {
            GameControl.myUserData.pets[petIdx].equippedSkin = skinIdx;
            GameControl.client.Send("selectpetskin", petIdx + "," + skinIdx);
        }

        if (detailPnl.gameObject.activeSelf)
        {
            detailPnl.RefreshButtonAction();
        }
    }

    /// <summary>
    /// Re-marks the pet cards, or the no-pet card when equippedPet is -1.
    /// </summary>
    public void SelectPet()
    {
        if (GameControl.myUserData.equippedPet == -1)
            btnNoPet.ToggleSelected(true);
        else 
        {
            for (int i = 0; i < tabButtons[3].contentList.Count; i++)
            {
                tabButtons[3].contentList[i].ToggleSelected(i == GameControl.myUserData.equippedPet);
            }
        }
    }

    /// <summary>
    /// Shows the pet for currentPetPreview, hiding every other pet model. The poof plays at the pet
    /// container's origin when a pet appears or one was visible before, so removing a pet also
    /// puffs. A currentPetPreview of -2 falls back to equippedPet. A value of -1 leaves all pets
    /// hidden and sets selectedPet to null.
    /// </summary>
    public void RefreshPet()
    {
        bool activate = false;

        foreach (GameObject g in ResourceManager._current.petPrefabs.Values)
            if (g.activeSelf)
                activate = true;

        foreach (GameObject g in ResourceManager._current.petPrefabs.Values)
            g.SetActive (false);

        currentPetPreview = currentPetPreview < -1 ? GameControl.myUserData.equippedPet : currentPetPreview;
        if (currentPetPreview == -1)
        {
            selectedPet = null;
        }
        else
        {
            Pet pf = PetList.petData.pets [currentPetPreview];
            Item pfItem = GameControl.myUserData.pets [currentPetPreview];

            PetSkin skn = pf.petSkins [pfItem.equippedSkin];
            string name = pf.id + (skn.id == "0" ? "" : "_" + skn.id);

            activate = true;

            selectedPet = ResourceManager._current.petPrefabs [name];
            selectedPet.SetActive (true);
        }
        if(activate)
            SetAndPlayPoofFx (Vector3.zero, petPreviewContainer.gameObject);

    }
    /// <summary>
    /// Does nothing if no pet is previewed. Otherwise it unequips the pet locally and over the
    /// network through SelectPet(-1), clears the model and refreshes stats. It also hides the equip
    /// button and disables the detail button.
    /// </summary>
    public void RemovePet()
    {
        if (currentPetPreview == -1)
            return;

        currentPetPreview = GameControl.myUserData.equippedPet = -1;

        SelectPet (currentPetPreview);
        RefreshPet();
        RefreshStatusPreview();
        equipButton.gameObject.SetActive(false);
        detailBtn.interactable = false;
    }

    public void SelectEmoji(int idx)
    {
        GameControl.myUserData.equippedEmoji = idx;
        GameControl.client.Send("selectemoji", GameControl.myUserData.equippedEmoji.ToString());

        for (int i = 0; i < tabButtons[4].contentList.Count; i++)
            tabButtons[4].contentList[i].ToggleSelected(i == idx);
    }

    /// <summary>
    /// Swaps the preview to robo selection in its equipped skin, resetting the container's rotation
    /// and showing only that model. The poof plays only when the model really changes. The saved
    /// skin colours are painted on, the skin's accessory is added if any, and the equipped weapon
    /// is moved onto the new dummy. dummy must be reassigned before WeaponPlacement, which reads
    /// it.
    /// </summary>
    public void ChangeCharacterPreview(int selection)
    {
        Robo currentRobo = RoboList.roboData.robos[selection];
        Item rInfo = GameControl.myUserData.robos[selection];

        RoboSkin skin = currentRobo.roboSkins[rInfo.equippedSkin];
        string name = currentRobo.code + (skin.id == "0" ? "" : "_"+skin.id);

        roboPreviewContainer.transform.localEulerAngles = Vector3.zero;
        foreach (GameObject g in ResourceManager._current.roboDummy.Values)
            g.SetActive(false);

        ResourceManager._current.roboDummy[name].SetActive(true);

        if (dummy != ResourceManager._current.roboDummy[name])
        {        
            SetAndPlayPoofFx(Vector3.zero, roboPreviewContainer);
        }
        dummy = ResourceManager._current.roboDummy[name];
        SetSelectedDummyColor(dummy, selection);

        if (skin.acc != null)
        {
            GameControl._current.ChangeAcc(dummy, skin.acc);
        }
        
        WeaponPlacement(GameControl.myUserData.equippedWeapon);
        SetCurrentColor();
    }

    /// <summary>
    /// Paints the saved colours of that robo's equipped skin: color1 and color2 on child 0, color3
    /// on child 1. The parameter hides the dummy field here.
    /// </summary>
    public void SetSelectedDummyColor(GameObject dummy, int selection){
        Color tempColor;

        tempColor = GameControl.myUserData.robos[selection].skins[GameControl.myUserData.robos[selection].equippedSkin].color1;
        dummy.transform.GetChild(0).GetComponent<SkinnedMeshRenderer>().material.SetColor("_Color1", tempColor);
        tempColor = GameControl.myUserData.robos[selection].skins[GameControl.myUserData.robos[selection].equippedSkin].color2;
        dummy.transform.GetChild(0).GetComponent<SkinnedMeshRenderer>().material.SetColor("_Color2", tempColor);
        tempColor = GameControl.myUserData.robos[selection].skins[GameControl.myUserData.robos[selection].equippedSkin].color3;
        dummy.transform.GetChild(1).GetComponent<SkinnedMeshRenderer>().material.SetColor("_Color1", tempColor);
    }

    /// <summary>
    /// Skipped while the detail panel is open. Otherwise the effect is moved under parent at local
    /// pos, and its particles and sound play.
    /// </summary>
    public void SetAndPlayPoofFx(Vector3 pos, GameObject parent)
    {
        if (characterDetailPanel.activeSelf)
            return;
        
        poofFx.transform.SetParent (parent.transform);
        poofFx.transform.localPosition = pos;
        poofFx.Play ();
        poofFx.GetComponent<AudioSource>().Play();
    }

    /// <summary>
    /// Brings robo, pet and weapon previews back to the equipped items; the robo call does nothing
    /// when that robo is already previewed.
    /// </summary>
    public void ResetPreview()
    {
        ShowCharacterPreview(GameControl.myUserData.equippedCharacter);
        ShowPetPreview(GameControl.myUserData.equippedPet);
        ShowWeaponPreview(GameControl.myUserData.equippedWeapon);
    }

    public void ShowCharacterPreview(int characterIdx)
    {        
        if (characterIdx == currentPreview) return;       

        currentPreview = characterIdx;
        ChangeCharacterPreview(currentPreview);
    }

    /// <summary>
    /// Shows only the preview model of weapon idx. The dummy takes it in hand and plays the change
    /// animation only while the detail panel is closed.
    /// </summary>
    public void ShowWeaponPreview(int idx)
    {
        currentWeaponPreview = idx;
        
        Weapon weapon = WeaponList.weaponData.weapons[idx];
        Item wItem = GameControl.myUserData.weapons[idx];

        WeaponSkin skin = weapon.weaponSkins[wItem.equippedSkin];
        string name = weapon.id + (skin.id == "0" ? "" : "_"+skin.id);

        foreach (GameObject go in ResourceManager._current.weaponPreviewPrefabs.Values)
            go.SetActive(false);

        ResourceManager._current.weaponPreviewPrefabs[name].SetActive(true);
        if (!detailPnl.gameObject.activeSelf)
        {
            WeaponPlacement(currentWeaponPreview);
            PlayWeaponChangedAnim();
        }

    }

    /// <summary>
    /// Records idx; for -1 it returns without touching the pet models. Otherwise the poof plays
    /// when the model differs from selectedPet. Then only that model is shown, with the container's
    /// rotation reset, and it is remembered.
    /// </summary>
    public void ShowPetPreview(int idx)
    {
        currentPetPreview = idx;
        if (idx == -1)
            return;
        
        Pet pf = PetList.petData.pets[idx];
        Item pfItem = GameControl.myUserData.pets[idx];

        PetSkin skn = pf.petSkins[pfItem.equippedSkin];
        string name = pf.id + (skn.id == "0" ? "" : "_"+skn.id);

        if (selectedPet != ResourceManager._current.petPrefabs[name])
        {            
            SetAndPlayPoofFx(Vector3.zero, petPreviewContainer);
        }

        foreach (GameObject g in ResourceManager._current.petPrefabs.Values)
            g.SetActive(false);

        petPreviewContainer.transform.localEulerAngles = Vector3.zero;
        ResourceManager._current.petPrefabs[name].SetActive(true);
        selectedPet = ResourceManager._current.petPrefabs[name];
    }

    /// <summary>
    /// Card type 0 is robo, 1 weapon, 2 pet; emote cards (3) change no preview.
    /// </summary>
    public void ShowItemPreview(int type, int index)
    {
        switch (type)
        {
            case 0: ShowCharacterPreview(index); break;
            case 1: ShowWeaponPreview(index); break;
            case 2: ShowPetPreview(index); break;
        }
    }

    /// <summary>
    /// Fires isSpawned on each model under the robo container, stopping at the first one already in
    /// "exit".
    /// </summary>
    public void PlayLobbyAnimation()
    {
        foreach(Transform tr in roboPreviewContainer.transform){
            Animator animLobby = tr.GetComponent<Animator>();
            if(animLobby.GetCurrentAnimatorStateInfo(0).IsName("exit"))
                return;
            animLobby.SetTrigger("isSpawned");
        }
    }

    /// <summary>
    /// Fires colorChange on each child of container; the first child already in ColorChange ends
    /// the loop.
    /// </summary>
    public void PlayColorChangedAnim(Transform container)
    {
        foreach (Transform tr in container.transform)
        {
            Animator colorAnim = tr.GetComponent<Animator>();
            if (colorAnim.GetCurrentAnimatorStateInfo(0).IsName("ColorChange"))
                return;
            colorAnim.SetTrigger("colorChange");
        }
    }

    /// <summary>
    /// A tap on the preview. The first call after a drag only clears isDragged. Otherwise the dummy
    /// plays "action" and its accessory animates if it has one. With the detail panel open on the
    /// pet tab, the pet also plays "pose".
    /// </summary>
    public void PlayActionAnim()
    {
        if (isDragged)
        {
            isDragged = false;
            return;
        }
        Animator anim = dummy.GetComponent<Animator>();
        anim.SetTrigger("action");

        if (dummy.GetComponent<DummyControl>().acc != null) {
            dummy.GetComponent<DummyControl>().acc.AccAnim();
        }


        if (detailPnl.gameObject.activeSelf && currentTab == 3) {
            Animator animPet = selectedPet.GetComponent<PetController>().anim;
            animPet.SetTrigger("pose");
        }
    }

    #region Load Varible Items
    public void LoadLastCharacter() {
        // Reapplies the equipped robo after 0.1 seconds.
        LeanTween.delayedCall(0.1f, () => {
            SetSelected(GameControl.myUserData.equippedCharacter);
        });       
    }

    public void LoadLastWeapon() {
        // After 0.1 seconds, re-marks the weapon cards and shows the equipped weapon.
        LeanTween.delayedCall (0.1f, () => {
            SelectWeapon ();
            ShowWeaponPreview (GameControl.myUserData.equippedWeapon);
        });
    }

    public void LoadLastPet()
    {
        // After 0.1 seconds, re-marks the pet cards and shows the equipped pet.
        LeanTween.delayedCall (0.1f, () => {
            SelectPet ();
            ShowPetPreview (GameControl.myUserData.equippedPet);
        });       
    }

    /// <summary>
    /// Makes sure the tab for this card type has cards, then fills them. The count comes from
    /// GameControl. Robo cards use charCardTemplate and every other type uses weaponCardTemplate.
    /// New cards go under the tab's content at unit scale and start inactive, and the list is only
    /// extended when it holds fewer than needed.
    /// </summary>
    public void PopulateCardPool(int type){
        int index = type == 0 ? 0 : type+1;

        childNeeded = GameControl._current.GetItemCollectionCount (type);

        GameObject cardTemplate = type == 0 ? charCardTemplate : weaponCardTemplate;

        if (tabButtons [index].contentList.Count < childNeeded) {
            for (int i = 0; i < childNeeded; i++) {
                GameObject go = Instantiate (cardTemplate);
                go.transform.SetParent (tabButtons [index].content);
                go.transform.localScale = Vector3.one;
                go.SetActive (false);
                tabButtons [index].contentList.Add (go.GetComponent<InventoryCard> ());
            }                   
        }

        PopulateCardList(type, childNeeded);
    }

    /// <summary>
    /// Does nothing for an empty list. Otherwise it gives the first count cards their type and
    /// position, then highlights this tab's previewed item, whose index must be below the list
    /// size.
    /// </summary>
    public void PopulateCardList(int type, int count)
    {
        int index = type == 0 ? 0 : type+1;

        if (tabButtons [index].contentList.Count == 0)
            return;
        float height = tabButtons [index].contentList [0].GetComponent<RectTransform> ().rect.height;

        int rowCount = count / 3 + 1;

        for (int i = 0; i < count; i++) {
            tabButtons [index].contentList [i].Init (type, i);             
        }

        // The tab picks which preview index to highlight; a pet index of -1 leaves it at -1.
        int highlighted = -1;
        if (index == 0) highlighted = currentPreview;
        if (index == 2) highlighted = currentWeaponPreview;
        if (index == 3) highlighted = currentPetPreview;
        if (index == 4) highlighted = currentEmotePreview;

        if (highlighted >= 0)
        {            
            HighlightCard(tabButtons[index].contentList[highlighted]);
        }
        else if(index == 3){
            RemovePet();
            RefreshStatusPreview();
        }
    }
    #endregion
    #endregion

    #region OnButtonListener
    public void OnTabButtonClicked(int index)
    {
        // Button overload; it always resets the preview.
        OnTabButtonClicked(index, true);
    }

    /// <summary>
    /// Switches tab. With isReset, the preview first returns to the equipped items. Leaving the
    /// colour tab (1) saves colours before currentTab changes. Tab 1 has no cards and hides the
    /// action buttons. Other tabs map back to a card type (tab 3 to type 2) and fill their cards.
    /// Input is blocked for 0.5 seconds afterwards.
    /// </summary>
    public void OnTabButtonClicked(int index, bool isReset)
    {     
        if(isReset)
            ResetPreview();
        if(currentTab == 1)
            SaveColorChange();

        currentTab = index;
        CameraPosSelection(index == 0 ? 0 : index-1);
        roboPreviewContainer.SetActive(true);
        petPreviewContainer.SetActive(true);

        for (int i = 0; i < tabButtons.Length; i++)
        {
            if (i == index)
                tabButtons[i].ToggleActive(true);
            else
                tabButtons[i].ToggleActive(false);
        }         

        if (index == 1)
        {
            HideActionButton();
        }
        else
        {
            PopulateCardPool(index == 0 ? 0 : index-1);
        }
        GameControl._current.EnableBlockEverything(0.5f);
    }

    /// <summary>
    /// Only changes which colour tab appears active.
    /// </summary>
    public void OnColorTabButtonClicked(int index)
    {
        Debug.Log("Color Tab clicked " + index);
        for(int i=0;i<colorTabButtons.Length;i++){
            colorTabButtons[i].ToggleActive (false);
        }         
        colorTabButtons[index].ToggleActive (true);
    }

    public void OnContentScrollValueChanged()
    {
        
    }

    public void SetScrollRectPosition()
    {
    }

    /// <summary>
    /// Hides pnlChar, shows the detail panel and moves the camera for the card type. The robo
    /// preview stays visible only for robo cards before DetailPanel takes over.
    /// </summary>
    public void OpenDetail(InventoryCard card)
    {
        Debug.Log ("open detail " + card.type);
        GameControl._current.pnlChar.SetActive (false);
        characterDetailPanel.SetActive (true);
        CameraPosDetail (card.type);
        roboPreviewContainer.SetActive (card.type == 0);



        detailPnl.OpenDetail (card);
    }

    /// <summary>
    /// Sends the dummy's colours when they differ from the equipped skin's saved ones. The message
    /// holds three comma-separated fields, each "default" or "r;g;b;" with two decimals in
    /// invariant culture. Example: base (0.2, 0.46, 1), default secondary and hair (0.4, 0.3, 0.2)
    /// give "0.20;0.46;1.00;,default,0.40;0.30;0.20;".
    /// </summary>
    public void SaveColorChange()
    {
        Color c1, c2, c3;

        c1 = dummy.transform.GetChild(0).GetComponent<SkinnedMeshRenderer>().material.GetColor("_Color1");
        c2 = dummy.transform.GetChild(0).GetComponent<SkinnedMeshRenderer>().material.GetColor("_Color2");
        c3 = dummy.transform.GetChild(1).GetComponent<SkinnedMeshRenderer>().material.GetColor("_Color1");


        // Only the equipped fighter's dummy, in its equipped skin, holds colours to save; another
        // fighter previewed from its card or browsed in the detail does not.
        int eq = GameControl.myUserData.equippedCharacter;
        RoboSkin eqSkin = RoboList.roboData.robos[eq].roboSkins[GameControl.myUserData.robos[eq].equippedSkin];
        if (dummy != ResourceManager._current.roboDummy[RoboList.roboData.robos[eq].code + (eqSkin.id == "0" ? "" : "_" + eqSkin.id)]) return;

        // All three match the saved skin colours, so nothing is stored or sent.
        if(GameControl.myUserData.robos[GameControl.myUserData.equippedCharacter].skins[GameControl.myUserData.robos[GameControl.myUserData.equippedCharacter].equippedSkin].color1 == c1 &&
            GameControl.myUserData.robos[GameControl.myUserData.equippedCharacter].skins[GameControl.myUserData.robos[GameControl.myUserData.equippedCharacter].equippedSkin].color2 == c2 &&
            GameControl.myUserData.robos[GameControl.myUserData.equippedCharacter].skins[GameControl.myUserData.robos[GameControl.myUserData.equippedCharacter].equippedSkin].color3 == c3) return;        

        string message = "";

        if (c1 == dummy.GetComponent<DummyControl>().defaultColor1)
        {
            message += ("default,");
        }
        else
        {
            message += (c1.r.ToString("F2", CultureInfo.InvariantCulture) + ";" + c1.g.ToString("F2", CultureInfo.InvariantCulture) + ";" + c1.b.ToString("F2", CultureInfo.InvariantCulture) + ";,");
        }
        if (c2 == dummy.GetComponent<DummyControl>().defaultColor2)
        {
            message += ("default,");
        }
        else
        {
            message += (c2.r.ToString("F2", CultureInfo.InvariantCulture) + ";" + c2.g.ToString("F2", CultureInfo.InvariantCulture) + ";" + c2.b.ToString("F2", CultureInfo.InvariantCulture) + ";,");
        }
        if (c3 == dummy.GetComponent<DummyControl>().defaultColor3)
        {
            message += ("default");
        }
        else
        {
            message += (c3.r.ToString("F2", CultureInfo.InvariantCulture) + ";" + c3.g.ToString("F2", CultureInfo.InvariantCulture) + ";" + c3.b.ToString("F2", CultureInfo.InvariantCulture) + ";");
        }
        Debug.Log ("ganti warna");
        // Local user data takes the new colours before the message goes out.
        GameControl.myUserData.robos[GameControl.myUserData.equippedCharacter].skins[GameControl.myUserData.robos[GameControl.myUserData.equippedCharacter].equippedSkin].color1 = c1;
        GameControl.myUserData.robos[GameControl.myUserData.equippedCharacter].skins[GameControl.myUserData.robos[GameControl.myUserData.equippedCharacter].equippedSkin].color2 = c2;
        GameControl.myUserData.robos[GameControl.myUserData.equippedCharacter].skins[GameControl.myUserData.robos[GameControl.myUserData.equippedCharacter].equippedSkin].color3 = c3;

        GameControl.client.Send("colorchange", message);
    }

    /// <summary>
    /// Marks card as chosen in its tab and previews it. The tab's frames are cleared, and a pet
    /// card (type 2) also clears the no-pet frame. RefreshFrontInfos ends with a plain
    /// RefreshStatusPreview, so the card version must run after it to keep the diffs.
    /// </summary>
    public void HighlightCard(InventoryCard card)
    {
        List<InventoryCard> cards = tabButtons[card.type == 0 ? card.type:card.type+1].contentList;

        for (int i = 0; i < cards.Count; i++)
        {
            if (cards[i] != this)
                cards[i].selectedFrame.SetActive(false);
        }
        if(card.type+1 == 3)
            btnNoPet.selectedFrame.SetActive(false);

        card.selectedFrame.SetActive(true);

        RefreshFrontInfos(card);
        ShowItemPreview(card.type, card.index);
        RefreshStatusPreview(card);
    }

    public void RemoveHighlightCard(List<InventoryCard> contents)
    {
        for (int i = 0; i < contents.Count; i++)
        {
            contents[i].selectedFrame.SetActive(false);
        }
    }

    /// <summary>
    /// An owned card gets an equip action for its type, which also refreshes the front info; an
    /// owned card of any other type gets null. An unowned card opens the shop and tears down the
    /// preview. It also resets the shop's back button so that it returns here through
    /// OpenCharSelectFromShop.
    /// </summary>
    public UnityAction GetButtonCallback(InventoryCard card)
    {
        if (card.isOwned)
        {
            Debug.Log(card.type +" "+card.index);

            switch (card.type)
            {
                case 0:
                    return delegate {
                        SelectCharacter(card.index);
                        RefreshFrontInfos(card);
                    };
                case 1:
                    return delegate {
                        SelectWeapon(card.index);
                        RefreshFrontInfos(card);
                    };
                case 2:
                    return delegate {
                        SelectPet(card.index);
                        RefreshFrontInfos(card);
                    };
                case 3:
                    return delegate {
                        SelectEmoji(card.index);
                        RefreshFrontInfos(card);
                    };
            }
        }
        else
        {
            return delegate {
                GameControl._current.shopControl.ui.OpenNinjaShop();
                RemoveDummyPreview();
                GameControl._current.pnlNinjaShop.GetComponent<BackOperation>().actions.RemoveAllListeners();
                GameControl._current.pnlNinjaShop.GetComponent<BackOperation>().actions.AddListener(_current.OpenCharSelectFromShop);
                Debug.Log ("LISTENER : " + GameControl._current.pnlNinjaShop.GetComponent<BackOperation>().actions.GetPersistentEventCount());
            };
        }

        return null;
    }

    /// <summary>
    /// Sets up the buttons under the card list for card. Emote cards hide the fragment bar and
    /// detail button. Other cards get a detail button bound to this card and, when not owned, a bar
    /// of shards over price.
    /// </summary>
    public void RefreshFrontInfos(InventoryCard card)
    {
        if (card.type == 3)
        {
            fragmentBar.SetActive (false);
            detailBtn.gameObject.SetActive (false);
        }
        else
        {
            detailBtn.gameObject.SetActive (true);
            detailBtn.interactable = true;
            detailBtn.onClick.RemoveAllListeners ();
            detailBtn.onClick.AddListener (delegate {
                OpenDetail (card);
            });

            fragmentBar.SetActive (!card.isOwned);
            // The price string is parsed as an int. A non-numeric price throws, and "0" gives an
            // infinite fill.
            fragmentProgressBar.GetComponent<Image> ().fillAmount = (float)GameControl._current.GetItemShardCount (card.type, card.index) / int.Parse (GameControl._current.GetItemPrice (card.type, card.index));
            fragmentAmt.text = GameControl._current.GetItemShardCount (card.type, card.index) + "/" + GameControl._current.GetItemPrice (card.type, card.index);
        }
        
        // The equip button shows only for owned cards and its listener is replaced each time. It
        // reads "Equipped" and is disabled when the card's index is already equipped.
        equipButton.gameObject.SetActive (card.isOwned);
        equipButton.onClick.RemoveAllListeners ();
        equipButton.onClick.AddListener (GetButtonCallback (card));

        equipButton.interactable = !(card.index == GameControl._current.GetItemEquipped (card.type));

        equipBtnText.text = (card.index != GameControl._current.GetItemEquipped (card.type) ? "Equip" : "Equipped");
        RefreshStatusPreview ();
    }

    /// <summary>
    /// Used by the colour tab, which has no cards to act on.
    /// </summary>
    public void HideActionButton()
    {
        detailBtn.gameObject.SetActive(false);
        equipButton.gameObject.SetActive(false);
    }
    #endregion


}
