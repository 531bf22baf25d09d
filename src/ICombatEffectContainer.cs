/// <summary>
/// Whatever carries a combat effect to its target, such as a hit.
/// </summary>
public interface ICombatEffectContainer
{
}
