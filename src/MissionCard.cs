/*
 * Draws one mission on a card. Set takes the user's mission and its definition, and then picks the
 * claim button, the collected badge, the prize image and the background material from the status.
 * It also fills the progress bar, the counters, the title and the description.
 */
using UnityEngine;
using UnityEngine.UI;
public class MissionCard: MonoBehaviour
{
	public Material inActiveMat;
	public Image[] backgrounds;
    public GameObject btnClaim, imgCollected, imgPrize;
    public Image imgProgress;
    public Text[] txtProgresses;
    public Text txtTitle;
    public Text txtDesc;

    private void Start()
	{
		
	}

	private void Update()
	{
		
	}

	public void Set(Mission m, MissionList.Mission mData)
    {
        if (m.status == 2)
        {
            btnClaim.SetActive(false);
            imgCollected.SetActive(true);
            imgPrize.SetActive(false);

			foreach (Image img in backgrounds)
			{
				img.material = inActiveMat;
			}
		}
        else
        {
            btnClaim.SetActive(true);
            imgCollected.SetActive(false);
            imgPrize.SetActive(true);

			foreach (Image img in backgrounds) {
				img.material = null;
			}

			if (m.status == 1)
            {
                btnClaim.SetActive(true);
                // The listeners are cleared first because Set runs on every refresh. Without this,
                // one click would call ClaimMission once for each earlier Set.
                btnClaim.GetComponent<Button>().onClick.RemoveAllListeners();
                btnClaim.GetComponent<Button>().onClick.AddListener(() => { GameControl._current.missionControl.ClaimMission(m.no); });
            }
            else
            {
                btnClaim.SetActive(false);
            }
        }

        // The float cast avoids integer division, so 3 of 5 gives 0.6 rather than 0.
        imgProgress.fillAmount = (float)m.progress / mData.progress;

        foreach (Text item in txtProgresses)
        {
            // The shown count is capped at the target, so progress 7 of 5 reads 5/5.
            item.text = "" + (m.progress > mData.progress ? mData.progress : m.progress) + "/" + mData.progress;
        }

        txtTitle.text = mData.title;
        txtDesc.text = mData.desc;
	}
}
