using UnityEngine;

/// <summary>
/// Drives a character. Its EffectSet is initialised in Awake, so effects can be triggered from it
/// afterwards.
/// </summary>
public class Controller : MonoBehaviour
{
	[SerializeField]
	private EffectSet m_effectSet;

	public EffectSet EffectSet
	{
		get { return m_effectSet; }
	}

	protected virtual void Awake()
	{
		if(m_effectSet != null)
		{
			m_effectSet.Init();
		}
	}
}
