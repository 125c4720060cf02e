using UnityEngine;

public class WeaponPositioning : MonoBehaviour
{
    public AltAnimator weaponSkill;
    public AltAnimator buffState;

    public void InitWeaponPos()
    {
    }

    public void InitWeaponPosPreview()
    {
    }

    public void ReInitParent()
    {
    }

    public void ChangeParent(int isOn)
    {
    }
}
