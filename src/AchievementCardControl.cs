/*
 * Fills one achievement card from an achievement definition and its progress record. Set first
 * restores the normal look with SetInactive(true), then writes texts, the progress bar, the claim
 * button and the stars, and greys the card out again once the prize is collected. SetInactive
 * records the prefab's own colours on its first call, so later calls can switch between those and
 * the inactive colours. A claim click records this card on AchievementControl, asks GameControl to
 * collect achievement idx, and enables the blocking panel for as long as the coin animation lasts.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class AchievementCardControl : MonoBehaviour {
	public Image achievementIcon;
	public GameObject starContainer;

	public Text achievementTitle;
	public Text descriptionText;
	
	public GameObject claimButton;

	public Image prizeIcon;
	public Text prizeAmount;

	public Image progressFill;
	public Text progressValue;
	public Text ProgressValueLower;

	public Color headerInactiveColor;
	public Color bodyInactiveColor;
	public Color pnlContentInactiveColor;

	public Color titleTextColor;
	public Color contentTextColor;

	public GameObject header;
	public GameObject body;
	public GameObject body2;
	public GameObject pnlDesc;
	public GameObject pnlReward;
	public GameObject pnlProgress;

	public Color initialHeaderColor;
	public Color initialBodyColor;
	public Color initialPnlContentColor;
	public Color initialTitleTextColor;
	public Color initalContentTextColor;

	/// <summary>
	/// idx goes straight to CollectAchievement; totalStar is the number of visible stars and star
	/// the number filled. For example, totalStar 3 and star 2 shows children 0 to 2 with fills on 0
	/// and 1. starContainer needs at least five children, each with a fill child at index 0.
	/// </summary>
	public void Set(Achievement achievement, AchievementProgress progress, int idx,int star, int totalStar){

        // A card can be filled again after being greyed out, so each Set starts from the normal
        // colours.
        SetInactive (true);

		achievementTitle.text = achievement.nama;
		descriptionText.text = achievement.desc;

		prizeAmount.text = achievement.itemAmount.ToString ();

		// For example, progress 3 of qty 10 gives a fill of 0.3; when progress exceeds qty, the
		// bar keeps whatever fill it already had.
		if (progress.progress <= achievement.qty) {
			progressFill.fillAmount = (float)progress.progress / achievement.qty;
		}

		string progressText;

		if (progress.completed) {
			Debug.Log (achievement.nama + " is complete");

			if (progress.collected) {
				claimButton.SetActive (false);
				SetInactive (false);
			} else {
				claimButton.SetActive(true);

				// Clearing first means a card that is set again still runs its collect action once
				// per click.
				claimButton.GetComponent<Button> ().onClick.RemoveAllListeners ();
				claimButton.GetComponent<Button> ().onClick.AddListener (delegate {
					GameControl._current.pnlAchievement.GetComponent<AchievementControl> ().clicked = this;
					GameControl._current.CollectAchievement (idx);
					GameControl._current.blockEverythingPnl.GetComponent<AutoDisable>().EnableCustomTime(GameControl._current.coinAnim.totalTime);
				});
			}
			// A claimable card moves to the front of its parent so it is listed first.
			if (!progress.collected) {
				this.transform.SetAsFirstSibling ();
			}

			progressText = "COMPLETE";
			ProgressValueLower.text = progressText;
			progressValue.text = progressText;
		} else {
			Debug.Log (achievement.nama + " is still on " + progress.progress);
			claimButton.SetActive(false);

			progressText = progress.progress + "/" + achievement.qty;
			ProgressValueLower.text = progressText;
			progressValue.text = progressText;
		}

		for (int i = 0; i < 5; i++) {
			if (i < totalStar) {
				starContainer.transform.GetChild (i).gameObject.SetActive (true);
			} else {
				starContainer.transform.GetChild (i).gameObject.SetActive (false);
			}

			if (i < star) {
				starContainer.transform.GetChild (i).GetChild (0).gameObject.SetActive (true);
			} else {
				starContainer.transform.GetChild (i).GetChild (0).gameObject.SetActive (false);
			}
		}
	}

	/// <summary>
	/// true restores the recorded colours and shows the reward and progress details; the default,
	/// false, applies the inactive colours and hides them.
	/// </summary>
	public void SetInactive(bool isActive = false){
		// A Color field that was never set has alpha 0, so this branch records the original
		// colours before the first swap.
		if (initialHeaderColor.a == 0) {
			initialHeaderColor = header.GetComponent<Image> ().color;
			initialBodyColor = body.GetComponent<Image> ().color;
			initialPnlContentColor = pnlDesc.GetComponent<Image> ().color;

			initialTitleTextColor = achievementTitle.color;
			initalContentTextColor = descriptionText.color;
		}

		header.GetComponent<Image> ().color = isActive ? initialHeaderColor : headerInactiveColor;
		body.GetComponent<Image> ().color = isActive ? initialBodyColor : bodyInactiveColor;
		// body2 takes the same colours as body.
		body2.GetComponent<Image> ().color = isActive ? initialBodyColor : bodyInactiveColor;
		pnlDesc.GetComponent<Image> ().color = isActive ? initialPnlContentColor : pnlContentInactiveColor;
		pnlReward.GetComponent<Image> ().color = isActive ? initialPnlContentColor : pnlContentInactiveColor;
		pnlProgress.GetComponent<Image> ().color = isActive ? initialPnlContentColor : pnlContentInactiveColor;

		for (int i = 0; i < pnlReward.transform.childCount; i++) {
			pnlReward.transform.GetChild (i).gameObject.SetActive (isActive);
		}

		// Needs pnlProgress's first child to have at least two children.
		pnlProgress.transform.GetChild (0).GetChild (1).gameObject.SetActive (isActive);

		achievementTitle.color = isActive ? initialTitleTextColor : titleTextColor;
		descriptionText.color = isActive ? initalContentTextColor : contentTextColor;
		progressValue.color = isActive ? initalContentTextColor : contentTextColor;
	}
}
