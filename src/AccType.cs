/*
 * Shared game-wide enums and small contracts: AccType body positions, ad kinds, buffs and debuffs,
 * character actions, chat tabs, item kinds, skill and weapon kinds, Tembok settings, user status
 * and UI animation options. It also holds CharacterProgress, a per-character record, along with
 * constant id strings for Play Games and two interfaces for driving attacks. The enums carry no
 * behaviour and give other code a common vocabulary. Members marked with XmlEnum fix the text used
 * when XmlSerializer reads or writes them.
 */
using System;
using System.Collections.Generic;
using GoogleMobileAds.Api;
using SimpleJSON;
using TMPro;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Purchasing;
using UnityEngine.UI;

public enum AccType
{
    head,
    spine,
    leftHand,
    rightHand
}
public enum AdType
{
    respawn,
    reward,
    interstitial
}
public enum BuffType
{
    none,
    maxHpUp,
    hpRegen,
    lifesteal,
    healOnKill,
    speedUp,
    damageUp,
    shield,
    bladefury,
    heal
}
public enum CharAction
{
    attack,
    skillChar,
    skillWeapon,
    dash
}
/// <summary>
/// A plain data record extending Item; the counters have no checks, so callers decide when and how
/// they change.
/// </summary>
public class CharacterProgress : Item
{
    public int playCount;
    public int highscore;
    public int highestKill;
    public int lastScore;
    public int lastKill;

    /// <summary>
    /// Skins are keyed by an int. The field has no initialiser, so it stays null until something
    /// assigns a dictionary.
    /// </summary>
    public Dictionary<int, Skin> skins;
}
enum ChatTab
{
    global,
    lobby,
    room,
    privat
}
public enum ColorValues
{
    R, G, B, A, Hue, Saturation, Value
}
public enum DebuffType
{
    none,
    stun,
    slow,
    poison,
    burn
}
/// <summary>
/// Compile-time string constants let call sites refer to the leaderboard and achievement by name,
/// keeping each literal in one place.
/// </summary>
public static class GPGSIds
{
    public const string leaderboard_top_high_score = "YOUR_LEADERBOARD_ID";
    public const string achievement_expert_chunin = "YOUR_ACHIEVEMENT_ID";
}
public enum GameState
{
    MAINMENU, BATTLE
}
public interface IAttackController
{
    void Attack(AttackInputData info);
    /// <summary>
    /// The defaults (interval 0.15f, duration -1) come from the interface declaration, so they
    /// apply whenever the call goes through an IAttackController reference.
    /// </summary>
    void ToggleAttack(AttackInputData info, float interval = 0.15f, float duration = -1);
}
public interface ISpecialAttack
{
    /// <summary>
    /// Execute takes a RoboControl, a direction and a power value. FillGauge takes nothing, so any
    /// gauge state must live in the implementer.
    /// </summary>
    void Execute(RoboControl player, Vector2 dir, float power);
    void FillGauge();
}
public enum ImageAnimationType
{
    none,
    fadein,
    openingwindow,
    sizechange,
    move,
    shake
}
public enum ItemType
{
    character,
    weapon,
    pet,
    avatar,
    emoji
}
public enum KillLogType
{
    kill, streak, chat
}
public enum MovementDest
{
    up, down, left, right
}
public enum NotificationType
{
    wiggle,
    blink,
}
public enum PowerUpType
{
    split,
    big,
    health,
    speed,
    point
}
[Serializable]
public enum ServerConnectionType
{
    Local,
    Test,
    Production
}
public enum SizeChangeType
{
    both, onlyX, onlyY
}
/// <summary>
/// XmlEnum sets the text XmlSerializer writes and reads for each member. Changing a string breaks
/// reading data that was written with the old one.
/// </summary>
public enum SkillSubType
{
    [System.Xml.Serialization.XmlEnum("")] none,
    [System.Xml.Serialization.XmlEnum("pierce")] pierce,
    [System.Xml.Serialization.XmlEnum("spread")] spread,
    [System.Xml.Serialization.XmlEnum("burst")] burst
}
public enum SkillType
{
    [System.Xml.Serialization.XmlEnum("melee")] melee,
    [System.Xml.Serialization.XmlEnum("dashattack")] dashattack,
    [System.Xml.Serialization.XmlEnum("jumpattack")] jumpattack,
    [System.Xml.Serialization.XmlEnum("range")] range,
    [System.Xml.Serialization.XmlEnum("bomb")] bomb,
    [System.Xml.Serialization.XmlEnum("boomerang")] boomerang,
    [System.Xml.Serialization.XmlEnum("area")] area,
    [System.Xml.Serialization.XmlEnum("areaheal")] areaheal,
}
public enum StopwatchType
{
    localTime,
    serverTime,
}
public enum TargetingType
{
    line, circle, sweep, bomb
}
public enum TembokBates
{
    [System.Xml.Serialization.XmlEnum("")] none,
    [System.Xml.Serialization.XmlEnum("atas")] atas,
    [System.Xml.Serialization.XmlEnum("bawah")] bawah,
    [System.Xml.Serialization.XmlEnum("kiri")] kiri,
    [System.Xml.Serialization.XmlEnum("kanan")] kanan,
    [System.Xml.Serialization.XmlEnum("passThrough")] passThrough,
}
public enum TembokType
{
    mesh,
    collider,
    gridMesh,
    gridCollider,
    gridBush
}
/// <summary>
/// Explicit values pin each member to its integer, so reordering the members still leaves online 0,
/// inbattle 1, offline 2 and teaming 3.
/// </summary>
public enum UserStatus
{
    online = 0,
    inbattle = 1,
    offline = 2,
    teaming = 3
}
public enum WeaponType
{
    [System.Xml.Serialization.XmlEnum("shuriken")] shuriken,
    [System.Xml.Serialization.XmlEnum("melee")] melee,
    [System.Xml.Serialization.XmlEnum("bomb")] bomb,
    [System.Xml.Serialization.XmlEnum("special")] special
}
public enum WindowOpeningType
{
    onlyX, onlyY, XYtogether, XthenY, YthenX
}
