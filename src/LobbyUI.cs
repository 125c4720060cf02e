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

    public void RefreshUserPreview()
    {
    }
}
