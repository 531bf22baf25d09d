/*
 * A shared target list reachable through Instance, which the last Awake sets. Removal drops a
 * target if present.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Holds every enabled Targetable for the queries.
/// </summary>
public class CombatManager : MonoBehaviour
{
	public static CombatManager Instance { get; private set; }

	private List<Targetable> m_targets = new List<Targetable>();

	public List<Targetable> Targets
	{
		get { return m_targets; }
	}

	void Awake()
	{
		Instance = this;
	}

	public void AddTarget(Targetable a_target)
	{
		// The Contains check keeps each target listed once, so a repeated add does nothing.
		if(!m_targets.Contains(a_target))
		{
			m_targets.Add(a_target);
		}
	}

	public void RemoveTarget(Targetable a_target)
	{
		m_targets.Remove(a_target);
	}
}
