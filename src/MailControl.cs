/*
 * Keeps a list of mails and mirrors it into reused list rows plus a detail panel. OpenMail picks
 * the first row and calls RefreshUI, which rebuilds the rows and ends by calling SelectMail;
 * SelectMail fills the detail view, marks the mail read through GameControl, builds reward icons,
 * wires the claim button and updates the unread badge through CheckforNotif. Rows are addressed by
 * 1-based position, and position p stands for the mail whose id is mails.Count - (p - 1).
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class MailControl : MonoBehaviour {
	public static MailControl _current;
	/// <summary>
	/// Time.unscaledTime reading that mail expiry is measured from; SelectMail subtracts the
	/// seconds elapsed since it from each mail's expired value.
	/// </summary>
	public static float fetchTime;

	public List<Mail> mails;
	public List<GameObject> mailObjects;
	public GameObject pnlMail;
	public GameObject notifMail;
	public GameObject mailListContainer;
	public GameObject mailListTemplate;
	public GameObject pnlDetail;
	public Text txtTitle;
	public Text txtMessage;
	public Text txtExpired;
	public GameObject rewardContainer;
	public GameObject rewardTemplate;
	public Button btnClaim;
	public Sprite imgMail;
	public Sprite imgMailOpen;

	/// <summary>
	/// 1-based row position of the selected mail; 0 selects none.
	/// </summary>
	private int currSelected;

	void Start () {
		_current = this;
		mails = new List<Mail> ();
	}

	void Update () {
		
	}

	public void OpenMail(){
		// With any mail the first row is selected; otherwise 0, for which SelectMail finds no mail
		// and hides the detail panel.
		if (mails.Count > 0) {
			currSelected = 1;
		}else{
			currSelected = 0;
		}

		RefreshUI ();

		BlurImageEffectScript._current.OpenPopUp (false);
		BlurImageEffectScript._current.BringToFront (pnlMail);
		GameControl._current.activePanels.Insert (0, pnlMail);
		pnlMail.SetActive (true);

	}
	public void CloseMail(){
		BlurImageEffectScript._current.ClosePopUp (pnlMail, pnlMail.GetComponent<ImageCloseAnimation> ().animationTime);
		pnlMail.GetComponent<ImageCloseAnimation> ().CloseAnimation ();
		GameControl._current.ClosePanel (pnlMail);
	}

	public void RefreshUI(){
		if (mailObjects == null) {
			mailObjects = new List<GameObject> ();
		}

		foreach (GameObject g in mailObjects) {
			g.SetActive (false);
		}

		for (int i = 0; i < mails.Count; i++) {
			GameObject g = null;
			if (mailObjects.Count > i) {
				g = mailObjects [i];
			} else {
				// A row is created only when the list is longer than any before; rows are never
				// destroyed, just hidden when unused.
				g = Instantiate (mailListTemplate).gameObject;
				g.transform.SetParent(mailListContainer.transform);
				g.transform.localScale = Vector3.one;
				g.transform.localPosition = Vector3.zero;
				mailObjects.Add (g);
			}
			// The read marker is set on reused rows too, so none keeps an earlier mail's marker.
			if (mails [i].status == 0) {
				g.transform.GetChild(2).gameObject.SetActive (false);
			} else {
				g.transform.GetChild(2).gameObject.SetActive (true);
			}
			g.SetActive (true);
			// Copied per row so each click handler keeps its own position instead of the shared
			// loop variable.
			int position = i+1;
			g.transform.GetChild (0).GetComponent<Text> ().text = mails [i].title;
			if (mails [i].status == 0) {
				mailObjects [i].transform.GetChild (1).GetChild (0).GetComponent<Image> ().sprite = imgMail;
			} else {
				mailObjects [i].transform.GetChild (1).GetChild (0).GetComponent<Image> ().sprite = imgMailOpen;
			}
			// Reused rows would otherwise keep firing handlers from every earlier refresh.
			g.GetComponent<Button> ().onClick.RemoveAllListeners ();
			g.GetComponent<Button> ().onClick.AddListener (() => {
				SelectMail(position, true);
			});
		}

		// This call passes no force flag, so an unread selected mail keeps the closed icon while
		// being marked read.
		SelectMail (currSelected);
	}

	public void SelectMail(int position, bool ForceImmediateOpenMailImage = false){
		currSelected = position;
		Mail selectedMail = null;
		for (int i = 0; i < mails.Count; i++) {
			mailObjects [i].transform.GetChild (3).gameObject.SetActive (false);
			// Example: with 3 mails, position 1 looks for id 3 and position 3 for id 1.
			if (mails [i].id == mails.Count - (position - 1)) {
				selectedMail = mails [i];
				mailObjects [i].transform.GetChild (3).gameObject.SetActive (true);
				if (mails [i].status == 0 && !ForceImmediateOpenMailImage) {
					mailObjects [i].transform.GetChild (1).GetChild (0).GetComponent<Image> ().sprite = imgMail;
				} else {
					mailObjects [i].transform.GetChild (1).GetChild (0).GetComponent<Image> ().sprite = imgMailOpen;
				}
			}
		}
		if (selectedMail == null) {
			pnlDetail.SetActive (false);
		}else{
			// Opening an unread mail sets status 1 locally, reports the same id to
			// GameControl.ReadMail and turns on its row's read marker.
			if (selectedMail.status == 0) {
				selectedMail.status = 1;
				GameControl._current.ReadMail (mails.Count - (position-1));
				mailObjects [position - 1].transform.GetChild (2).gameObject.SetActive (true);
			}
			pnlDetail.SetActive (true);
			txtTitle.text = selectedMail.title;
			txtMessage.text = selectedMail.message;
			Debug.Log ("selectmail " + selectedMail.expired + " " + (Time.unscaledTime - fetchTime));
			string expiry = string.Empty;
			// Seconds left are truncated to a long. Example: 90061 gives "1 days, 1 hours, 1
			// minutes, 1 seconds"; 59 gives only "59 seconds".
			long expiredTime = (long)(selectedMail.expired - (Time.unscaledTime - fetchTime));
			if (expiredTime >= 86400) {
				expiry += (expiredTime / 86400) + " days, ";
			}
			if (expiredTime >= 3600) {
				expiry += ((expiredTime / 3600) % 24) + " hours, ";
			}
			if (expiredTime >= 60) {
				expiry += ((expiredTime / 60) % 60) + " minutes, ";
			}
			expiry += (expiredTime % 60) + " seconds";

			txtExpired.text = expiry;

			// Counts down to index 1, so the container's first child is kept while earlier reward
			// icons are destroyed.
			for (int i = rewardContainer.transform.childCount - 1; i > 0; i--) {
				Destroy (rewardContainer.transform.GetChild (i).gameObject);
			}
			if (selectedMail != null) {
				
				// Content is '|'-separated rewards, each ';'-separated with the item key first; an
				// empty content yields no entry.
				string[] rewards = selectedMail.content.Split (new[] { '|' }, System.StringSplitOptions.RemoveEmptyEntries);
				for (int i = 0; i < rewards.Length; i++) {
					GameObject g = Instantiate (rewardTemplate);
					g.transform.SetParent (rewardContainer.transform);
					g.transform.localPosition = Vector3.zero;
					g.transform.localScale = Vector3.one;
					g.SetActive (true);
					// A "gacha" key shows a fixed gacha shop image, a key starting with "AV" is
					// looked up as an avatar icon, and any other key keeps the template's sprite.
					if (rewards [i].Split (';') [0].Equals ("gacha")) {
						g.transform.GetChild (0).GetComponent<Image> ().sprite = ResourceManager._current.gachaShopImages ["c002"];
					} else if (rewards [i].Split (';') [0].StartsWith ("AV")) {
						Debug.Log (rewards [i].Split (';') [0]);
						g.transform.GetChild (0).GetComponent<Image> ().sprite = ResourceManager._current.avatarIcons [rewards [i].Split (';') [0]];
					}
				}

				// The claim button shows only for mails with rewards; status 2 leaves it visible
				// but not clickable.
				if (rewards.Length > 0) {
					btnClaim.gameObject.SetActive (true);
					if (selectedMail.status != 2) {
						btnClaim.interactable = true;
						btnClaim.onClick.RemoveAllListeners ();
						btnClaim.onClick.AddListener (() => {
							GameControl._current.ClaimMail (mails.Count - (position - 1));
						});
					} else {
						btnClaim.interactable = false;
					}
				} else {
					btnClaim.gameObject.SetActive (false);
				}
			}
		}

		CheckforNotif ();
	}

	/// <summary>
	/// The badge ends up on exactly when some mail still has status 0.
	/// </summary>
	public void CheckforNotif(){
		print ("CheckNotif");
		notifMail.SetActive (false);
		foreach (Mail m in mails) {
			print ("loopcheckmail");
			if (m.status == 0) {
				print(m.id+" "+m.status+" "+m.title+" notifmailturnon");
				notifMail.SetActive (true);
				break;
			}
		}
	}

	public class Mail{
		public int id;
		public int status;
		public string sender;
		public string title;
		public string message;
		public string content;
		public double expired;
	}
}
