/*
 * On Start, writes one serialized solver-iteration count to each listed Rigidbody; later changes
 * to the field aren't reapplied.
 */
using UnityEngine;

public class SolverItterationCount : MonoBehaviour 
{
	[SerializeField]
	private Rigidbody[] m_rigidBodies;

	[SerializeField]
	private int m_solverIterationCount;

	void Start() 
	{
		for (int i = 0; i < m_rigidBodies.Length; ++i) 
		{
			m_rigidBodies[i].solverIterations = m_solverIterationCount;
		}		
	}
}
