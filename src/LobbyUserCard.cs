using UnityEngine;

public class LobbyUserCard : MonoBehaviour
{
    public GameObject readyMark;

    public void SetReady(bool isReady)
    {
        readyMark.SetActive(isReady);
    }
}
