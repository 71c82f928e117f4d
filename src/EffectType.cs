/// <summary>
/// Lists effect kinds, numbered from zero in declaration order.
/// </summary>
public enum EffectType
{
    Electric,
    Epi,
    Amio,
    Tachy,
    Brady,
    Excrete
}
