/*
 * Fills one chat card from a server message read by field index and lays it out by sender. Cards
 * from the local user are anchored to the right edge and all others to the left. Chat types 0 and
 * 1 also echo the line into ChatControl's bottom bar, each in its own color.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class ChatContent : MonoBehaviour {
    public Image icon;
    public Text userName;
    public RectTransform textBox;
    public Text chatText;

    // Use this for initialization
    void Start () {
	
	}
    
	// Update is called once per frame
	void Update () {
	
	}

    public void SetChat(string data, int chatType) {
        // Fields 0 to 3 are user ID, avatar index, sender name and text. The avatar index selects
        // an AvatarList entry, whose code picks the sprite from
        // ResourceManager._current.avatarIcons.
        string userID = Data.GetString(data, 0);
        int avatarIdx = Data.GetInt(data, 1);
        string senderName = Data.GetString(data, 2);
        string text = Data.GetString(data, 3);
        Debug.Log("is this a master user? : " + userID + " " + GameControl.myUserData.id);
        // Setting anchor and pivot x together to 1 for the local user, or 0 for anyone else, pins
        // the element to that edge. The icon sits at x 0, while the name and text box are inset by
        // 140 units: -140 on the right, 140 on the left.
        icon.rectTransform.anchorMax = new Vector2(userID == GameControl.myUserData.id ? 1 : 0, icon.rectTransform.anchorMax.y);
        icon.rectTransform.anchorMin = new Vector2(userID == GameControl.myUserData.id ? 1 : 0, icon.rectTransform.anchorMin.y);
        icon.rectTransform.pivot = new Vector2(userID == GameControl.myUserData.id ? 1 : 0, icon.rectTransform.pivot.y);
        icon.rectTransform.anchoredPosition = new Vector2(0, icon.rectTransform.anchoredPosition.y);

        userName.rectTransform.anchorMax = new Vector2(userID == GameControl.myUserData.id ? 1 : 0, userName.rectTransform.anchorMax.y);
        userName.rectTransform.anchorMin = new Vector2(userID == GameControl.myUserData.id ? 1 : 0, userName.rectTransform.anchorMin.y);
        userName.rectTransform.pivot = new Vector2(userID == GameControl.myUserData.id ? 1 : 0, userName.rectTransform.pivot.y);
        userName.rectTransform.anchoredPosition = new Vector2(userID == GameControl.myUserData.id ? -140f : 140, userName.rectTransform.anchoredPosition.y);

        textBox.anchorMax = new Vector2(userID == GameControl.myUserData.id ? 1 : 0, textBox.anchorMax.y);
        textBox.anchorMin = new Vector2(userID == GameControl.myUserData.id ? 1: 0, textBox.anchorMin.y);
        textBox.pivot = new Vector2(userID == GameControl.myUserData.id ? 1 : 0, textBox.pivot.y);
        textBox.anchoredPosition = new Vector2(userID == GameControl.myUserData.id ? -140f : 140, textBox.anchoredPosition.y);

        userName.text = senderName;
        chatText.text = text;
        icon.sprite = ResourceManager._current.avatarIcons[AvatarList.avatarData.avatars[avatarIdx].code];
        // Type 0 is written in cyan and type 1 in yellow, and ClearLobbyChat looks for that yellow
        // tag. Any other type leaves the bottom bar unchanged.
        if(chatType == 0) {
            GameControl._current.chatControl.bottomChatText.text = "<color=#00ffffff>[" + senderName + "]</color> : " + text;
        }
        else if(chatType == 1) {
            GameControl._current.chatControl.bottomChatText.text = "<color=#FFED00FF>[" + senderName + "]</color> : " + text;
        }
        // The card is activated only after its layout and content are set.
        gameObject.SetActive(true);
    }
}
