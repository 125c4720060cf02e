/*
 * Connects the chat UI to four server events (global, lobby, room and private chat) and sends
 * typed messages on the channel of the current tab. Global, lobby and private messages become
 * ChatContent cards under their tab's container, then the tab scrolls to the bottom at the end of
 * the frame. Room messages go to the in-game log instead. AddListener has to run before messages
 * can arrive; it also opens tab 0 and records the bottom bar's position. The lobby chat panel
 * opens and closes through BlurImageEffectScript's pop-up counter.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class ChatControl : MonoBehaviour {

    #region Chat Settings
    /// <summary>
    /// Recipient used by the private tab, overwritten by field 0 of each incoming private message.
    /// </summary>
    public string currentPrivateChatID;
    [Header("UIs")]
    public GameObject chatPnl;
    public GameObject chatBottom;
    public GameObject chatCard;
    /// <summary>
    /// Indexed by ChatTab value, matching chatSelectionButtons. Each container's grandparent is the
    /// tab panel that holds the ScrollRect.
    /// </summary>
    public Transform[] chatContainer;
    public Image[] chatSelectionButtons;
    public InputField isiChat;
    public Text bottomChatText;

    public Vector2 chatBottomDefaultPos;

    /// <summary>
    /// Only global and lobby cards are tracked here; private cards are parented but never listed.
    /// </summary>
    public List<GameObject> globalChatCards;
    public List<GameObject> lobbyChatCards;
    #endregion

    #region InGame Chat
    [Header("In-Game Chat")]
    public LogTextManager roomChatControl;
    public InputField isiChatInGame;
    public GameObject inGameChatPnl;
    #endregion
    
    private ChatTab currTab;

    public void AddListener() {
        ChangeTab(0);
        chatBottomDefaultPos = chatBottom.transform.localPosition;
        GameControl.client.On("chat", OnGlobalChatReceived);
        GameControl.client.On("lobbychat", OnLobbyChatReceived);
        GameControl.client.On("roomchat", OnRoomChatReceived);
        GameControl.client.On("privchat", OnPrivateChatReceived);
    }

    private void OnGlobalChatReceived(string data) {
        RectTransform tempChatCard = Instantiate(chatCard).GetComponent<RectTransform>();
        tempChatCard.transform.SetParent(chatContainer[(int)ChatTab.global]);
        tempChatCard.transform.localScale = Vector3.one;
        tempChatCard.GetComponent<ChatContent>().SetChat(data, (int)ChatTab.global);

        globalChatCards.Add(tempChatCard.gameObject);
        StartCoroutine(ScrollToBottom((int)ChatTab.global));
    }

    private void OnLobbyChatReceived(string data) {
        RectTransform tempChatCard = Instantiate(chatCard).GetComponent<RectTransform>();
        tempChatCard.transform.SetParent(chatContainer[(int)ChatTab.lobby]);
        tempChatCard.transform.localScale = Vector3.one;
        tempChatCard.GetComponent<ChatContent>().SetChat(data, (int)ChatTab.lobby);
        lobbyChatCards.Add(tempChatCard.gameObject);
        StartCoroutine(ScrollToBottom((int)ChatTab.lobby));
    }

    private void OnRoomChatReceived(string data) {
        // Fields 0, 2, 3, 4 and 5 are room ID, sender name, text, sender unique ID and team index.
        string roomId = Data.GetString(data, 0); // id room
        string senderName = Data.GetString(data, 2);
        string text = Data.GetString(data, 3);
        string uniqueId = Data.GetString(data, 4);
        int teamIdx = Data.GetInt(data, 5);

        // check master user
        bool isMasterUser = (uniqueId.Length > 0 && BattleController._current.players.ContainsKey(uniqueId) && BattleController._current.players[uniqueId].isMaster);

        // check vs user
        int masterTeam = 0;

        // An empty unique ID falls back to the room ID for the team lookup. A found player on team
        // 0 gives masterTeam 1 and any other team gives 0; an unknown ID leaves it at 0.
        if (uniqueId == string.Empty) {
            uniqueId = roomId;
        }

        if (BattleController._current.players.ContainsKey(uniqueId)) {
            masterTeam = (BattleController._current.players[uniqueId].teamIdx == 0) ? 1 : 0;
        }

        roomChatControl.ActivateTxt(KillLogType.chat, senderName, text, isMasterUser, masterTeam, teamIdx);
    }

    private void OnPrivateChatReceived(string data) {
        string targetId = Data.GetString(data, 0);
        int avatarIdx = Data.GetInt(data, 1);
        string senderName = Data.GetString(data, 2);
        string text = Data.GetString(data, 3);
        // a reply on the private tab goes to the sender
        currentPrivateChatID = targetId;
        // Private cards are not added to a list, so ClearLobbyChat leaves them in place.
        RectTransform tempChatCard = Instantiate(chatCard).GetComponent<RectTransform>();
        tempChatCard.transform.SetParent(chatContainer[(int)ChatTab.privat]);
        tempChatCard.transform.localScale = Vector3.one;
        tempChatCard.GetComponent<ChatContent>().SetChat(data, (int)ChatTab.privat);
        StartCoroutine(ScrollToBottom((int)ChatTab.privat));
    }

    #region Send Chat
    public void SendChat() {
        // Reads the input's text component rather than the field's text. Empty input sends
        // nothing.
        string text = isiChat.textComponent.text;
        if (text == string.Empty) return;

        // Commas become spaces because fields in the sent payload are separated by commas, as in
        // the private recipient prefix.
        text = text.Replace(',', ' ');

        switch (currTab) {
            case ChatTab.global:
                GameControl.client.Send("chat", text);
                break;
            case ChatTab.lobby:
                GameControl.client.Send("lobbychat", text);
                break;
            case ChatTab.room:
                GameControl.client.Send("roomchat", text);
                break;
            case ChatTab.privat:
                GameControl.client.Send("privchat", currentPrivateChatID + "," + text);
                break;
        }

        isiChat.text = null;
    }

    /// <summary>
    /// Sends text, the local player ID and a flag joined by commas on the room channel. A null or
    /// empty Text sends nothing. The flag is 1 when the text equals the in-game input field's text,
    /// else 0. For example, "hi, all" from player p1 typed in that field becomes "hi  all,p1,1".
    /// </summary>
    public void SendChat(Text text = null) {
        string toBeSent = string.Empty;
        if (text != null) {
            toBeSent = text.text;
        }
        else {
            return;
        }
        if (toBeSent == string.Empty) return;

        toBeSent = toBeSent.Replace(',', ' ');
        toBeSent = toBeSent + "," + BattleController._current.myId;

        int quickChat = 0;
        // buat nentuin apakah ini dari teks quick chat atau bukan
        if (text.text == isiChatInGame.text) {
            quickChat = 1;
        }

        toBeSent = toBeSent + "," + quickChat;
        GameControl.client.Send("roomchat", toBeSent);

        isiChatInGame.text = null;
    }
    #endregion

    #region UI
    public void ChangeTab(int tab) {
        ChangeTab(((ChatTab)tab));
    }

    /// <summary>
    /// Shows only the selected tab's panel, the container's grandparent, colors its button blue and
    /// the others dark.
    /// </summary>
    private void ChangeTab(ChatTab tab) {
        currTab = tab;
        // open the tab that's selected
        int index = (int)currTab;
        for (int i = 0; i < chatContainer.Length; i++) {
            if (i == index) {
                chatContainer[i].transform.parent.transform.parent.gameObject.SetActive(true);
                chatSelectionButtons[i].color = new Color32(0, 103, 222, 255);
            }
            else {
                chatContainer[i].transform.parent.transform.parent.gameObject.SetActive(false);
                chatSelectionButtons[i].color = new Color32(22, 26, 37, 255);
            }
        }
    }

    public void OpenChat() {
        // Opens a non-spotlight pop-up first, so the blur and overlay are up before the panel
        // shows.
        BlurImageEffectScript._current.OpenPopUp(false);
        GameControl._current.OpenPanel(chatPnl);
        chatPnl.SetActive(true);
    }

    public void CloseChat() {
        // Passes the panel's close animation time as the overlay fade delay, so the background
        // clears as the panel finishes closing.
        BlurImageEffectScript._current.ClosePopUp(chatPnl, chatPnl.GetComponent<ImageCloseAnimation>().animationTime);
        GameControl._current.ClosePanel(chatPnl);
        GameControl._current.ActivateRecentPanel();
    }

    public void OpenChatInGame() {
        inGameChatPnl.SetActive(true);
    }
    public void CloseChatInGame() {
        inGameChatPnl.GetComponent<ImageCloseAnimation>().CloseAnimation();
    }

    #endregion

    public void ClearLobbyChat() {
        foreach (GameObject go in lobbyChatCards) {
            Destroy(go.gameObject);
        }
        lobbyChatCards.Clear();
        // The bottom bar is reset only if it shows a line with the yellow tag ChatContent writes
        // for chat type 1.
        if(bottomChatText.text.StartsWith("<color=#FFED00FF>")) {
            bottomChatText.text = "...";
        }
    }

    IEnumerator ScrollToBottom(int containerIdx) {
        // Waiting until the end of the frame lets the new card lay out before the ScrollRect is
        // set to its bottom (0).
        yield return new WaitForEndOfFrame();
        chatContainer[containerIdx].transform.parent.transform.parent.GetComponent<ScrollRect>().verticalNormalizedPosition = 0f;
    }
}
