/// <summary>
/// Extra data a caller may pass along with a triggered effect.
/// </summary>
public struct EffectContext
{
}
