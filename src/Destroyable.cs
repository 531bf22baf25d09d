using System;
using UnityEngine;

public class Destroyable : MonoBehaviour
{
	public static event Action<Destroyable, ICombatEffectContainer> OnDestroyableDestroyed;

	private bool m_isDead;

	public bool IsDead
	{
		get { return m_isDead; }
	}

	/// <summary>
	/// Dies once, and tells every listener what killed it.
	/// </summary>
	public void Kill(ICombatEffectContainer a_killer)
	{
		if(m_isDead)
		{
			return;
		}

		m_isDead = true;
		if(OnDestroyableDestroyed != null)
		{
			OnDestroyableDestroyed(this, a_killer);
		}
	}
}
