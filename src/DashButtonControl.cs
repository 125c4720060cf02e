/*
 * Sends a dash request for the local robot when the assigned button is clicked.
 */
using UnityEngine;
using UnityEngine.UI;

public class DashButtonControl : MonoBehaviour {

	public Button button;
	public Image cooldownImg;

	// Use this for initialization
	void Start () {
		button.onClick.AddListener (() => {
			StartDash ();
		});
	}
	
	public void StartDash(){
		BattleController._current.myRobo.SendDash ();
	}
}
