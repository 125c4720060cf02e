/*
 * Marks a collider as a wall; bates decides whether physics line traces stop there.
 */
using UnityEngine;

public class TembokProperties : MonoBehaviour
{
    public TembokBates bates;
}
