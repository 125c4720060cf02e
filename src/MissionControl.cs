/*
 * Drives the mission panel. Opening it refreshes four mission cards from the user data, and a
 * countdown label shows the time left. A shop view can replace the mission list. The countdown
 * keeps a static remaining-seconds value and the unscaled time it was stored, so SetExpiredCD
 * works without any instance. Update subtracts the elapsed time each frame.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MissionControl : MonoBehaviour
{
    public GameObject pnlMission;
    public MissionCard[] missionCards;
    public Text txtReset;
    public static bool isComplete = false;

    /// <summary>
    /// These hold the seconds left as last reported and the unscaled time when they were stored.
    /// Both are static, so every instance shares them.
    /// </summary>
    private static double expiredCD;
    private static float expireSetTime;

    public GameObject missionListPnl;

    [Header("Mission Shop")]
    public GameObject missionShopPnl;
    public GameObject missionShopButton;
    public List<ShopControl.ShopItem> missionShopItems;
    public List<GameObject> missionShopCards;

    void Start()
    {
    }

    void Update()
    {
        float deltaTime = Time.unscaledTime - expireSetTime;
        // Example: 3725 seconds stored 5 seconds ago leaves 3720, which shows as 01:02:00. Hours
        // are not wrapped at 24.
        long remainSeconds = (long)(expiredCD - deltaTime);
        // Past the reset, the label stays at zero until the server's next value.
        if (remainSeconds < 0)
            remainSeconds = 0;
            
        txtReset.text = string.Format("{0:00}:{1:00}:{2:00}",
            remainSeconds / 3600,
            (remainSeconds / 60) % 60,
            remainSeconds % 60
        );
    }

    public void OpenMission()
    {
        if(GameControl._current.activePanels.Count > 0)
            if(GameControl._current.activePanels[0].GetComponent<ImageCloseAnimation>() != null)
                GameControl._current.activePanels[0].GetComponent<ImageCloseAnimation>().CloseAnimation();
        
        GameControl._current.OpenPanel(pnlMission);

        Debug.Log("open mission");
        pnlMission.SetActive(true);
        RefreshUI();
        missionShopButton.SetActive(true);
    }

    public void CloseMission()
    {
        // The shop button is hidden only while the shop view is open, so its visibility tells
        // which view to leave. From the list, the whole panel closes; from the shop, it returns to
        // the list.
        if (missionShopButton.activeSelf)
        {
            GameControl._current.ClosePanel(pnlMission);
            GameControl._current.ActivateRecentPanel();
        }
        else
        {
            missionShopButton.SetActive(true);
            missionShopPnl.GetComponent<ImageCloseAnimation>().CloseAnimation();
            missionListPnl.SetActive(true);
        }
    }

    public void Awake()
    { 
    }

    public void RefreshUI()
    {
        // Exactly four cards are filled, so the user's missions and missionCards must each hold at
        // least four entries.
        for (int i = 0; i < 4; i++)
        {
            Mission m = GameControl.myUserData.missions[i];
            MissionList.Mission mData = MissionList.getMission(m.missionId);
            missionCards[i].Set(m, mData);
        }  
    }

    public static void SetExpiredCD(double expiredCD)
    {
        MissionControl.expiredCD = expiredCD;
        MissionControl.expireSetTime = Time.unscaledTime;
    }

    public void OpenMissionShop()
    {
        missionShopButton.GetComponent<ImageCloseAnimation>().CloseAnimation();
        missionListPnl.GetComponent<ImageCloseAnimation>().CloseAnimation();
        missionShopPnl.SetActive(true);
        RefreshUIShop();
    }

    public void RefreshUIShop()
    {

        for (int i = 0; i < missionShopCards.Count; i++)
        {
            if (i < missionShopItems.Count)
            {
                missionShopCards[i].SetActive(true);
                missionShopCards[i].GetComponent<ShopCard>().Set(missionShopItems[i], false);
            }
            else
            {
                missionShopCards[i].SetActive(false);
            }
        }
    }

    public void ClaimMission(int missionNo){
        GameControl._current.ClaimMission(missionNo);
    }
}
