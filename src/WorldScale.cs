/*
 * Each frame, divides m_scale by the parent's lossy scale per axis, so world scale stays near
 * m_scale; e.g. a parent scale of 2 with m_scale 1 gives a local scale of 0.5.
 */
using UnityEngine;

public class WorldScale : MonoBehaviour
{
	[SerializeField]
	private Vector3 m_scale = Vector3.one;
	
	void Update()
	{
		Transform targetTransform = transform;
		// Requires a parent, and a parent axis scaled to zero gives an infinite local scale.
		Vector3 parentScale = targetTransform.parent.lossyScale;
		Vector3 localScale = new Vector3(
			(1.0f / parentScale.x) * m_scale.x,
			(1.0f / parentScale.y) * m_scale.y,
			(1.0f / parentScale.z) * m_scale.z);

		targetTransform.localScale = localScale;
	}
}
