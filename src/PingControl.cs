/*
 * Awake stores the first instance in the static _current, and later instances leave it unchanged.
 */
using UnityEngine;

public class PingControl : MonoBehaviour
{
    public static PingControl _current;
    public static GameClient gclient;

    void Awake()
    {
        if (_current == null)
        {
            _current = this;
        }
    }

    public void StartPing()
    {
    }
}
