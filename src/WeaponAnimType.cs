/*
 * Serializable data naming animation clips, grouped by a type string into battle and menu lists.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class AltAnimator{
    public string name;
    public AnimationClip anim;
}

[Serializable]
public class WeaponAnimType{
    public string type;
    public List<AltAnimator> battle;
    public List<AltAnimator> menu;
}
