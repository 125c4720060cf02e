using UnityEngine;

public class PetController : MonoBehaviour
{
    public Animator anim;

    public void ReInit()
    {
    }
}
