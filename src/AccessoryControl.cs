/*
 * Attaches an accessory to a character that has a DummyControl or a RoboObjectControl, placing it
 * on the bone its AccType selects and applying stored local offsets there. With isMultiple false
 * the whole object moves onto one bone. With it true, the root goes under the character and each
 * entry of accs is placed on its own bone. InitAcc and RemoveAcc set or clear the character's
 * reference to this control, and the animation methods forward triggers to whichever Animators the
 * accessory uses.
 */
using UnityEngine;

public class AccessoryControl : MonoBehaviour
{

	public bool isMultiple;

	[Header("is multiple false")]
	public Accesorry acc;

	[Header("is multiple true")]
	public Transform parent;
	public Accesorry[] accs;

	/// <summary>
	/// Position, rotation and scale are applied after reparenting, so they are relative to the
	/// chosen bone. If the bone lookup returns null, SetParent puts the object at the scene root
	/// with those same local values.
	/// </summary>
	public void InitAcc(Transform target)
	{
		if (!isMultiple) 
		{
			transform.SetParent (GetAccTransform (target, acc));
			transform.localPosition = acc.position;
			transform.localEulerAngles = acc.rotation;
			transform.localScale = acc.scale;
		} 
		else 
		{
			transform.SetParent (target);
			foreach (Accesorry a in accs) 
			{
				a.obj.SetParent (GetAccTransform (target, a));
				a.obj.localPosition = a.position;
				a.obj.localEulerAngles = a.rotation;
				a.obj.localScale = a.scale;
			}
		}
		if (target.GetComponent<DummyControl> () != null) 
		{
			target.GetComponent<DummyControl> ().acc = this;
		}
		if (target.GetComponent<RoboObjectControl> () != null) 
		{
			target.GetComponent<RoboObjectControl> ().Acc = this;
		}


	}

	/// <summary>
	/// Pass the same character that was given to InitAcc, because its reference to this control is
	/// cleared here. Parts go back under parent, so they travel with the root into the shared
	/// container.
	/// </summary>
	public void RemoveAcc(Transform t)
	{
		if (!isMultiple)
			transform.SetParent (ResourceManager._current.accContainer);
		else 
		{
			foreach (Accesorry a in accs) 
			{
				a.obj.SetParent (parent);
			}
			transform.SetParent (ResourceManager._current.accContainer);
		}
		if (t.GetComponent<DummyControl> () != null) 
		{
			t.GetComponent<DummyControl> ().acc = null;
		}
		if (t.GetComponent<RoboObjectControl> () != null) 
		{
			t.GetComponent<RoboObjectControl> ().Acc = null;
		}
	}

	/// <summary>
	/// Parts are returned under parent first, so destroying this object destroys them too instead
	/// of leaving them on the character's bones.
	/// </summary>
	public void DestroyAcc()
	{
		if (isMultiple) 
		{
			foreach (Accesorry a in accs) 
			{
				a.obj.SetParent (parent);
			}
		}
		Destroy (gameObject);
	}

	/// <summary>
	/// DummyControl is checked before RoboObjectControl, so it wins when both are present. On a
	/// robot, spine maps to the waist. An AccType outside the four cases, or a target with neither
	/// component, yields null.
	/// </summary>
	public Transform GetAccTransform(Transform t, Accesorry a)
	{
		Transform tr = null;
		if (t.GetComponent<DummyControl> () != null) 
		{
			DummyControl dc = t.GetComponent<DummyControl> ();
			if (a.type == AccType.head) 
			{
				tr = dc.head;
			}
			if (a.type == AccType.spine) 
			{
				tr = dc.spine;
			}
			if (a.type == AccType.leftHand) 
			{
				tr = dc.leftHand;
			}
			if (a.type == AccType.rightHand) 
			{
				tr = dc.rightHand;
			}
			return tr;
		}
		if (t.GetComponent<RoboObjectControl> () != null) 
		{
			RoboObjectControl roc = t.GetComponent<RoboObjectControl> ();
			if (a.type == AccType.head) 
			{
				tr = roc.head.transform;
			}
			if (a.type == AccType.spine) 
			{
				tr = roc.waist.transform;
			}
			if (a.type == AccType.leftHand) 
			{
				tr = roc.lefthand;
			}
			if (a.type == AccType.rightHand) 
			{
				tr = roc.rightHand;
			}

			return tr;
		}
		return null;
	}

	/// <summary>
	/// Does nothing unless the character select detail panel is showing.
	/// </summary>
	public void AccAnim()
	{
		if (!CharacterSelectControl._current.detailPnl.gameObject.activeSelf)
			return;
		if (!isMultiple) 
		{
			if (GetComponent<Animator>() != null)
			{
				GetComponent<Animator>().SetTrigger("ActionTap");
			}
		} 
		else 
		{
			// In multi mode each part gets the trigger, on whichever bone InitAcc put it.
			foreach (Accesorry a in accs) 
			{
				if (a.obj.GetComponent<Animator>() != null) {
					a.obj.GetComponent<Animator> ().SetTrigger ("ActionTap");
				}
			}
		}
	}

	public void AccWalkAnim(float speed)
	{
		if (!isMultiple) 
		{
			if (GetComponent<Animator>() != null)
			{
				GetComponent<Animator>().SetFloat("isWalk",speed);
			}
		} 
		else 
		{
			foreach (Accesorry a in accs) 
			{
				if (a.obj.GetComponent<Animator>() != null) {
					a.obj.GetComponent<Animator> ().SetFloat("isWalk",speed);
				}
			}
		}
	}

}

/// <summary>
/// One attachable part: the bone it goes on and its local offsets on that bone.
/// </summary>
[System.Serializable]
public class Accesorry
{
	public Transform obj;
	public AccType type;
	public Vector3 position, rotation, scale;
	public Color color;
}
