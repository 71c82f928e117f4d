/// <summary>
/// Lists game states by prefix group, numbered from zero in declaration order.
/// </summary>
public enum GameStates
{
    ArrestStart,
    ArrestCycle,
    ArrestROSC,
    BradyStable,
    BradyUnstable,
    BradyFinish,
    BradyCont,
    TachyStart,
    TachyNarrow,
    TachhyWide,
    TachyUnstable,
    TachyFinish,
    TachyCont
}
