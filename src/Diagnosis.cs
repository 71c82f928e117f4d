/// <summary>
/// Lists diagnosis values; reordering members shifts the integer behind every later member, since
/// numbering starts at zero.
/// </summary>
public enum Diagnosis
{
    Unknown,
    VF,
    VFshocked,
    VFepi,
    pVT,
    pVTshocked,
    pVTepi,
    PEA,
    Asystole,
    ROSC,
    UnknownBrad,
    SecAVBlock,
    SecAVBlockAtr,
    TrdAVblock,
    TrdAVblockAtr,
    TrdAVblockFin,
    NSRBrad,
    UnknownTach,
    SVT,
    SVTvagal,
    SVTadeno,
    NSRTach,
    VTs,
    VTu
}
