using UnityEngine;

/// <summary>
/// Poses of a weapon model: held in a hand slot, or shown alone in the item detail. An animation
/// event (ChangeParent) moves it for a while to a second holder and back to its slot.
/// </summary>
public class WeaponPositioning : MonoBehaviour
{
    public AltAnimator weaponSkill;
    public AltAnimator buffState;

    public Vector3 handPosition, handRotation;
    public Vector3 previewPosition, previewRotation;
    public Transform secondParent;
    Transform slot;

    public void InitWeaponPos()
    {
        transform.localPosition = handPosition;
        transform.localEulerAngles = handRotation;
        transform.localScale = Vector3.one;
    }

    public void InitWeaponPosPreview()
    {
        transform.localPosition = previewPosition;
        transform.localEulerAngles = previewRotation;
        transform.localScale = Vector3.one;
    }

    /// <summary>
    /// Takes the holder the weapon now hangs on as its slot, the one ChangeParent(0) returns to.
    /// </summary>
    public void ReInitParent()
    {
        slot = transform.parent;
    }

    public void ChangeParent(int isOn)
    {
        transform.SetParent(isOn == 1 ? secondParent : slot, false);
    }
}
