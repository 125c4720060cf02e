/*
 * Shows kill, streak and chat lines in a log built from three pools of pre-made entries. Start
 * fills each pool with logLength copies of its template. ActivateTxt takes an entry, writes and
 * colors its two texts, and moves it under this object. The oldest entries go back to their pools
 * when the log is full or re-enabled. The last three children of this object are not entries, and
 * entries are kept before them.
 */
using UnityEngine;
using UnityEngine.UI;

public class LogTextManager : MonoBehaviour {

	public int logLength;

	public GameObject killTxt, streakTxt,chatTxt;

	Vector3 normalScale;

	void Start ()
	{
		normalScale = killTxt.transform.localScale;
		PopulatePool (logLength, killTxt);
		PopulatePool (logLength, streakTxt);
		PopulatePool (logLength, chatTxt);
	}

	/// <summary>
	/// Returns every log entry to its pool, leaving only the three fixed children.
	/// </summary>
	void OnEnable()
	{
		while (transform.childCount > 3) 
		{
			transform.GetChild (0).GetComponent <LogTextKillController>().ReturnToParent ();
		}
	}

	/// <summary>
	/// Each copy records the template's parent as its pool, which is where ReturnToParent sends it
	/// back.
	/// </summary>
	void PopulatePool(int amount,GameObject template)
	{
		for (int i = 0; i < amount; i++) 
		{
			GameObject go = Instantiate (template);
			go.transform.SetParent (template.transform.parent);
			go.GetComponent <LogTextKillController>().parent = template.transform.parent;
		}
	}

	public void ActivateTxt(KillLogType type, string txt1, string txt2, bool isMaster, int team = 0, int chatScope = 0) 
	{
		if (txt1 == null || txt2 == null)
			return;
		// Caps the log at logLength entries plus the three fixed children. With logLength 5,
		// entries are returned from the front while there are 8 or more children.
		while (transform.childCount >= logLength+3) 
		{
			transform.GetChild (0).GetComponent <LogTextKillController>().ReturnToParent ();
		}

		GameObject go = GetTxt (type);
		if (type == KillLogType.chat) {
			// chatScope 0 marks a team message with a [TEAM] prefix.
			go.GetComponent<LogTextKillController> ().text1.text =  "<color=white>" + (chatScope == 0 ? "[TEAM] " : string.Empty) + "</color>" + txt1;
		} else {
			go.GetComponent<LogTextKillController> ().text1.text = txt1;
		}
		if(type == KillLogType.kill)
		{
			go.GetComponent <LogTextKillController> ().text1.text += "<color=white> defeats</color>";
		}
		else if(type == KillLogType.streak)
		{
			go.GetComponent <LogTextKillController> ().text1.text += "<color=white> is</color>";
		}
		// Team 0 gets one pair of colors for the name and the kill target, and any other team gets
		// the swapped pair. Streak and chat use the same second color for both teams.
		if (team == 0) {
			go.GetComponent <LogTextKillController> ().text1.color = new Color32(223,31,0,255);
			if (type == KillLogType.kill) {
				go.GetComponent <LogTextKillController> ().text2.color = new Color32(1,125,213,255);
			} else if (type == KillLogType.streak) {
				go.GetComponent <LogTextKillController> ().text2.color = new Color32(253,43,42,255);
			}else if (type == KillLogType.chat) {
				go.GetComponent <LogTextKillController> ().text2.color = Color.white;
			}
		} else {
			go.GetComponent <LogTextKillController> ().text1.color = new Color32(1,125,213,255);
			if (type == KillLogType.kill) {
				go.GetComponent <LogTextKillController> ().text2.color = new Color32(223,31,0,255);
			} else if (type == KillLogType.streak) {
				go.GetComponent <LogTextKillController> ().text2.color = new Color32(253,43,42,255);
			} else if (type == KillLogType.chat) {
				go.GetComponent <LogTextKillController> ().text2.color = Color.white;
			}
		}
		if (type == KillLogType.chat) {
			go.GetComponent <LogTextKillController> ().text2.text = ": ";
			go.GetComponent <LogTextKillController> ().text2.text +=  txt2;
		} else {
			go.GetComponent <LogTextKillController> ().text2.text = txt2;
		}

		go.transform.SetParent (transform);
		// After SetParent the entry is last. childCount minus 4 puts it just before the three
		// fixed children, so with 2 entries it lands at index 2 of 6.
		go.transform.SetSiblingIndex (transform.childCount-4);
		go.transform.localScale = normalScale;
		go.SetActive(true);
	}

	GameObject GetTxt(KillLogType type)
	{
		Transform tr;
		if(type == KillLogType.kill)
		{
			tr = killTxt.transform.parent;
		}
		else if(type == KillLogType.streak)
		{
			tr = streakTxt.transform.parent;
		}
		else 
		{
			tr = chatTxt.transform.parent;
		}
		for (int i = 1; i < tr.childCount; i++) 
		{
			if (tr.GetChild (i).gameObject.activeSelf)
				return tr.GetChild (i).gameObject;
		}
		return null;
	}

}
