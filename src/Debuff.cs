/*
 * Timed debuff record whose constructor casts an int to DebuffType and stores Time.time as the
 * start.
 */
using System;
using UnityEngine;

[Serializable]
public class Debuff {
	public DebuffType type;
	public float dur;
	public float startTime;

	public Debuff(int tipe, float dur) {
		type = (DebuffType)tipe;
		this.dur = dur;
		this.startTime = Time.time;
	}
}
