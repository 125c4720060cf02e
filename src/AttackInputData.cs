using UnityEngine;

public class AttackInputData{
	public int index;
	public Vector2 dir;
	public float mag;
	public bool isAttack;
	public bool setDir;
	/// <summary>
	/// mag defaults to -1 and index to 0 when callers omit them.
	/// </summary>
	public AttackInputData(bool isAttack, Vector2 dir, float mag = -1, bool setDir = true, int index = 0){
		this.index = index;
		this.dir = dir;
		this.mag = mag;
		this.isAttack = isAttack;
		this.setDir = setDir;
	}
}
