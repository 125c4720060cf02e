/*
 * Tracks active buffs by type, each with the id of a LeanTween timer. Adding a buff again cancels
 * its running timer and starts a new one, and the entry is removed when the timer ends.
 */
using System.Collections.Generic;
using UnityEngine;

public class StatusDisplayController : MonoBehaviour
{
    public Dictionary<DebuffType, int> debuffs;
    public Dictionary<BuffType, int> buffs = new Dictionary<BuffType, int>();
    List<int> ltIds;

    public void AddBuff(BuffType type, float duration)
    {
        if (buffs.ContainsKey(type))
        {
            LeanTween.cancel(buffs[type]);
        }
        // A value tween with an empty callback serves only as a timer lasting duration seconds.
        int ltId = LeanTween.value(gameObject, x => { }, duration, 0, duration).setOnComplete(()=> {
            buffs.Remove(type);
        }).id;
        buffs[type] = ltId;
        
    }
}
