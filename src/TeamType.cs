/// <summary>
/// Bit n is physics layer 11 + n, named after the team.
/// </summary>
[System.Flags]
public enum TeamType
{
	None = 0,
	Player = 1,
	Enemy = 2,
	Neutral = 4
}
