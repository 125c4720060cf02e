using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class BackOperation : MonoBehaviour {

	/// <summary>
	/// Actions that run when the back action fires.
	/// </summary>
	public UnityEvent actions;

	public Vector3 chatPanelPos;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
