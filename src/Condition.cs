using UnityEngine;

public class Condition : ScriptableObject
{
	[SerializeField]
	private bool m_result;

	/// <summary>
	/// Gives the result authored on the asset.
	/// </summary>
	public bool Check()
	{
		return m_result;
	}
}
