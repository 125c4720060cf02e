/*
 * Movement snapshot. The first constructor records a direction and speed multiplier as moving, and
 * the second records a stopped position; both store a timestamp.
 */
using UnityEngine;

public class MovementStat {
	public Vector2 dir;
	public Vector3 pos;
	public float spdMul;
	public bool isStop;
	public long timestamp;
	public MovementStat(Vector2 dir, float spdMul,long timestamp) {
		this.dir = dir;
		this.spdMul = spdMul;
		this.timestamp = timestamp;
		this.isStop = false;
	}
	public MovementStat(Vector3 pos, long timestamp) {
		this.pos = pos;
		this.timestamp = timestamp;
		this.isStop = true;
	}
}
