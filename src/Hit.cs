/// <summary>
/// Holds the Targetable that dealt the hit, set once when constructed.
/// </summary>
public class Hit : ICombatEffectContainer
{
	private Targetable m_source;

	public Hit(Targetable a_source)
	{
		m_source = a_source;
	}

	public Targetable Source
	{
		get { return m_source; }
	}
}
