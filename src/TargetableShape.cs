/*
 * Forces its collider to be non-trigger in Awake; Targetable.Start fills the targetable
 * back-reference.
 */
using UnityEngine;

public class TargetableShape : MonoBehaviour
{
	public Targetable targetable;

	void Awake()
	{
		Collider collider = GetComponent<Collider>();
		collider.isTrigger = false;
	}
}
