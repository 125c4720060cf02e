/*
 * Manages the ear, tail, aura and fire-step effects tied to a RoboControl. LateUpdate mirrors the
 * user's walking state into the ear and tail animators each frame. The setters reparent pieces,
 * bind aura particle shapes to a skinned mesh, and move every part onto one layer.
 */
using UnityEngine;

public class FirstRankAuraControl : MonoBehaviour {

    public GameObject parent;
    public GameObject ear;
    public GameObject tail;
    public ParticleSystem[] aura;
    public ParticleSystem fireStep;
    public Animator earAnim;
    public Animator tailAnim;

    public RoboControl user;
	// Use this for initialization
	void Start () {
		
	}

    private void LateUpdate()
    {
        if(user == null)
        {
            return;
        }

        // isWalk is sent as the float 1 or 0. With no user set, the animators are left as they
        // were.
        if (user.isWalk)
        {
            tailAnim.SetFloat("isWalk", 1);
            earAnim.SetFloat("isWalk", 1);
        }
        else
        {
            tailAnim.SetFloat("isWalk", 0);
            earAnim.SetFloat("isWalk", 0);
        }
    }

    public void SetObject(Transform obj, Vector3 localPos, Transform placement)
    {
        obj.SetParent(placement);
        obj.localPosition = localPos;
        obj.localEulerAngles = new Vector3(-90, 0, 90);
        // The object is shown only when this component's object is not the one held in parent.
        obj.gameObject.SetActive(gameObject != parent);
    }

    public void SetUserEarTail(RoboControl nUser)
    {
        user = nUser;
    }

    public void SetAuraAll(SkinnedMeshRenderer skm)
    {
        foreach(var a in aura)
        {
            var sh = a.shape;
            if(skm == null)
            {
                sh.skinnedMeshRenderer = null;
            }
            // Each aura emits from the given mesh; a null mesh leaves its object inactive.
            sh.skinnedMeshRenderer = skm;
            a.gameObject.SetActive(skm != null);
        }
    }

    public void SetAuraPartial(int idx, SkinnedMeshRenderer skm)
    {
       
            // idx must be a valid index into aura, and only that one entry changes.
            var sh = aura[idx].shape;
            if (skm == null)
            {
                sh.skinnedMeshRenderer = null;
            }
            sh.skinnedMeshRenderer = skm;
            aura[idx].gameObject.SetActive(skm != null);
        
    }

    public void SetLayer(int newLayer)
    {
        BattleController._current.ChangeObjLayer(tail, newLayer, true);
        BattleController._current.ChangeObjLayer(ear, newLayer, true);
        BattleController._current.ChangeObjLayer(fireStep.gameObject, newLayer, true);
        foreach (var a in aura)
        {
            BattleController._current.ChangeObjLayer(a.gameObject, newLayer, true);
        }
    }
}
