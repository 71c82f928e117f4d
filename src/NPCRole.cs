/// <summary>
/// Lists role values, numbered from zero in declaration order.
/// </summary>
public enum NPCRole
{
    Leader,
    Recorder,
    Med,
    Airway,
    Compressor,
    Helper,
    Cardiologist,
    Patient
}
