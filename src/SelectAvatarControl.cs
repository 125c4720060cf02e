/*
 * Runs the avatar picker. GenerateCards clones one card per avatar definition into the container,
 * and a click sends that card's index to the server. The select callback stores the new equipped
 * index and redraws this list, the user data UI and the profile. RefreshList marks the equipped
 * card, dims locked avatars, and sizes and scrolls the container on rows of seven cards, each 200
 * units high.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SelectAvatarControl : MonoBehaviour
{
    public GameObject container;
    public GameObject template;

    public List<GameObject> avatarCardList;

    void Start()
    {

    }

    void Update()
    {

    }

    public void AddListener()
    {
        GameControl.client.On("selectavatarcb", EditAvatarCallback);
    }

    public void GenerateCards()
    {
        avatarCardList = new List<GameObject>();

        for (int i = 0; i < AvatarList.avatarData.avatars.Count; i++) {

            GameObject g = Instantiate(template);
            g.name = template.name;
            g.transform.SetParent(container.transform);

            g.transform.GetChild(0).GetComponent<Image>().sprite = ResourceManager._current.avatarIcons[AvatarList.avatarData.avatars[i].code];

            // The index is copied because a for loop shares one variable, so every lambda would
            // otherwise see the final count.
            int idx = i;
            g.transform.GetChild(0).GetComponent<Button>().onClick.AddListener(
                () => {
                    SetSelectedCard(idx);
                }
            );

            g.SetActive(true);
            // Scale is reset after parenting because SetParent keeps the world transform and can
            // leave the card scaled.
            g.transform.localScale = Vector3.one;
            avatarCardList.Add(g);
        }
    }

    public void OpenAvatarSelect()
    {
        this.gameObject.SetActive(true);
        GameControl._current.OpenPanel(gameObject);

        RefreshList();
    }

    public void CloseAvatarSelect()
    {
        GameControl._current.ClosePanel(gameObject);
        GameControl._current.ActivateRecentPanel();
    }

    void SetSelectedCard(int idx)
    {
        GameControl.client.Send("selectavatar", GameControl.myUserData.id + "," + idx);
    }

    void EditAvatarCallback(string data)
    {
        int status = Data.GetInt(data, 0);
        // Only status 0 changes the equipped avatar, but the views are redrawn either way.
        if (status == 0) {
            GameControl.myUserData.equippedAvatar = Data.GetInt(data, 1);
        }

        RefreshList();
        GameControl._current.RefreshUIUserData(0);
        GameControl._current.profileControl.RefreshUI();
    }

    private void RefreshList()
    {
        int currentPos = GameControl.myUserData.equippedAvatar / 7; //row idx

        for (int i = 0; i < avatarCardList.Count; i++)
        {

            //selected avatar
            avatarCardList[i].GetComponent<Image>().enabled = (i == GameControl.myUserData.equippedAvatar);

            // Card 0 is always selectable. Other cards need a matching code in the user's avatar
            // list, and the lookup expects that entry to exist.
            if (i == 0 || GameControl.myUserData.avatars.Find((av) => av.code.Equals(AvatarList.avatarData.avatars[i].code)).isUnlocked)
            {
                avatarCardList[i].transform.GetChild(0).GetComponent<Image>().color = Color.white;
                avatarCardList[i].transform.GetChild(0).GetComponent<Button>().interactable = true;
            }
            else
            {
                avatarCardList[i].transform.GetChild(0).GetComponent<Image>().color = new Color(0.3f, 0.3f, 0.3f);
                avatarCardList[i].transform.GetChild(0).GetComponent<Button>().interactable = false;
            }
        }

        // The height is the integer row count plus one: 15 cards give 15/7 = 2, so 3 rows and 600
        // units. The offset shifts by the equipped row, so avatar 9 gives row 1 and an offset of
        // 200.
        container.GetComponent<RectTransform>().sizeDelta = new Vector2(1400, 200 * (Mathf.CeilToInt(avatarCardList.Count / 7) + 1));
        container.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, currentPos * 200);
    }
}
