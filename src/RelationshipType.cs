/// <summary>
/// Plain values 0 to 3, not bit flags as in TeamType.
/// </summary>
public enum RelationshipType
{
	Self,
	Ally,
	Enemy,
	Neutral
}
