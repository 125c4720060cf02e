/*
 * Result of one tile collision check: hit flag and pushed-out position.
 */
using UnityEngine;

public class CollisionStat {
	public bool isCollide;
	public Vector2 newpos = Vector2.zero;
}
