/*
 * Timed buff record whose constructor casts an int to BuffType and stamps Time.time as the start.
 */
using System;
using UnityEngine;

[Serializable]
public class Buff {
	public BuffType type;
	public float dur;
	public float startTime;

	public Buff(int tipe, float dur) {
		type = (BuffType)tipe;
		this.dur = dur;
		this.startTime = Time.time;
	}
}
