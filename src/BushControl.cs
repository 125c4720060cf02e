/*
 * Component carrying only two public integers, id and idx.
 */
using UnityEngine;

public class BushControl : MonoBehaviour {
    public int id;
    public int idx;
}
