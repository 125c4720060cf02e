using UnityEngine;
using UnityEngine.UI;

public class LobbyUI : MonoBehaviour
{
    public GameObject playerObjPnl;
    public GameObject PlayerInfoPnl;
    public GameObject FriendListPnl;
    public Vector3 playerObjPnlPos;
    public Vector3 PlayerInfoPnlPos;
    public Vector3 FriendListPnlPos;

    public GameObject findingMatchPnl;
    public Button startButton;
    public Button kickButton;
    public Button customizeBtn;
    public Button viewDetailButton;
    public LobbyUserCard[] users;

    /// <summary>
    /// Keeps the panels' resting positions, which the lobby slides them back to.
    /// </summary>
    public void Init()
    {
        playerObjPnlPos = playerObjPnl.transform.localPosition;
        PlayerInfoPnlPos = PlayerInfoPnl.transform.localPosition;
        FriendListPnlPos = FriendListPnl.transform.localPosition;
    }

    /// <summary>
    /// One slot per lobby member in joining order, the rest hidden. The owner's start button works
    /// only while every member is ready; the others' is their ready toggle.
    /// </summary>
    public void RefreshUserPreview()
    {
        LobbyController lobby = LobbyController._current;
        for (int i = 0; i < users.Length; i++)
        {
            users[i].gameObject.SetActive(i < LobbyController.users.Count);
            if (i < LobbyController.users.Count)
            {
                users[i].Set(LobbyController.users[i], LobbyController.users[i] == lobby.owner, lobby.userReadyStat[i]);
            }
        }
        startButton.interactable = lobby.owner != GameControl.myUserData || lobby.readyStatus;
    }
}
