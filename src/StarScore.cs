/// <summary>
/// Explicit values make an int cast yield 1, 2 or 3.
/// </summary>
public enum StarScore
{
    normal = 1,
    high = 2,
    max = 3
}
