using UnityEngine;

public class TopProfilePanelControl : MonoBehaviour
{
    public void RefreshProfileDetail()
    {
    }
}
