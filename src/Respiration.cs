/// <summary>
/// Lists respiration values from None, numbered zero to four in order.
/// </summary>
public enum Respiration
{
    None,
    O2can,
    MaskBag,
    LMA,
    ETT
}
