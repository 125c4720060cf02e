/*
 * Stage settings set in the inspector: two path strings and four integer bounds.
 */
using UnityEngine;

public class StageDetailControl : MonoBehaviour {
	public string tembokPath;
	public string BushPath;
	public int boundTop;
	public int boundBottom;
	public int boundLeft;
	public int boundRight;
	public StageDetailControl() {
	}
}
