/*
 * Drives a character preview model. The color properties read and write shader colors on the
 * materials of its first two child skinned meshes, and the default fields keep a snapshot of them.
 * A self-rescheduling LeanTween call fires a blink trigger while the model is enabled. The
 * remaining methods pass a weapon-preview toggle and pose clips on to other objects.
 */
using System;
using UnityEngine;

public class DummyControl : MonoBehaviour {

    /// <summary>
    /// Child 0 holds _Color1 and _Color2, and child 1 holds its own _Color1, which color3 exposes,
    /// so the child order in the hierarchy must match these indices.
    /// </summary>
    public Color color1
    {
        get { return transform.GetChild(0).GetComponent<SkinnedMeshRenderer>().material.GetColor("_Color1"); }
        set { transform.GetChild(0).GetComponent<SkinnedMeshRenderer>().material.SetColor("_Color1", value); }
    }
    public Color color2
    {
        get { return transform.GetChild(0).GetComponent<SkinnedMeshRenderer>().material.GetColor("_Color2"); }
        set { transform.GetChild(0).GetComponent<SkinnedMeshRenderer>().material.SetColor("_Color2", value); }
    }
    public Color color3
    {
        get { return transform.GetChild(1).GetComponent<SkinnedMeshRenderer>().material.GetColor("_Color1"); }
        set { transform.GetChild(1).GetComponent<SkinnedMeshRenderer>().material.SetColor("_Color1", value); }
    }

    public Color defaultColor1;
    public Color defaultColor2;
    public Color defaultColor3;

    public AnimatorOverrideController baseAnimator;
    public Transform weaponSlot;
    public Transform mWeaponSlot;

    [Header("Body Parts")]
    public Transform head;
    public Transform spine;
    public Transform leftHand;
    public Transform rightHand;
    public AccessoryControl acc;
    [Header("base pose pas liat detail")]
    public System.Collections.Generic.List<AltAnimator> anims;

    /// <summary>
    /// Copies the colors as they are at this call into the default fields, using the same children
    /// and shader names as the properties above.
    /// </summary>
    public void RefreshDefaultColor()
    {
        defaultColor1 = transform.GetChild(0).GetComponent<SkinnedMeshRenderer>().material.GetColor("_Color1");
        defaultColor2 = transform.GetChild(0).GetComponent<SkinnedMeshRenderer>().material.GetColor("_Color2");
        defaultColor3 = transform.GetChild(1).GetComponent<SkinnedMeshRenderer>().material.GetColor("_Color1");
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    int blinkId;

    public void BlinkingAnimation()
    {
        // The integer overload of Range excludes its upper bound, so each gap is 2 to 5 whole
        // seconds.
        int delay = UnityEngine.Random.Range(2, 6);
        var anim = GetComponent<Animator>();
        // The callback schedules the next blink itself, so one call keeps blinking at random gaps
        // until the animator is gone or the dummy is disabled.
        blinkId = LeanTween.delayedCall(delay, () => { 
            if (anim == null)
            {
                // prevent errors when user exited slot
                return;
            }
            anim.SetTrigger("blink");
            BlinkingAnimation();
            }).id;

    }

    /// <summary>
    /// Every enable starts the blink loop; a disable stops it.
    /// </summary>
    private void OnEnable()
    {
        BlinkingAnimation();
    }

    private void OnDisable()
    {
        LeanTween.cancel(blinkId);
    }

    /// <summary>
    /// Builds the preview prefab key from the weapon code plus the equipped skin id. Skin "0" adds
    /// nothing, while skin "3" on code "W" gives "W_3". isOn is passed through unchanged.
    /// </summary>
    public void ChangeParent(int isOn)
    {
        var data = WeaponList.weaponData.weapons[CharacterSelectControl._current.currentWeaponPreview];
        var item = GameControl.myUserData.weapons[CharacterSelectControl._current.currentWeaponPreview];
        var skin = data.weaponSkins[item.equippedSkin];
        var id = skin.id == "0" ? string.Empty : "_" + skin.id;
        var weaponCode = WeaponList.GetCode(CharacterSelectControl._current.currentWeaponPreview) + id;
        ResourceManager._current.weaponPreviewPrefabs[weaponCode].GetComponent<WeaponPositioning>().ChangeParent(isOn);
    }

    /// <summary>
    /// For each entry in anims, the clip slot in baseAnimator named by that entry is replaced with
    /// the entry's clip.
    /// </summary>
    public void PosePreview()
    {
        foreach (var a in anims)
        {
            baseAnimator[a.name] = a.anim;
        }
    }
}
