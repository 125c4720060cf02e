/*
 * Builds per-grid lookup tables from the loaded wall and bush lists, marking each wall entry's
 * grid as a wall. UpdateWallAndBush must run before either query, and an out-of-range index reads
 * as no wall or as bush id -1.
 */
using UnityEngine;

public static class WallAndBush {
	private static bool[] isWall;
	private static int[] bushDex;
	
	public static void UpdateWallAndBush() {
		isWall = new bool[GameControl.gridLengthX * GameControl.gridLengthZ];
		foreach(Tembok tembok in TembokList.tembokData.tembok) {
			isWall[tembok.grid] = true;
		}
		bushDex = new int[isWall.Length];
		for(int i = 0; i < bushDex.Length; i ++) {
			// -1 marks a cell with no bush, and a later bush on the same grid overwrites an
			// earlier one.
			bushDex[i] = -1;
		}
		foreach(Bush bush in BushList.bushData.bushes) {
			bushDex[bush.grid] = bush.id;
		}
	}

	public static bool IsWall(int gridIndex) {
		if(gridIndex >= 0 && gridIndex < isWall.Length) {
			return isWall[gridIndex];
		} else {
			return false;
		}
	}

	public static int GetBushIdAtGrid(int gridIndex) {
		if(gridIndex >= 0 && gridIndex < bushDex.Length) {
			return bushDex[gridIndex];
		} else {
			return -1;
		}
	}
}
