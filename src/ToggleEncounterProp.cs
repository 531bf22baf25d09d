/*
 * In Awake, evaluates an optional Condition, where a missing one counts as true. Show activates
 * the GameObject when it holds and Hide deactivates it, each doing the reverse otherwise.
 */
using UnityEngine;

public class ToggleEncounterProp : MonoBehaviour 
{
	public enum Type
	{
		Show,
		Hide
	}

	[SerializeField]
	private Type m_type;

	[SerializeField]
	private Condition m_condition;

	public Type ToggleType
	{
		get { return m_type; }
		set { m_type = value; }
	}

	public Condition Condition
	{
		get { return m_condition; }
		set { m_condition = value; }
	}

	void Awake()
	{
		bool conditionValue = m_condition == null || m_condition.Check();
		switch(m_type)
		{
			case Type.Show: gameObject.SetActive(conditionValue); break;
			case Type.Hide: gameObject.SetActive(!conditionValue); break;
		}
	}
}
