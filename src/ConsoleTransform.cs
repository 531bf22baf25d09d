/*
 * Holds a serialized local position, and UpdatePosition copies it onto this transform's
 * localPosition.
 */
using UnityEngine;

public class ConsoleTransform : MonoBehaviour
{
	[SerializeField]
	private Vector3 m_position;

	private void Start()
	{
	}

	private void UpdatePosition()
	{
		this.transform.localPosition = m_position;
	}
}
