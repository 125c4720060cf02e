/*
 * Shows one lobby invitation and joins that lobby when it is acted on.
 */
using UnityEngine;
using UnityEngine.UI;

public class InvitationCard : MonoBehaviour {

	public Image avatarImg;
	public Image rankImg;
	public Text invitationText;

	public string lobbyId;

	/// <summary>
	/// The avatar sprite is found by turning avatarId into an avatar code and looking that code up
	/// among the icons. The card shows itself once it is filled.
	/// </summary>
	public void Init(string lobbyId, string inviter, int avatarId, int rank)
	{
		invitationText.text = inviter +" invited you";
		this.lobbyId = lobbyId;
		avatarImg.sprite = ResourceManager._current.avatarIcons[AvatarList.avatarData.avatars[avatarId].code];
		gameObject.SetActive(true);
	}

	public void JoinLobby()
	{
		if (string.IsNullOrEmpty (lobbyId))
			return;
		
		LobbyController._current.JoinLobby (lobbyId);
	}

}
