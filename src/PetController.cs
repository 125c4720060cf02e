using UnityEngine;

/// <summary>
/// A pet model; anim is the animator of its visible body.
/// </summary>
public class PetController : MonoBehaviour
{
    public Animator anim;

    /// <summary>
    /// After its owner respawns: the pet's body, hidden in a bush or at death, shows again.
    /// </summary>
    public void ReInit()
    {
        anim.gameObject.SetActive(true);
    }
}
